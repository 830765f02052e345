using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Progr_v1;
using Xunit;

// The tests share Program's statics and one X display, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Progr_reg.Tests
{
    /// <summary>
    /// One socat pseudo-terminal pair, the cable: Near is the program's end, Far the device's.
    /// </summary>
    sealed class Line : IDisposable
    {
        public readonly string Near;
        public readonly string Far;
        readonly Process socat;

        public Line(string link = null)
        {
            socat = Process.Start(new ProcessStartInfo("socat", "-d -d pty,raw,echo=0" + (link == null ? "" : ",link=" + link) + " pty,raw,echo=0")
            {
                UseShellExecute = false,
                RedirectStandardError = true
            });
            List<string> ptys = new List<string>();
            while (ptys.Count < 2)
            {
                string line = socat.StandardError.ReadLine();
                int i = line.IndexOf("PTY is ");
                if (i >= 0)
                {
                    ptys.Add(line.Substring(i + 7));
                }
            }
            Near = link ?? ptys[0];
            Far = ptys[1];
        }

        public void Dispose()
        {
            socat.Kill();
            socat.WaitForExit();
        }
    }

    /// <summary>
    /// The program joined as Program.Main joins it, in a folder of its own: the port on one end
    /// of a line, the device stand-in (or nothing) on the other, and FormProgrReg on a UI thread.
    /// </summary>
    sealed class Rig : IDisposable
    {
        public readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        public readonly Line Line;
        readonly Process device;
        Thread ui;

        public Rig(bool withDevice = true, string link = null)
        {
            Line = new Line(link);
            if (withDevice)
            {
                device = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Device.exe") + "\" " + Line.Far + " \"" + Folder + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                });
                device.StandardOutput.ReadLine();
            }
        }

        public static Rig WithForm(bool withDevice = true)
        {
            Rig rig = new Rig(withDevice);
            Program.RsComm = new RS_CommunicationNet1(rig.Line.Near);
            Program.Net1Comm = Program.RsComm;
            Program.Net1Comm.open();
            rig.Start(() => Application.Run(Program.MainForm = new FormProgrReg()));
            return rig;
        }

        /// <summary>
        /// Runs Program.Main in Folder, as a fresh process would, until Close.
        /// </summary>
        public void StartMain()
        {
            typeof(Program).GetField("setup_list", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new List<string>());
            typeof(Program).GetField("setup_list_changed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Program.Comport = "Com1";
            Program.Comspeed = "115200";
            Directory.SetCurrentDirectory(Folder);
            Start(() => typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
        }

        void Start(ThreadStart run)
        {
            Program.MainForm = null;
            ui = new Thread(run);
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Wait(() => Program.MainForm != null && Program.MainForm.IsHandleCreated);
        }

        public static T Ui<T>(Func<T> f)
        {
            return (T)Program.MainForm.Invoke(f);
        }

        public static Control Find(Control form, string name)
        {
            return form.Controls.Find(name, true)[0];
        }

        public static string Text(Control form, string name)
        {
            return Ui(() => Find(form, name).Text);
        }

        public static void Click(Control form, string name)
        {
            Program.MainForm.BeginInvoke((Action)(() => ((Button)Find(form, name)).PerformClick()));
        }

        public static void Wait(Func<bool> done, int ms = 10000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(sw.ElapsedMilliseconds < ms, "timed out");
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Clicks a "Записать" button and returns the progress dialog once its OK is enabled;
        /// during lets the test act while the write runs.
        /// </summary>
        public static Form Write(string button, Action<Form> during = null)
        {
            Click(Program.MainForm, button);
            Form dialog = null;
            Wait(() => (dialog = Ui(() => Dialogs().FirstOrDefault())) != null);
            if (during != null)
            {
                during(dialog);
            }
            Wait(() => Ui(() => Find(dialog, "buttonOk").Enabled), 20000);
            return dialog;
        }

        /// <summary>
        /// The progress dialogs that FormProgrReg hands its updates to through sprin.
        /// </summary>
        public static ShowProcess[] Dialogs()
        {
            Delegate sprin = (Delegate)typeof(FormProgrReg).GetField("sprin", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Program.MainForm);
            return sprin.GetInvocationList().Select(d => d.Target).OfType<ShowProcess>().ToArray();
        }

        public void Close()
        {
            // Mono's message loop sees a close only when a further message wakes it, so it is
            // sent until the loop ends.
            for (int i = 0; ui != null && ui.IsAlive && i < 100; i++)
            {
                try
                {
                    Program.MainForm.BeginInvoke((Action)(() =>
                    {
                        foreach (Form f in Dialogs())
                        {
                            f.Close();
                        }
                        Program.MainForm.Close();
                    }));
                }
                catch (InvalidOperationException)
                {
                }
                ui.Join(100);
            }
        }

        public void Dispose()
        {
            Close();
            if (Program.RsComm != null)
            {
                Program.RsComm.close();
            }
            if (device != null && !device.HasExited)
            {
                device.Kill();
            }
            Line.Dispose();
        }
    }
}
