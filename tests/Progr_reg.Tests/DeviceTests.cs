/*
 * Runs FormProgrReg against the Device process over a socat line and drives the form only through
 * its controls on the UI thread. It then polls those controls until the expected text appears.
 * Each test builds and disposes its own rig, so the form, the port and the device are new every
 * time.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static Progr_reg.Tests.Rig;

namespace Progr_reg.Tests
{
    /// <summary>
    /// FormProgrReg against the device stand-in: the device search and the terminal.
    /// </summary>
    public class DeviceTests
    {
        [Fact]
        public void Find_shows_the_device_name()
        {
            using (Rig.WithForm())
            {
                Click(Program.MainForm, "buttonFindDevice");
                // Device answers command 0x00 with its name followed by a zero byte, which can
                // reach the box, hence the trim.
                Wait(() => Text(Program.MainForm, "textBoxDeviceName").TrimEnd('\0') == "Стенд");
            }
        }

        [Fact]
        public void Terminal_text_goes_out_in_red_and_the_reply_comes_back_in_blue()
        {
            using (Rig.WithForm())
            {
                Ui(() => Find(Program.MainForm, "textBoxIn").Text = "привет");
                Click(Program.MainForm, "buttonSend");
                RichTextBox box = (RichTextBox)Find(Program.MainForm, "richTextBoxOut");
                // Device also echoes the program's own frame, but frames from the program's source
                // address are not handed on, so the new lines come from the sent text and the
                // reply.
                Wait(() => Ui(() => box.Lines.Length) > 2);
                string[] lines = Ui(() => box.Lines);
                Assert.EndsWith(" привет", lines[0]);
                Assert.EndsWith(" привет", lines[1].TrimEnd('\0'));
                // The first copy of the text is the one sent and the last is the reply, which
                // echoes the same text back.
                Assert.Equal(Color.Red, Ui(() => { box.Select(box.Text.IndexOf("привет"), 1); return box.SelectionColor; }));
                Assert.Equal(Color.Blue, Ui(() => { box.Select(box.Text.LastIndexOf("привет"), 1); return box.SelectionColor; }));
                Assert.Equal(Color.Blue, Ui(() => { box.Select(0, 1); return box.SelectionColor; }));
            }
        }

        [Fact]
        public void Terminal_text_typed_past_a_frame_is_cut_to_fit()
        {
            using (Rig.WithForm())
            {
                Control box_in = Find(Program.MainForm, "textBoxIn");
                // WndProc is protected on Control, so reflection is used to feed it keystrokes;
                // the carriage return sends the text without a click on buttonSend.
                MethodInfo wnd_proc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
                foreach (char c in new string('a', 100) + "\r")
                {
                    // WM_CHAR, as a key typed into the box.
                    Ui(() => wnd_proc.Invoke(box_in, new object[] { Message.Create(box_in.Handle, 0x102, (IntPtr)c, IntPtr.Zero) }));
                }
                RichTextBox box = (RichTextBox)Find(Program.MainForm, "richTextBoxOut");
                Wait(() => Ui(() => box.Lines.Length) > 2);
                // Device echoes the sent text in its reply, so 88 letters out of the 100 typed
                // show how much of the input went out.
                Assert.EndsWith(" " + new string('a', 88), Ui(() => box.Lines[1]).TrimEnd('\0'));
            }
        }
    }
}
