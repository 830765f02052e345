/*
 * Runs the frame link over a serial port. Sent frames carry a fixed four-byte header, destination,
 * source and length bytes, the payload and a two-byte checksum. Received bytes collect in
 * rx_buffer; the receive handler calls recive_message until no complete, checksum-valid frame
 * remains, and passes each payload to InMessageObr. open and close set the state text and raise
 * changestateOBR. Port and parsing errors are swallowed rather than thrown to callers.
 */
namespace Progr_v1
{
    using Progr_reg;
    using System;
    using System.Diagnostics;
    using System.IO.Ports;
    using System.Threading;

    public class RS_CommunicationNet1 : CommunicationNet1, IDisposable
    {
        /// <summary>
        /// Bytes received but not yet consumed; rx_cnt counts the valid bytes from index 0.
        /// </summary>
        private byte[] rx_buffer = new byte[3000];
        private int rx_cnt = 0;
        /// <summary>
        /// Holds the last frame recive_message accepted, header and checksum included.
        /// </summary>
        private byte[] rx_message = new byte[3000];
        /// <summary>
        /// Raw copy of received bytes, filled from index rx_byte_cnt; copying stops once the array
        /// is full, until rx_byte_cnt is lowered.
        /// </summary>
        public byte[] rx_bytes = new byte[3000];
        public int rx_byte_cnt;
        private changestate changestateOBR_;
        public string ComPort = "Com1";
        public SerialPort serialPort1;
        public string state_ = "";

        public inmessageobr InMessageObr_;

        public enum mess_adr
        {
            /// <summary>
            /// MY_ADR goes into the source byte of every sent frame.
            /// </summary>
            MY_ADR = 0xff,
            COMMON_ADR = 0
        }

        public enum mess_types
        {
            MT_ECHO = 0,
            MT_PROGR_BEGIN = 2,
            MT_PROGR_BLOK = 4,
            MT_PROGR_END = 6,
            MT_MESSAGE = 8,
            MT_ERROR = 10,
            MT_TEXT_MESSAGE = 0x20
        }

        /// <summary>
        /// Sets two stop bits, DTR and RTS on, 200 ms timeouts and 3000-byte driver buffers, but
        /// does not open the port; open() does.
        /// </summary>
        public RS_CommunicationNet1(string portname)
        {
            try
            {
                ComPort = portname;
                this.serialPort1 = new SerialPort();
                // Reads Program.Comspeed, so Main parses the configuration before constructing
                // this object.
                this.serialPort1.BaudRate = Convert.ToInt32(Program.Comspeed);
                this.serialPort1.DtrEnable = true;
                this.serialPort1.ReadTimeout = 200;
                this.serialPort1.RtsEnable = true;
                this.serialPort1.StopBits = StopBits.Two;
                this.serialPort1.WriteTimeout = 200;
                this.serialPort1.DataReceived += new SerialDataReceivedEventHandler(this.serialPort1_DataReceived);
                this.serialPort1.ReadBufferSize = 3000;
                this.serialPort1.WriteBufferSize = 3000;
                // The name is set last: a name the port refuses throws, and it must not skip the
                // settings and the receive handler above.
                this.serialPort1.PortName = ComPort;
            }
            catch
            {
            }
            // Mono never raises DataReceived, so there the handler is polled while the port is
            // open, for the life of the program.
            if (Type.GetType("Mono.Runtime") != null)
            {
                Thread poll = new Thread(delegate ()
                {
                    for (; ; )
                    {
                        if (this.serialPort1.IsOpen)
                        {
                            this.serialPort1_DataReceived(null, null);
                        }
                        Thread.Sleep(1);
                    }
                });
                // Marked background so it does not keep the process alive after the form closes.
                poll.IsBackground = true;
                poll.Start();
            }
        }

        public inmessageobr InMessageObr
        {
            get
            {
                return this.InMessageObr_;
            }
            set
            {
                this.InMessageObr_ = value;
            }
        }

        public string name
        {
            get
            {
                return this.ComPort;
            }
        }

        public int WaitTout
        {
            get
            {
                // Fixed value of 1000; nothing in this class uses it.
                return 1000;
            }
        }

        public string state
        {
            get
            {
                return this.state_;
            }
        }

        public changestate changestateOBR
        {
            get
            {
                return this.changestateOBR_;
            }
            set
            {
                this.changestateOBR_ = value;
            }
        }

        public int DownloadBlokSize
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Stores the text, then raises changestateOBR, if set, on the calling thread.
        /// </summary>
        private void SetState(string stat)
        {
            this.state_ = stat;
            if (this.changestateOBR_ != null)
            {
                this.changestateOBR_();
            }
        }

        public void close()
        {
            try
            {
                this.serialPort1.Close();
                // The text is chosen from IsOpen after Close, so it reflects the port's actual
                // state.
                if (this.serialPort1.IsOpen)
                {
                    this.SetState("Порт открыт");
                }
                else
                {
                    this.SetState("Порт закрыт");
                }
            }
            catch
            {
            }
        }

        public void Dispose()
        {
            this.close();
        }

        /// <summary>
        /// The finalizer only closes the port and raises no state change.
        /// </summary>
        ~RS_CommunicationNet1()
        {
            try
            {
                this.serialPort1.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Open failures are ignored; callers see whether the port opened only through the state
        /// text set from IsOpen.
        /// </summary>
        public void open()
        {
            try
            {
                this.serialPort1.Open();
            }
            catch
            {
            }
            if (this.serialPort1.IsOpen)
            {
                this.SetState("Порт открыт");
            }
            else
            {
                this.SetState("Порт закрыт");
            }
        }

        /// <summary>
        /// Looks for one complete frame of 9 + len bytes in rx_buffer. It returns 1, copies the
        /// frame into rx_message and passes back its length and source address through len and adr.
        /// It returns 0 when no complete frame is present. Either way, consumed or skipped bytes
        /// are shifted out of the buffer.
        /// </summary>
        private int recive_message(ref int len, ref int adr)
        {
            try
            {
                int ofs = 0;
                int res = 0;
                while ((this.rx_cnt - ofs) >= 9)
                {
                    if ((((this.rx_buffer[ofs] == 2) && (this.rx_buffer[ofs + 1] == 0x4d)) && (this.rx_buffer[ofs + 2] == 0x6c)) && (this.rx_buffer[ofs + 3] == 2))
                    {
                        len = this.rx_buffer[ofs + 6];
                        adr = this.rx_buffer[ofs + 5];
                        // A header whose frame has not fully arrived stops the scan. The bytes
                        // before it are dropped, and it waits at index 0 for more data. Example:
                        // len 2 needs 11 bytes from ofs.
                        if ((this.rx_cnt - ofs) < (len + 9))
                        {
                            break;
                        }
                        // The checksum covers destination, source, length and payload, len + 3
                        // bytes from ofs + 4. It is stored low byte first, right after the
                        // payload, at ofs + len + 7 and ofs + len + 8.
                        ushort crc = SUM_CRC(ref this.rx_buffer, ofs + 4, len + 3);
                        if (crc == (this.rx_buffer[((ofs + len) + 7)] + (0x100 * this.rx_buffer[((ofs + len) + 8)])))
                        {
                            for (int i = 0; i < (len + 9); i++)
                            {
                                this.rx_message[i] = this.rx_buffer[ofs + i];
                            }
                            ofs += len + 9;
                            res = 1;
                            break;
                        }
                        // On a checksum mismatch only one byte is skipped, so a real header inside
                        // the bad frame can still be found.
                        ofs++;
                    }
                    else
                    {
                        ofs++;
                    }
                }
                // Moves the unconsumed tail to the start of the buffer.
                for (int i = ofs; i < this.rx_cnt; i++)
                {
                    this.rx_buffer[i - ofs] = this.rx_buffer[i];
                }
                this.rx_cnt -= ofs;
                return res;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Builds the frame in a 100-byte buffer, so len can be at most 91. A larger len, or data
        /// shorter than len, throws; the exception is caught and nothing is written.
        /// </summary>
        public void send_message(ref byte[] data, int len, int adr)
        {
            try
            {
                byte[] b = new byte[100];
                b[0] = 2;
                b[1] = 0x4d;
                b[2] = 0x6c;
                b[3] = 2;
                // adr is the destination; len is stored as a single byte.
                b[4] = (byte) adr;
                // Outgoing frames always carry MY_ADR as the source address.
                b[5] = (byte) mess_adr.MY_ADR;
                b[6] = (byte) len;
                int i = 0;
                while (i < len)
                {
                    b[i + 7] = data[i];
                    i++;
                }
                ushort crc = SUM_CRC(ref b, 4, len + 3);
                b[i + 7] = (byte) (crc % 0x100);
                b[i + 8] = (byte) (crc / 0x100);
                // Write failures, such as a closed port or the 200 ms write timeout, are
                // swallowed.
                this.serialPort1.Write(b, 0, i + 9);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Drains the port in a loop. Each pass reads what fits in rx_buffer, copies it to
        /// rx_bytes, then extracts frames until recive_message returns 0. It returns when
        /// BytesToRead is 0, and any exception ends the call silently. On Mono the poll thread
        /// calls it with null arguments, which it does not use.
        /// </summary>
        private void serialPort1_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                while (true)
                {
                    int cnt = this.serialPort1.BytesToRead;
                    if (cnt == 0)
                    {
                        return;
                    }
                    Trace.WriteLine("recive=" + cnt);
                    // Reads no more than the space left free in rx_buffer.
                    if (cnt > (this.rx_buffer.Length - this.rx_cnt))
                    {
                        cnt = this.rx_buffer.Length - this.rx_cnt;
                    }
                    int rx_ofs = this.rx_cnt;
                    int i = 0;
                    cnt = this.serialPort1.Read(this.rx_buffer, this.rx_cnt, cnt);
                    this.rx_cnt += cnt;
                    while ((i < cnt) && (this.rx_byte_cnt < this.rx_bytes.Length))
                    {
                        this.rx_bytes[this.rx_byte_cnt] = this.rx_buffer[rx_ofs];
                        rx_ofs++;
                        i++;
                        this.rx_byte_cnt++;
                    }
                    int len = 0;
                    int adr = 0;
                    int rx_res = 1;
                    while (rx_res > 0)
                    {
                        rx_res = this.recive_message(ref len, ref adr);
                        Trace.WriteLine("message=" + rx_res + ", " + len);
                        if (rx_res > 0)
                        {
                            // The payload starts at index 7 of the stored frame, and each handler
                            // call gets a new array.
                            byte[] b = new byte[len];
                            Array.Copy(this.rx_message, 7, b, 0, len);
                            // Frames from MY_ADR are not passed to the handler.
                            if ((this.InMessageObr_ != null) && (adr != (int) mess_adr.MY_ADR))
                            {
                                this.InMessageObr_(ref b, len, adr);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Checksum over Lenght bytes from ofs. Each byte adds its complement (byte ^ 0xFF) plus
        /// itself times 0x100, and the 16-bit sum wraps. Example: the single byte 0x01 gives 0xFE +
        /// 0x100 = 0x1FE.
        /// </summary>
        public static ushort SUM_CRC(ref byte[] Address, int ofs, int Lenght)
        {
            int i;
            int t = 0;
            ushort sum = 0;
            for (i = 1; i <= Lenght; ++i)
            {
                sum += (ushort)(Address[t + ofs] ^ 0xFF);
                sum += (ushort)(Address[t + ofs] * 0x100);
                ++t;
            }
            return sum;
        }

    }
}
