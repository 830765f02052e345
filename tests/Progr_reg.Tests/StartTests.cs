/*
 * Starts Program.Main in a new temporary folder with no device on the line and prepares config.cfg
 * and the data files beforehand. Each test checks what the form and the serial port show, then
 * closes the window and reads config.cfg back to see what was saved. StartMain first resets
 * Program's setup list and sets the port to Com1 and the speed to 115200, so each test depends
 * only on its own config file.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;
using static Progr_reg.Tests.Rig;

namespace Progr_reg.Tests
{
    /// <summary>
    /// Program.Main itself: config.cfg, the file boxes, and the port and speed choices that are
    /// saved back when the window closes.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// config.cfg is read and written in code page 1251, so the Cyrillic comment lines are
        /// expected to come back byte for byte.
        /// </summary>
        static readonly Encoding c1251 = Encoding.GetEncoding(1251);

        [Fact]
        public void Start_reads_config_fills_the_file_boxes_and_leaves_config_unchanged()
        {
            using (Rig rig = new Rig(false))
            {
                // Keys match in any case and the later line wins; the file is code page 1251.
                byte[] config = c1251.GetBytes("; порт\r\nCOM=Com7\r\ncom=" + rig.Line.Near + "\r\nSpeed=9600\r\n");
                File.WriteAllBytes(Path.Combine(rig.Folder, "config.cfg"), config);
                // Empty files are enough, because only their names are expected in the boxes.
                File.WriteAllText(Path.Combine(rig.Folder, "a.enc"), "");
                File.WriteAllText(Path.Combine(rig.Folder, "b.evc"), "");
                File.WriteAllText(Path.Combine(rig.Folder, "c.psnd"), "");
                rig.StartMain();
                Assert.EndsWith("a.enc", Text(Program.MainForm, "textBoxEncName"));
                Assert.EndsWith("b.evc", Text(Program.MainForm, "textBoxEvcName"));
                Assert.EndsWith("c.psnd", Text(Program.MainForm, "textBoxPsndName"));
                // The port and speed come from the config, not from the Com1 and 115200 that
                // StartMain set.
                Assert.Equal(rig.Line.Near, Program.RsComm.serialPort1.PortName);
                Assert.True(Program.RsComm.serialPort1.IsOpen);
                Assert.Equal(9600, Program.RsComm.serialPort1.BaudRate);
                Assert.Equal("9600", Text(Program.MainForm, "comboBoxBoudRate"));
                rig.Close();
                Assert.False(Program.RsComm.serialPort1.IsOpen);
                // Nothing was chosen, so closing the window must leave the file identical down to
                // the byte.
                Assert.Equal(config, File.ReadAllBytes(Path.Combine(rig.Folder, "config.cfg")));
            }
        }

        [Fact]
        public void Speed_choice_sets_the_baud_rate_and_replaces_the_first_speed_line()
        {
            using (Rig rig = new Rig(false))
            {
                // Two speed lines spelled in different case; only the first one is expected to
                // change.
                File.WriteAllBytes(Path.Combine(rig.Folder, "config.cfg"), c1251.GetBytes("; скорость\r\nCOM=" + rig.Line.Near + "\r\nSPEED=115200\r\nspeed=115200\r\n"));
                rig.StartMain();
                Ui(() => ((ComboBox)Find(Program.MainForm, "comboBoxBoudRate")).SelectedItem = "57600");
                Assert.Equal(57600, Program.RsComm.serialPort1.BaudRate);
                rig.Close();
                // The replaced line is written with the key spelled Speed whatever its case was,
                // and the comment and the second speed line stay as they were.
                Assert.Equal(new[] { "; скорость", "COM=" + rig.Line.Near, "Speed=57600", "speed=115200" },
                    File.ReadAllLines(Path.Combine(rig.Folder, "config.cfg"), c1251));
            }
        }

        [Fact]
        public void Port_choice_from_the_list_reopens_the_port_and_appends_a_com_line()
        {
            // A socat link under /dev/ttyUSB, which the port list is expected to offer; the
            // process id gives each run of the suite its own path.
            string link = "/dev/ttyUSBtest" + System.Diagnostics.Process.GetCurrentProcess().Id;
            using (Rig rig = new Rig(false, link))
            {
                File.WriteAllText(Path.Combine(rig.Folder, "config.cfg"), "Speed=115200\r\n");
                rig.StartMain();
                // With no COM line in the config the port stays at the Com1 set by StartMain, and
                // this assert expects it not to open.
                Assert.False(Program.RsComm.serialPort1.IsOpen);
                Ui(() =>
                {
                    ComboBox combo = (ComboBox)Find(Program.MainForm, "comboBoxComPort");
                    // The list is dropped down and closed before the choice, as a user would do
                    // it; the lambda returns 0 only because Ui takes a function with a result.
                    combo.DroppedDown = true;
                    combo.DroppedDown = false;
                    combo.SelectedItem = link;
                    return 0;
                });
                Assert.True(Program.RsComm.serialPort1.IsOpen);
                Assert.Equal(link, Program.RsComm.serialPort1.PortName);
                rig.Close();
                // There was no COM line before, so the choice is appended as a new line spelled
                // Com=.
                Assert.Equal(new[] { "Speed=115200", "Com=" + link }, File.ReadAllLines(Path.Combine(rig.Folder, "config.cfg")));
            }
        }
    }
}
