/*
 * Starts the application. It reads key=value lines from config.cfg in the working directory and
 * takes the serial port name and speed from them. It opens that port before the main window is
 * shown, and records the first .enc, .evc and .psnd files found in the directory. After the window
 * closes, it closes the port and writes the configuration back, but only if setup_list_set changed
 * it. One list of raw lines is shared by load, parse, set and save.
 */
namespace Progr_reg
{
    using Progr_v1;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    internal static class Program
    {
        /// <summary>
        /// Every line of the file, kept as read, so lines with unknown keys are written back
        /// unchanged on save.
        /// </summary>
        private static List<string> setup_list = new List<string>();
        private static bool setup_list_changed = false;
        /// <summary>
        /// Defaults used when the file is missing or has no COM= or SPEED= line; the port
        /// constructor also reads Comspeed.
        /// </summary>
        public static string Comport = "Com1";
        public static string Comspeed = "115200";
        /// <summary>
        /// Each of these stays null when no file with its extension exists; otherwise it holds the
        /// first path Directory.GetFiles returns.
        /// </summary>
        public static string enc_fname = null;
        public static string evc_fname = null;
        public static FormProgrReg MainForm;
        public static CommunicationNet1 Net1Comm;
        public static string psnd_fname = null;
        public static RS_CommunicationNet1 RsComm;

        [STAThread]
        private static void Main()
        {
            setup_list_load(@".\config.cfg");
            setup_list_parse();
            RsComm = new RS_CommunicationNet1(Comport);
            // The constructor has already set the speed from Comspeed; a value that is not an
            // integer throws here, outside any catch.
            RsComm.serialPort1.BaudRate = Convert.ToInt32(Comspeed);
            Net1Comm = RsComm;
            Net1Comm.open();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string[] files = Directory.GetFiles(".", "*.enc");
            if(files.Length > 0)
            {
                enc_fname = files[0];
            }
            files = Directory.GetFiles(".", "*.evc");
            if(files.Length > 0)
            {
                evc_fname = files[0];
            }
            files = Directory.GetFiles(".", "*.psnd");
            if(files.Length > 0)
            {
                psnd_fname = files[0];
            }
            // Blocks until the main form closes; MainForm is assigned before the form is shown.
            Application.Run(MainForm = new FormProgrReg());
            Net1Comm.close();
            setup_list_save(@".\config.cfg");
        }

        private static void setup_list_load(string fname)
        {
            if(File.Exists(fname))
            {
                // Lines are decoded with Windows code page 1251, and byte-order marks are not
                // detected. A missing file leaves the list empty and the defaults in place.
                StreamReader reader = new StreamReader(fname, Encoding.GetEncoding(1251), false);
                while(reader.Peek() >= 0)
                {
                    setup_list.Add(reader.ReadLine());
                }
                reader.Close();
            }
        }

        private static void setup_list_parse()
        {
            foreach(string item in setup_list)
            {
                // Keys match case-insensitively, and a later matching line overrides an earlier one.
                string tstr = item.TrimStart();
                if(tstr.ToUpper().StartsWith("COM="))
                {
                    // Takes everything after the first '=' and trims it, so 'com=COM3 ' gives
                    // 'COM3'. The key must be followed directly by '=', so 'COM =COM3' is not
                    // matched.
                    Comport = tstr.Substring(tstr.IndexOf("=") + 1).Trim();
                }
                if(tstr.ToUpper().StartsWith("SPEED="))
                {
                    Comspeed = tstr.Substring(tstr.IndexOf("=") + 1).Trim();
                }
            }
        }

        /// <summary>
        /// type is the key prefix, such as 'SPEED='. The first line whose trimmed text starts with
        /// it, ignoring case, becomes type + val. The list is marked changed only if the text
        /// differs, and later lines with the same key stay as they are. With no match, the line is
        /// appended. Example: ('SPEED=', '9600') over '  speed=115200' stores 'SPEED=9600'.
        /// </summary>
        public static void setup_list_set(string type, string val)
        {
            string tstr = type + val;
            int index = 0;
            foreach(string item in setup_list)
            {
                string tstr2 = item.TrimStart();
                if(tstr2.ToUpper().StartsWith(type.ToUpper()))
                {
                    if(tstr != item)
                    {
                        setup_list[index] = tstr;
                        setup_list_changed = true;
                    }
                    return;
                }
                index++;
            }
            setup_list.Add(tstr);
            setup_list_changed = true;
        }

        private static void setup_list_save(string fname)
        {
            // Nothing is written when no setting changed; otherwise the file is overwritten in
            // code page 1251.
            if(setup_list_changed)
            {
                StreamWriter writer = new StreamWriter(fname, false, Encoding.GetEncoding(1251));
                foreach(string item in setup_list)
                {
                    writer.WriteLine(item);
                }
                writer.Close();
            }
        }
    }
}
