/*
 * Drives the three writes of FormProgrReg through their buttons: firmware from an .enc file, a
 * profile from an .evc file and a container from a .psnd file. Each result is read off the
 * ShowProcess dialog and off the files that Device saves in the rig's folder. Put writes a file
 * and types its path into a box, Write clicks a button and waits for the dialog's OK, and Ok
 * closes the dialog and waits for it to leave sprin. So each test ends with no dialog hooked. Two
 * tests run with no device; one of them plays the loader itself on the far end.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using static Progr_reg.Tests.Rig;

namespace Progr_reg.Tests
{
    /// <summary>
    /// The three writes, clicked on the real form and read off the ShowProcess dialog.
    /// </summary>
    public class WriteTests
    {
        /// <summary>
        /// The label text of a write that ended well.
        /// </summary>
        const string Done = "Программирование завершено успешно.";

        static string Put(Rig rig, string box, string name, byte[] data)
        {
            string path = Path.Combine(rig.Folder, name);
            File.WriteAllBytes(path, data);
            Ui(() => Find(Program.MainForm, box).Text = path);
            return path;
        }

        static byte[] Data(int n)
        {
            byte[] data = new byte[n];
            // Seeded with the length, so each size gives the same bytes on every run.
            new Random(n).NextBytes(data);
            return data;
        }

        static void Ok(Form dialog)
        {
            Click(dialog, "buttonOk");
            // A closed dialog is expected to drop out of sprin's invocation list, which is what
            // Dialogs reads.
            Wait(() => Dialogs().Length == 0);
        }

        [Fact]
        public void Choosing_a_file_fills_its_box()
        {
            using (Rig rig = Rig.WithForm(false))
            {
                string path = Path.Combine(rig.Folder, "x.enc");
                File.WriteAllText(path, "");
                Click(Program.MainForm, "buttonChangeEnc");
                Form dialog = null;
                // The file chooser is the only open form besides the main one; its active control
                // takes the path and its accept button confirms it.
                Wait(() => (dialog = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Program.MainForm))) != null);
                Ui(() => { dialog.ActiveControl.Text = path; ((Button)dialog.AcceptButton).PerformClick(); return 0; });
                Wait(() => Text(Program.MainForm, "textBoxEncName") == path);
            }
        }

        [Fact]
        public void Firmware_reaches_the_loader_through_restart_and_is_written_segment_by_segment()
        {
            using (Rig rig = Rig.WithForm())
            {
                // Hex text in segments: 0004 then the four bytes DE AD BE EF (case does not
                // matter), then 0003 then CA FE 01. Device leaves its application only after the
                // 0x20 text ReStarT, answers the loader probe with 'w' and appends each segment's
                // data after its two-byte length, so firmware.bin must hold the seven data bytes
                // in order.
                Put(rig, "textBoxEncName", "a.enc", Encoding.ASCII.GetBytes("0004DEADbeef0003CAFE01"));
                Form dialog = Write("buttonWriteEnc");
                Assert.Equal(Done, Text(dialog, "labelState"));
                // The bar is expected to end at 100.
                Assert.Equal(100, Ui(() => ((ProgressBar)Find(dialog, "progressBar1")).Value));
                Assert.Equal(new byte[] { 0xde, 0xad, 0xbe, 0xef, 0xca, 0xfe, 0x01 }, File.ReadAllBytes(Path.Combine(rig.Folder, "firmware.bin")));
                Ok(dialog);
            }
        }

        [Fact]
        public void A_firmware_segment_status_other_than_OK_or_CRC_is_an_error()
        {
            using (Rig rig = Rig.WithForm(false))
            using (FileStream far = new FileStream(rig.Line.Far, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1))
            {
                // One segment holding one byte, 0xAA.
                Put(rig, "textBoxEncName", "a.enc", Encoding.ASCII.GetBytes("0001AA"));
                Form dialog = Write("buttonWriteEnc", d =>
                {
                    // The test is the loader: 'w' to the probe, then the segment's echo and 0x33.
                    string got = "";
                    // Frames the program sends before the probe, such as the restart, go
                    // unanswered; the loop ends once the segment 00 01 AA has been read.
                    while (!got.EndsWith("\0\x01\xaa", StringComparison.Ordinal))
                    {
                        got += (char)far.ReadByte();
                        if (got.EndsWith("UPdate>\0", StringComparison.Ordinal))
                        {
                            far.WriteByte((byte)'w');
                            far.Flush();
                        }
                    }
                    far.Write(new byte[] { 0, 1, 0xaa, 0x33 }, 0, 4);
                    far.Flush();
                });
                // 0x33 is not the 0x11 status that Device sends for a good segment; the report is
                // expected to contain the CRC error text.
                Assert.Contains("Ошибка - CRC", Text(dialog, "textBoxReport"));
                Ok(dialog);
            }
        }

        [Fact]
        public void Profile_is_written_in_segments_under_its_own_name()
        {
            using (Rig rig = Rig.WithForm())
            {
                // 600 bytes is more than the 256-byte segment size that Device announces in its
                // reply to command 0x02.
                byte[] data = Data(600);
                // An .evc file starts with the profile's name and a zero byte; Device saves the
                // data under the name it receives, so prof.bin must hold only the data after that
                // zero.
                Put(rig, "textBoxEvcName", "b.evc", Encoding.ASCII.GetBytes("prof\0").Concat(data).ToArray());
                Form dialog = Write("buttonWriteEvc");
                Assert.Equal(Done, Text(dialog, "labelState"));
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(rig.Folder, "prof.bin")));
                Ok(dialog);
            }
        }

        [Fact]
        public void Container_is_written_behind_the_name_psnd()
        {
            using (Rig rig = Rig.WithForm())
            {
                byte[] data = Data(300);
                // A .psnd file carries no name, so Device must receive the name psnd for psnd.bin
                // to appear.
                Put(rig, "textBoxPsndName", "c.psnd", data);
                Form dialog = Write("buttonWritePsnd");
                Assert.Equal(Done, Text(dialog, "labelState"));
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(rig.Folder, "psnd.bin")));
                Ok(dialog);
            }
        }

        [Fact]
        public void Data_over_the_device_maximum_is_refused()
        {
            using (Rig rig = Rig.WithForm())
            {
                // 65537 bytes is one more than the 65536 maximum that Device announces, and Device
                // saves a file only after a zero-length frame, so big.bin must never appear.
                Put(rig, "textBoxEvcName", "big.evc", Encoding.ASCII.GetBytes("big\0").Concat(Data(65537)).ToArray());
                Form dialog = Write("buttonWriteEvc");
                Assert.Contains("Файл слишком большой", Text(dialog, "textBoxReport"));
                Assert.False(File.Exists(Path.Combine(rig.Folder, "big.bin")));
                Ok(dialog);
            }
        }

        [Fact]
        public void Break_ends_the_search_for_a_device_that_never_answers()
        {
            using (Rig rig = Rig.WithForm(false))
            {
                Put(rig, "textBoxEvcName", "b.evc", Encoding.ASCII.GetBytes("prof\0data"));
                Form dialog = Write("buttonWriteEvc", d =>
                {
                    // With no device, the write keeps searching, and OK stays disabled until Break
                    // ends it.
                    Wait(() => Text(d, "labelState") == "Поиск устройства");
                    Assert.False(Ui(() => Find(d, "buttonOk").Enabled));
                    // Break sets BreakProcess on the main form, after which the search is expected
                    // to end with the error label.
                    Click(d, "buttonBreak");
                });
                Assert.Equal("Ошибка", Text(dialog, "labelState"));
                Ok(dialog);
            }
        }

        [Fact]
        public void A_write_without_a_file_ends_in_an_error_with_OK_enabled()
        {
            using (Rig.WithForm(false))
            {
                // An empty path in the box.
                Ui(() => Find(Program.MainForm, "textBoxEncName").Text = "");
                Form dialog = Write("buttonWriteEnc");
                Assert.Equal("Ошибка", Text(dialog, "labelState"));
                // The report only has to say something.
                Assert.NotEqual("", Text(dialog, "textBoxReport"));
                Ok(dialog);
            }
        }
    }
}
