/*
 * Drives a device programmer over a serial port from a Windows form. Firmware (.enc), profile
 * (.evc) and container (.psnd) files are picked into text boxes and written by a background
 * thread, while a modal ShowProcess dialog shows progress through the sprin delegate. Replies
 * arrive on another thread in InMessageObr, which fills echo_answer_yes, evc_progr_segment and
 * evc_progr_maxlen for WriteFileEvc to poll, and shows terminal text and the device name through
 * Invoke. Each write button subscribes the dialog to sprin, starts the thread, blocks in
 * ShowDialog, then unsubscribes. Port and baud choices are applied to Program.RsComm and saved
 * through Program.setup_list_set.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading; // sleep
using Progr_v1;

namespace Progr_reg
{
    public partial class FormProgrReg : Form
    {
        /// <summary>
        /// Progress notice posted by the worker threads through BeginInvoke: a status line, a
        /// percentage (0–100) and a report text.
        /// </summary>
        public delegate void ShowProcessInfoCallback(string state, int pr, string report);
        /// <summary>
        /// Set to 1 by InMessageObr when a device name reply arrives; WriteFileEvc clears it before
        /// its search and polls it to learn that a device answered.
        /// </summary>
        int echo_answer_yes;

        /// <summary>
        /// Status byte the device sends back after each firmware segment in WriteFile; any value
        /// other than these two ends programming with progr_st 1.
        /// </summary>
        enum enc_errors : int
        {
            Error_OK = 0x11,
            Error_CRC = 0x22
        };

        /// <summary>
        /// Chunk size from the 0x03 reply. WriteFileEvc clears it, waits for it to become nonzero,
        /// then uses it as the length of each data chunk.
        /// </summary>
        int evc_progr_segment;
        /// <summary>
        /// Largest data length the device accepts, from the same reply; it only changes when that
        /// reply is at least 8 bytes long, otherwise it keeps its earlier value (0 at first).
        /// </summary>
        uint evc_progr_maxlen;

        /// <summary>
        /// Multicast progress target. It starts with the empty ShowProcessInfo, so BeginInvoke
        /// always gets a non-null delegate even while no dialog is subscribed.
        /// </summary>
        ShowProcessInfoCallback sprin;

        /// <summary>
        /// Reset to 0 when each write starts; a nonzero value makes the worker abort its own thread
        /// at its next check.
        /// </summary>
        public int BreakProcess = 0;
        MemoryStream OutFile;
        /// <summary>
        /// Holds the running worker so that it can abort itself; the worker sets it back to null in
        /// its finally block.
        /// </summary>
        Thread WriteFileThread = null;
        /// <summary>
        /// Path passed from WriteFileStart or WriteFileStartEvc to the worker; it is set before the
        /// thread starts, so the worker sees it.
        /// </summary>
        String WriteFileNameSrc;


        /// <summary>
        /// Fills the port list, shows the current port and baud of Program.RsComm, hooks incoming
        /// messages to InMessageObr and restores the last file names kept in Program.
        /// </summary>
        public FormProgrReg()
        {
            InitializeComponent();
            comboBoxComPort.Items.Clear();
            comboBoxComPort.Items.AddRange(SerialPort.GetPortNames());
            // Set as Text, not as a selected item, so the stored port name shows even when it is
            // not among the ports found now.
            comboBoxComPort.Text = Program.RsComm.ComPort;
            comboBoxBoudRate.Text = Program.RsComm.serialPort1.BaudRate.ToString();
            Program.RsComm.InMessageObr += new Progr_v1.inmessageobr(InMessageObr);
            sprin = new ShowProcessInfoCallback(ShowProcessInfo);
            textBoxEncName.Text = Program.enc_fname;
            textBoxEvcName.Text = Program.evc_fname;
            textBoxPsndName.Text = Program.psnd_fname;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Only puts the chosen path in the box; the file is read later, when Записать starts the
        /// write.
        /// </summary>
        private void buttonChangeEnc_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "файлы прошивки (*.enc)|*.enc";
            openFileDialog.FilterIndex = 1;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                String File_name = openFileDialog.FileName;
                try
                {
                    textBoxEncName.Text = File_name;
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// Same as the firmware picker, filtered to .evc profile files.
        /// </summary>
        private void buttonChangeEvc_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "файлы профиля (*.evc)|*.evc";
            openFileDialog.FilterIndex = 1;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                String File_name = openFileDialog.FileName;
                try
                {
                    textBoxEvcName.Text = File_name;
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// Same picker for .psnd containers; these are written by WriteFileEvc with a header added.
        /// </summary>
        private void buttonChangePsnd_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "файлы Контейнера (*.psnd)|*.psnd";
            openFileDialog.FilterIndex = 1;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                String File_name = openFileDialog.FileName;
                try
                {
                    textBoxPsndName.Text = File_name;
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// Clears the name box so a new reply is visible, then broadcasts a one-byte MT_ECHO; the
        /// reply reaches InMessageObr case 1, which fills the box.
        /// </summary>
        private void buttonFindDevice_Click(object sender, EventArgs e)
        {
            textBoxDeviceName.Text = null;
            byte[] mess = new byte[1];
            mess[0] = (byte)RS_CommunicationNet1.mess_types.MT_ECHO;
            Program.RsComm.send_message(ref mess, 1, (int)RS_CommunicationNet1.mess_adr.COMMON_ADR);
        }

        /// <summary>
        /// Called on the UI thread through Invoke from InMessageObr.
        /// </summary>
        void showDevName(string str)
        {
            textBoxDeviceName.Text = str;
        }
        /// <summary>
        /// Incoming terminal text is shown in blue, outgoing text (showOutMess) in red, both after
        /// a blue timestamp.
        /// </summary>
        void showInMess(string str)
        {
            PrintOutMessage(str, Color.Blue);
        }
        void showOutMess(string str)
        {
            PrintOutMessage(str, Color.Red);
        }

        /// <summary>
        /// This runs on the serial receive side, not on the UI thread, so any text shown goes
        /// through Invoke. MT_TEXT_MESSAGE is terminal text, 1 is the device name reply, which also
        /// sets echo_answer_yes for the profile search, and 0x03 is the profile segment and size
        /// reply.
        /// </summary>
        void InMessageObr(ref byte[] mess, int len, int adr)
        {
            // Byte 0 is the message type; the payload follows it, so len counts the type byte too.
            switch (mess[0])
            {
                case (byte)RS_CommunicationNet1.mess_types.MT_TEXT_MESSAGE:
                    {
                        // Payload bytes 1 to len-1 are decoded; for len 4 that is three
                        // Windows-1251 characters.
                        Encoding c1251 = Encoding.GetEncoding(1251);
                        string text = c1251.GetString(mess, 1, len - 1);
                        Invoke(new Action<string>(showInMess), new object[] { text });
                    }
                    break;
                case 1:
                    {
                        Encoding c1251 = Encoding.GetEncoding(1251);
                        string name = c1251.GetString(mess, 1, len - 1);
                        Invoke(new Action<string>(showDevName), new object[] { name });
                        echo_answer_yes = 1;
                    }
                    break;
                case 0x03:
                    // Little-endian 16-bit size from bytes 1 and 2; mess[1]=0x40 and mess[2]=0x01
                    // give 0x140, which is 320.
                    evc_progr_segment = mess[1] + 0x100 * mess[2];
                    if (len >= 8)
                    {
                        // Bytes 4 to 7 are read as a little-endian UInt32 (BinaryReader's order);
                        // byte 3 is skipped.
                        BinaryReader reader = new BinaryReader(new MemoryStream(mess, 4, 4));
                        evc_progr_maxlen = reader.ReadUInt32();
                    }
                    break;
                }
        }

        /// <summary>
        /// Raised only on a user pick. It closes the port if open and reopens it under the chosen
        /// name, ignoring all errors; the SelectedIndexChanged handler also reopens the port on the
        /// same pick.
        /// </summary>
        private void comboBoxComPort_SelectionChangeCommitted(object sender, EventArgs e)
        {
            try
            {
                if (Program.RsComm.serialPort1.IsOpen)
                {
                    Program.RsComm.serialPort1.Close();
                }
            }
            catch
            {
            }
            finally
            {
                try
                {
                    // A null SelectedItem throws here and the empty catch leaves the port closed.
                    Program.RsComm.ComPort = comboBoxComPort.SelectedItem.ToString();
                    Program.RsComm.serialPort1.PortName = Program.RsComm.ComPort;
                    Program.RsComm.serialPort1.Open();
                }
                catch
                { };
            }
        }

        /// <summary>
        /// Stays empty, so notices sent while no dialog is subscribed have no effect.
        /// </summary>
        public void ShowProcessInfo(string state, int pr, string report)
        {
        }

        /// <summary>
        /// The write thread is started after the progress dialog subscribes to sprin, because
        /// BeginInvoke takes sprin as it is when called. Its first updates are queued on the UI
        /// thread and are only handled once ShowDialog starts pumping messages.
        /// </summary>
        private void buttonWriteEnc_Click(object sender, EventArgs e)
        {
            ShowProcess showProgress = new ShowProcess();
            sprin += new ShowProcessInfoCallback(showProgress.ShowProcessInfo);
            WriteFileStart(textBoxEncName.Text);
            showProgress.ShowDialog();
            sprin -= new ShowProcessInfoCallback(showProgress.ShowProcessInfo);
        }

        /// <summary>
        /// Turns one ASCII hex digit into 0–15: '0'–'9' by subtracting '0', 'a'–'f' to 10–15, and
        /// anything else is treated as an uppercase letter, so 'B' (66) gives 66-55 = 11.
        /// </summary>
        byte ch_to_byte(byte b1)
        {
            if (b1 <= '9')
                b1 -= (byte)'0';
            else
                if (b1 >= 'a')
                    b1 = (byte)(b1 - 'a' + 10);
                else
                    b1 = (byte)(b1 - ('A' - 10));
            return b1;
        }

        /// <summary>
        /// High digit times 16 plus low digit: '3' and 'F' give 3*16+15 = 63.
        /// </summary>
        byte chch_to_byte(byte b1, byte b2)
        {
            b1 = (byte)(ch_to_byte(b1) * 16 + ch_to_byte(b2));
            return b1;
        }
        
        /// <summary>
        /// Firmware write on the worker thread. It reads a hex-text file, packs it into bytes in
        /// place, repeatedly sends "UPdate&gt;" until the device answers 'w', then sends the
        /// pre-segmented data and checks a status byte after each segment.
        /// </summary>
        void WriteFile()
        {
            int i;
            int step;
            try
            {
                BreakProcess = 0;
                if (OutFile == null)
                {
                    OutFile = new MemoryStream();
                }
                byte[] full_file = File.ReadAllBytes(WriteFileNameSrc);
                
                // The byte count shown is half the file length, because the file holds two hex
                // characters per byte.
                BeginInvoke(sprin, new object[] { "", 0, "Запись прошивки. Файл: " + WriteFileNameSrc + "(" + full_file.Length / 2 + " байт)" });
                // Packing in place works because index i/2 never passes i: "0A1F" becomes 0x0A and
                // 0x1F at positions 0 and 1. An odd length makes full_file[i+1] throw, and the
                // catch reports it.
                for (i = 0; i < full_file.Length; i += 2)
                {
                    full_file[i / 2] = chch_to_byte(full_file[i], full_file[i + 1]);
                }
                Array.Resize<byte>(ref full_file, full_file.Length / 2);
                BeginInvoke(sprin, new object[] { "Поиск устройства", 0, "" });
                String search = "UPdate>";
                // The search text is all ASCII, so its 1251 bytes number search.Length, which is
                // the count written below.
                byte[] mess = System.Text.Encoding.Convert(Encoding.Unicode, Encoding.GetEncoding(1251), Encoding.Unicode.GetBytes(search));
                byte[] NullBuff = new byte[1];
                NullBuff[0] = 0;
                step = 0;
                int step2 = 0;
                for (; ; )
                {
                    // The counter is cleared before and after the write, so that the check below
                    // only sees bytes that arrive after this attempt.
                    Program.RsComm.rx_byte_cnt = 0;
                    Program.RsComm.serialPort1.Write(mess, 0, search.Length);
                    Program.RsComm.serialPort1.Write(NullBuff, 0, 1);
                    Program.RsComm.rx_byte_cnt = 0;
                    // Each attempt waits about 5 × 10 ms for the last received byte to be 'w'.
                    for (i = 0; i < 5; i++)
                    {
                        Thread.Sleep(10);
                        if (Program.RsComm.rx_byte_cnt > 0)
                        {
                            if (Program.RsComm.rx_bytes[Program.RsComm.rx_byte_cnt - 1] == 'w')
                            {
                                // i = -1 marks success, because a loop that runs out leaves i at
                                // 5.
                                i = -1;
                                break;
                            }
                        }
                        if (BreakProcess != 0)
                        {
                            // Abort raises ThreadAbortException in this thread, so the catch
                            // reports it and the finally still sends enable_ok.
                            WriteFileThread.Abort();
                        }
                    }
                    if (i == -1)
                    {
                        break;
                    }
                    // step toggles between 0 and 100 on each unanswered attempt, so the progress
                    // bar flashes while searching.
                    BeginInvoke(sprin, new object[] { "", step, "" });
                    if (step == 0)
                    {
                        step = 100;
                    }
                    else
                    {
                        step = 0;
                    }
                    if (BreakProcess != 0)
                    {
                        WriteFileThread.Abort();
                    }
                    // step2 counts unanswered attempts; on the 21st, and every 21st after that, "
                    // ReStarT" is sent as a framed message before searching goes on.
                    if (step2 < 20)
                    {
                        step2++;
                    }
                    else
                    {
                        step2 = 0;
                        byte[] m1 = Encoding.ASCII.GetBytes(" ReStarT");
                        Program.RsComm.send_message(ref m1, m1.Length, (int)RS_CommunicationNet1.mess_adr.COMMON_ADR);
                    }
                }
                // Pauses 300 ms after the 'w' answer before the first segment is sent.
                Thread.Sleep(300);
                BeginInvoke(sprin, new object[] { "Программирование", 0, "" });
                int seg_no = 0;
                int seg_len;
                int code_get_len = full_file.Length;
                int segment_nak = 0;
                int code_get_p = 0;
                int progr_st = 0;
                for (seg_no = 0; (seg_no < code_get_len) && (progr_st == 0); )
                {
                    // Each segment in the file starts with a big-endian 2-byte count of the bytes
                    // that follow, and the 2 header bytes are sent as well: 0x00,0x10 gives
                    // seg_len 18.
                    seg_len = full_file[seg_no] * 0x100 + full_file[seg_no + 1] + 2;
                    Program.RsComm.rx_byte_cnt = 0;
                    Program.RsComm.serialPort1.Write(full_file, seg_no, seg_len);
                    // Waits at least 100 × 1 ms for more than seg_len bytes to be counted; the
                    // last one is taken as the status.
                    for (i = 0; i < 100; i++)
                    {
                        Thread.Sleep(1);
                        if (Program.RsComm.rx_byte_cnt > seg_len)
                        {
                            i = -1;
                            break;
                        }
                    }
                    if (i != -1)
                    {
                        progr_st = 2;
                        break;
                    }
                    enc_errors seg_status = (enc_errors)Program.RsComm.rx_bytes[Program.RsComm.rx_byte_cnt - 1];
                    switch (seg_status)
                    {
                        case enc_errors.Error_OK:
                            segment_nak = 0;
                            break;
                        case enc_errors.Error_CRC:
                            // segment_nak counts CRC errors in a row. Subtracting seg_len cancels
                            // the advance at the loop end, so the same segment is sent again, up
                            // to 3 retries; the fourth CRC error in a row sets progr_st 1.
                            if (++segment_nak < 4)
                            {
                                seg_no -= seg_len;
                            }
                            else
                            {
                                progr_st = 1;
                            }
                            break;
                        default:
                            progr_st = 1;
                            break;
                    }
                    // Percentage through the end of this segment: after bytes 0–17 of 180,
                    // (100*18)/180 = 10.
                    code_get_p = (100 * (seg_no + seg_len) / code_get_len);
                    BeginInvoke(sprin, new object[] { "Программирование " + code_get_p + "%", code_get_p, "" });
                    seg_no += seg_len;
                }
                // progr_st is 0 when every segment was accepted, 1 for a CRC or unknown status,
                // and 2 when no status arrived.
                switch (progr_st)
                {
                    case 0:
                        BeginInvoke(sprin, new object[] { "Программирование завершено успешно.", code_get_p, "Программирование завершено успешно." });
                        break;
                    case 1:
                        BeginInvoke(sprin, new object[] { "ОШИБКА! Программирование НЕ завершено.", code_get_p, "Ошибка - CRC" });
                        break;
                    case 2:
                        BeginInvoke(sprin, new object[] { "ОШИБКА! Программирование НЕ завершено.", code_get_p, "Ошибка нет ответа" });
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // File, port and abort exceptions all end up here and are shown as the report
                // text.
                BeginInvoke(sprin, new object[] { "Ошибка", 0, ex.Message });
            }
            finally
            {
                // Sent last in every outcome, errors included, as the final notice to the dialog.
                BeginInvoke(sprin, new object[] { "enable_ok", 0, "" });
                WriteFileThread = null;
            }
        }

        /// <summary>
        /// The path goes through the shared field, so it must be set before Start.
        /// </summary>
        void WriteFileStart(string src_name)
        {
            WriteFileNameSrc = src_name;
            WriteFileThread = new Thread(new ThreadStart(this.WriteFile));
            WriteFileThread.Start();
        }

        /// <summary>
        /// Profile and container write on the worker thread. It finds the device with MT_ECHO,
        /// sends MT_PROGR_BEGIN with the name taken from the file head, waits for the chunk size
        /// and limit, sends length- and CRC-framed chunks, then an empty frame, and reads the final
        /// result.
        /// </summary>
        void WriteFileEvc()
        {
            int i;
            int step;
            try
            {
                // Stale received bytes are discarded first, so that leftovers from earlier traffic
                // do not count as answers. Mono's ReadExisting times out when nothing is waiting.
                Program.RsComm.serialPort1.DiscardInBuffer();
                BreakProcess = 0;
                if (OutFile == null)
                {
                    OutFile = new MemoryStream();
                }
                byte[] full_file = File.ReadAllBytes(WriteFileNameSrc);
                // A path containing ".psnd" anywhere gets a 5-byte header of "psnd" and a zero,
                // which then serves as the name sent in MT_PROGR_BEGIN.
                if (WriteFileNameSrc.IndexOf(".psnd")>=0)
                {
                    byte[] psnd_file = new byte[5 + full_file.Length];
                    System.Text.Encoding.ASCII.GetBytes("psnd").CopyTo(psnd_file, 0);
                    psnd_file[4] = 0;
                    full_file.CopyTo(psnd_file, 5);
                    full_file = psnd_file;
                }
                BeginInvoke(sprin, new object[] { "", 0, "Запись профиля. Файл: " + WriteFileNameSrc + "(" + full_file.Length + " байт)" });
                BeginInvoke(sprin, new object[] { "Поиск устройства", 0, "" });
                byte[] mess = new byte[1];
                mess[0] = (byte)RS_CommunicationNet1.mess_types.MT_ECHO;
                // Cleared before searching, so that a reply from an earlier search does not count.
                echo_answer_yes = 0;
                step = 0;
                for (; ; )
                {
                    // Each attempt sends MT_ECHO and waits about 50 ms. Unlike WriteFile, no
                    // restart message is sent, and the loop only ends on a reply, on an exception
                    // or through BreakProcess.
                    Program.RsComm.send_message(ref mess, 1, (int)RS_CommunicationNet1.mess_adr.COMMON_ADR);
                    for (i = 0; i < 5; i++)
                    {
                        Thread.Sleep(10);
                        if (echo_answer_yes != 0)
                        {
                            i = -1;
                            break;
                        }
                    }
                    if (i == -1)
                    {
                        break;
                    }
                    BeginInvoke(sprin, new object[] { "", step, "" });
                    if (step == 0)
                    {
                        step = 100;
                    }
                    else
                    {
                        step = 0;
                    }
                    if (BreakProcess != 0)
                    {
                        WriteFileThread.Abort();
                    }
                }
                // Pauses 100 ms after the device answers before programming begins.
                Thread.Sleep(100);
                BeginInvoke(sprin, new object[] { "Программирование", 0, "" });
                mess = new byte[100];
                mess[0] = (byte)RS_CommunicationNet1.mess_types.MT_PROGR_BEGIN;
                // Up to 20 name bytes, including the terminating zero, go after MT_PROGR_BEGIN.
                // Afterward, i is the byte count, so start_indx points at the first data byte. For
                // a container, "psnd\0" gives i=5 and data begins at offset 5.
                for (i = 0; i < 20; i++)
                {
                    mess[1 + i] = full_file[i];
                    if (full_file[i] == 0) break;
                }
                i++;
                int start_indx = i;
                // Cleared so that the wait below only succeeds on a fresh 0x03 reply.
                evc_progr_segment = 0;
                // Length is the type byte plus the name bytes: for a container, 1 + 5 = 6.
                Program.RsComm.send_message(ref mess, 1 + i, (int)RS_CommunicationNet1.mess_adr.COMMON_ADR);
                // Waits up to about 300 × 10 ms (3 s) for the chunk size.
                for (i = 0; i < 300; i++)
                {
                    Thread.Sleep(10);
                    if (evc_progr_segment != 0)
                    {
                        i = -1;
                        break;
                    }
                }
                if (i != -1)
                {
                    BeginInvoke(sprin, new object[] { "Ошибка", 0, "Устройство не начинает программироваться" });
                    // Aborting here puts ThreadAbortException through the catch, so a second
                    // Ошибка notice with its message follows this one.
                    WriteFileThread.Abort();
                }
                // Compares only the data after the name: with a limit of 4096, a 5000-byte
                // container (start_indx 5) needs 4995 and fails.
                if (evc_progr_maxlen < full_file.LongLength - start_indx)
                {
                    BeginInvoke(sprin, new object[] { "Ошибка", 0, "Файл слишком большой" });
                    WriteFileThread.Abort();
                }

                int full_len = full_file.Length;
                int seg_len = evc_progr_segment;
                int code_get_p = 0;
                int progr_res = 0;
                // Room for a full chunk plus a 2-byte length and a 2-byte CRC; shorter last chunks
                // reuse the same buffer.
                byte[] psnd_mes = new byte[seg_len + 4];
                {
                    while (start_indx < full_len)
                    {
                        // Trims the last chunk: with full_len 1005, start 5 and chunk 256, the
                        // chunks are 256, 256, 256 and 232.
                        if (seg_len + start_indx > full_len)
                        {
                            seg_len = full_len - start_indx;
                        }
                        // Frame is the length in little-endian order, the data, then a
                        // little-endian CRC over the data alone (offset 2, seg_len bytes), unlike
                        // WriteFile's big-endian headers.
                        psnd_mes[0] = (byte)(seg_len % 256);
                        psnd_mes[1] = (byte)(seg_len / 256);
                        Array.Copy(full_file, start_indx, psnd_mes, 2, seg_len);
                        ushort crc = Progr_v1.RS_CommunicationNet1.SUM_CRC(ref psnd_mes, 2, seg_len);
                        psnd_mes[seg_len + 2] = (byte)(crc % 256);
                        psnd_mes[seg_len + 3] = (byte)(crc / 256);
                        Program.RsComm.rx_byte_cnt = 0;
                        Program.RsComm.serialPort1.Write(psnd_mes, 0, seg_len + 4);
                        // Waits up to about 3000 × 1 ms for more than the frame length to be
                        // counted; the last byte is the result, and 1 means accepted.
                        for (i = 0; i < 3000; i++)
                        {
                            Thread.Sleep(1);
                            if (Program.RsComm.rx_byte_cnt > (seg_len + 4))
                            {
                                i = -1;
                                break;
                            }
                        }
                        if (i != -1)
                        {
                            progr_res = 5;
                            break;
                        }
                        progr_res = Program.RsComm.rx_bytes[Program.RsComm.rx_byte_cnt - 1];
                        // Any refusal becomes 0, which the switch below reports as a CRC error.
                        if (progr_res != 1)
                        {
                            progr_res = 0;
                            break;
                        }
                        code_get_p = (100 * (start_indx + seg_len) / full_len);
                        BeginInvoke(sprin, new object[] { "Программирование " + code_get_p + "%", code_get_p, "" });
                        // Here BreakProcess is only checked after an accepted chunk.
                        if (BreakProcess != 0)
                        {
                            WriteFileThread.Abort();
                        }
                        start_indx += seg_len;
                    }
                    // When no data follows the name, the loop does not run and progr_res stays 0,
                    // so the CRC message is shown. After all chunks are accepted, a frame with a
                    // zero length and no CRC marks the end.
                    if (progr_res == 1)
                    {
                        psnd_mes[0] = 0;
                        psnd_mes[1] = 0;
                        Program.RsComm.rx_byte_cnt = 0;
                        Program.RsComm.serialPort1.Write(psnd_mes, 0, 2);
                        for (i = 0; i < 100; i++)
                        {
                            Thread.Sleep(16);
                            if (Program.RsComm.rx_byte_cnt > 2)
                            {
                                i = -1;
                                break;
                            }
                        }
                        if (i != -1)
                        {
                            progr_res = 5;
                        }
                        else
                        {
                            // The reply to the end frame is read at index 2, so at least 3 counted
                            // bytes are needed.
                            progr_res = Program.RsComm.rx_bytes[2];
                        }
                        // 3 means the device is checking; the final result is then read at index
                        // 3, after a wait of up to about 1000 × 10 ms (10 s).
                        if (progr_res == 3)
                        {
                            BeginInvoke(sprin, new object[] { "Проверка", 0, "" });
                            for (i = 0; i < 1000; i++)
                            {
                                Thread.Sleep(10);
                                if (Program.RsComm.rx_byte_cnt > 3)
                                {
                                    i = -1;
                                    break;
                                }
                            }
                            if (i != -1)
                            {
                                progr_res = 5;
                            }
                            else
                            {
                                progr_res = Program.RsComm.rx_bytes[3];
                            }
                        }
                    }
                    // The result code progr_res is 2 for success, 0 for a rejected segment or a
                    // short write loop, and 5 when the device gave no response. Any other value
                    // falls through to the generic error.
                    switch (progr_res)
                    {
                        case 2:
                            BeginInvoke(sprin, new object[] { "Программирование завершено успешно.", code_get_p, "Программирование завершено успешно." });
                            break;
                        case 0:
                            BeginInvoke(sprin, new object[] { "ОШИБКА! Программирование НЕ завершено.", code_get_p, "Ошибка - CRC" });
                            break;
                        case 5:
                            BeginInvoke(sprin, new object[] { "ОШИБКА! Программирование НЕ завершено.", code_get_p, "Ошибка нет ответа" });
                            break;
                        default:
                            BeginInvoke(sprin, new object[] { "ОШИБКА! Программирование НЕ завершено.", code_get_p, "Ошибка" });
                            break;
                    }
                }
            }
            catch ( Exception ex)
            {
                BeginInvoke(sprin, new object[] { "Ошибка", 0, ex.Message });
            }
            finally
            {
                BeginInvoke(sprin, new object[] { "enable_ok", 0, "" });
                WriteFileThread = null;
            }
        }

        /// <summary>
        /// Same start-up as WriteFileStart, but it runs WriteFileEvc.
        /// </summary>
        void WriteFileStartEvc(string src_name)
        {
            WriteFileNameSrc = src_name;
            WriteFileThread = new Thread(new ThreadStart(this.WriteFileEvc));
            WriteFileThread.Start();
        }

        /// <summary>
        /// Same order as buttonWriteEnc: the dialog subscribes, the thread starts, ShowDialog
        /// blocks, then the dialog unsubscribes.
        /// </summary>
        private void buttonWriteEvc_Click(object sender, EventArgs e)
        {
            ShowProcess showProgress = new ShowProcess();
            sprin += new ShowProcessInfoCallback(showProgress.ShowProcessInfo);
            WriteFileStartEvc(textBoxEvcName.Text);
            showProgress.ShowDialog();
            sprin -= new ShowProcessInfoCallback(showProgress.ShowProcessInfo);
        }

        /// <summary>
        /// Containers use the same worker as profiles; the .psnd name is what makes WriteFileEvc
        /// add the header.
        /// </summary>
        private void buttonWritePsnd_Click(object sender, EventArgs e)
        {
            ShowProcess showProgress = new ShowProcess();
            sprin += new ShowProcessInfoCallback(showProgress.ShowProcessInfo);
            WriteFileStartEvc(textBoxPsndName.Text);
            showProgress.ShowDialog();
            sprin -= new ShowProcessInfoCallback(showProgress.ShowProcessInfo);
        }

        /// <summary>
        /// Appends a blue HH:mm:ss timestamp and the message in col, then a line break. start and
        /// mes_start record where each part begins so the part can be coloured again afterward.
        /// </summary>
        private void PrintOutMessage(string mes, Color col)
        {
            richTextBoxOut.Select(richTextBoxOut.Text.Length, 0);
            int start = richTextBoxOut.TextLength;
            richTextBoxOut.SelectionColor = Color.Blue;
            // With an empty selection at the end, += inserts at the caret, and the caret then
            // moves past the inserted text, so each later += appends.
            richTextBoxOut.SelectedText += DateTime.Now.ToString("HH:mm:ss");
            int mes_start = richTextBoxOut.TextLength;
            richTextBoxOut.SelectionColor = col;
            richTextBoxOut.SelectedText += " " + mes;
            richTextBoxOut.SelectedText += "\n";
            // Mono does not give text put in at the caret the SelectionColor set before it, so
            // both parts are coloured again once they stand.
            richTextBoxOut.Select(start, mes_start - start);
            richTextBoxOut.SelectionColor = Color.Blue;
            richTextBoxOut.Select(mes_start, richTextBoxOut.TextLength - mes_start);
            richTextBoxOut.SelectionColor = col;
            richTextBoxOut.Select(richTextBoxOut.TextLength, 0);
            richTextBoxOut.ScrollToCaret();
        }

        private void buttonSend_Click(object sender, EventArgs e)
        {
            // For "AT", the text goes into bytes 1 and 2 and i ends at 3, so 5 bytes are sent: the
            // type, two text bytes and two zeros.
            byte[] mess = new byte[100];
            mess[0] = (byte)RS_CommunicationNet1.mess_types.MT_TEXT_MESSAGE;
            string str = textBoxIn.Text;
            int i = 1;
            // The terminal text is sent in Windows-1251, matching the decoding of incoming
            // MT_TEXT_MESSAGE messages.
            byte[] n_buff = Encoding.Convert(Encoding.Unicode, Encoding.GetEncoding(1251), Encoding.Unicode.GetBytes(str));
            foreach (byte bb in n_buff)
            {
                mess[i] = bb;
                i++;
            }
            // The zero terminator is written one byte past i, leaving mess[i] as zero from the
            // array initialization. The length i+2 includes both bytes. textBoxIn takes at most 88
            // characters, one byte each in Windows-1251, so the message fits send_message's
            // 91-byte payload.
            mess[1 + i] = 0;
            // Sent through Program.Net1Comm, while every other message in this form goes through
            // Program.RsComm.
            Program.Net1Comm.send_message(ref mess, i + 2, (int)RS_CommunicationNet1.mess_adr.COMMON_ADR);
            // The sent text is echoed in the terminal in red.
            this.showOutMess(str);
        }

        /// <summary>
        /// Saves the pick as the "Com=" setting, then closes and reopens the port under that name;
        /// unlike SelectionChangeCommitted, errors are shown in message boxes.
        /// </summary>
        private void comboBoxComPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            string ss = comboBoxComPort.Items[comboBoxComPort.SelectedIndex].ToString();
            Program.setup_list_set("Com=", ss);
            try
            {
                if (Program.RsComm.serialPort1.IsOpen)
                {
                    Program.RsComm.serialPort1.Close();
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                try
                {
                    Program.RsComm.ComPort = ss;
                    Program.RsComm.serialPort1.PortName = ss;
                    Program.RsComm.serialPort1.Open();
                }
                catch (Exception ex) { MessageBox.Show(ex.Message); };
            }
        }

        /// <summary>
        /// Saves "Speed=" and sets the baud rate directly on the port without reopening it; items
        /// are plain numbers such as "115200".
        /// </summary>
        private void comboBoxBoudRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            string ss = comboBoxBoudRate.Items[comboBoxBoudRate.SelectedIndex].ToString();
            Program.setup_list_set("Speed=", ss);
            Program.RsComm.serialPort1.BaudRate = Convert.ToInt32(ss);
        }

        /// <summary>
        /// Enter in the input box sends the text, the same as the Отправить button.
        /// </summary>
        private void textBoxIn_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                buttonSend_Click(null, null);
            }
        }

        /// <summary>
        /// Lists the ports again each time the list opens, so ports that appeared later are
        /// offered; the list stays sorted.
        /// </summary>
        private void comboBoxComPort_DropDown(object sender, EventArgs e)
        {
            comboBoxComPort.Items.Clear();
            comboBoxComPort.Items.AddRange(SerialPort.GetPortNames());
        }
    }
}
