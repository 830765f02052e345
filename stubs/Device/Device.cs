// Stand-in for the device that the program writes to; the real device is not rebuilt here.
// It sits on one end of a socat pseudo-terminal pair, echoes every byte it receives as the
// device's line does, answers the program's frames from its own address 1, and saves what it
// is sent in its folder: firmware.bin for a firmware load, <name>.bin for a profile or
// container. Run as: mono Device.exe <pty> [folder]
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace Device
{
    public class Device
    {
        const int MyAdr = 1;
        const int SegmentSize = 256;
        const int MaxLength = 65536;
        const byte StatusOk = 0x11;

        enum Mode { Application, Loader, Firmware, Profile }

        readonly FileStream input;
        readonly FileStream output;
        readonly string folder;
        readonly BlockingCollection<byte> received = new BlockingCollection<byte>();
        readonly List<byte> got = new List<byte>();
        readonly Encoding c1251 = Encoding.GetEncoding(1251);
        Mode mode = Mode.Application;
        string profileName;
        MemoryStream profile;

        static void Main(string[] args)
        {
            new Device(args[0], args.Length > 1 ? args[1] : ".").Run();
        }

        Device(string pty, string folder)
        {
            input = new FileStream(pty, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            output = new FileStream(pty, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            this.folder = folder;
        }

        void Run()
        {
            Thread reader = new Thread(delegate ()
            {
                byte[] buf = new byte[4096];
                int n;
                while ((n = input.Read(buf, 0, buf.Length)) > 0)
                {
                    for (int i = 0; i < n; i++)
                    {
                        received.Add(buf[i]);
                    }
                }
                received.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();
            Console.WriteLine("Device on " + input.Name);
            for (; ; )
            {
                byte b;
                if (!received.TryTake(out b, 1000))
                {
                    if (received.IsCompleted)
                    {
                        return;
                    }
                    // After a second of silence the device is back in its application, as after
                    // a reset.
                    mode = Mode.Application;
                    got.Clear();
                    continue;
                }
                Send(b);
                got.Add(b);
                switch (mode)
                {
                    case Mode.Application:
                        while (Frame())
                        {
                        }
                        break;
                    case Mode.Loader:
                        Loader();
                        break;
                    case Mode.Firmware:
                        Firmware();
                        break;
                    case Mode.Profile:
                        Profile();
                        break;
                }
            }
        }

        void Send(params byte[] data)
        {
            output.Write(data, 0, data.Length);
            output.Flush();
        }

        static int Sum(List<byte> data, int from, int count)
        {
            int sum = 0;
            foreach (byte b in data.GetRange(from, count))
            {
                sum += (b ^ 0xFF) + b * 0x100;
            }
            return sum & 0xFFFF;
        }

        // 02 4D 6C 02, destination, source, length, payload, sum of the three address and length
        // bytes and the payload, low byte first.
        bool Frame()
        {
            while (got.Count >= 4 && !(got[0] == 2 && got[1] == 0x4d && got[2] == 0x6c && got[3] == 2))
            {
                got.RemoveAt(0);
            }
            if (got.Count < 7 || got.Count < got[6] + 9)
            {
                return false;
            }
            int len = got[6];
            if (Sum(got, 4, len + 3) != got[len + 7] + 0x100 * got[len + 8])
            {
                got.RemoveAt(0);
                return true;
            }
            List<byte> payload = got.GetRange(7, len);
            got.RemoveRange(0, len + 9);
            Command(payload);
            return true;
        }

        void Reply(List<byte> payload)
        {
            List<byte> frame = new List<byte> { 2, 0x4d, 0x6c, 2, 0xff, MyAdr, (byte)payload.Count };
            frame.AddRange(payload);
            int sum = Sum(frame, 4, payload.Count + 3);
            frame.Add((byte)(sum % 0x100));
            frame.Add((byte)(sum / 0x100));
            Send(frame.ToArray());
        }

        void Command(List<byte> payload)
        {
            switch (payload[0])
            {
                case 0x00:
                    List<byte> name = new List<byte> { 0x01 };
                    name.AddRange(c1251.GetBytes("Стенд"));
                    name.Add(0);
                    Reply(name);
                    break;
                case 0x20:
                    string text = c1251.GetString(payload.ToArray(), 1, payload.Count - 1).TrimEnd('\0');
                    if (text == "ReStarT")
                    {
                        mode = Mode.Loader;
                        got.Clear();
                        break;
                    }
                    List<byte> answer = new List<byte> { 0x20 };
                    answer.AddRange(c1251.GetBytes(text));
                    Reply(answer);
                    break;
                case 0x02:
                    int end = payload.IndexOf(0, 1);
                    profileName = c1251.GetString(payload.ToArray(), 1, (end < 0 ? payload.Count : end) - 1);
                    profile = new MemoryStream();
                    List<byte> start = new List<byte> { 0x03, SegmentSize % 0x100, SegmentSize / 0x100, 0 };
                    start.AddRange(BitConverter.GetBytes(MaxLength));
                    Reply(start);
                    mode = Mode.Profile;
                    got.Clear();
                    break;
            }
        }

        // The loader answers its probe, "UPdate>" and a zero byte, with 'w' and then takes the
        // image.
        void Loader()
        {
            if (Encoding.ASCII.GetString(got.ToArray()).EndsWith("UPdate>\0", StringComparison.Ordinal))
            {
                File.WriteAllBytes(Path.Combine(folder, "firmware.bin"), new byte[0]);
                Send((byte)'w');
                mode = Mode.Firmware;
                got.Clear();
            }
        }

        // A segment is a 2-byte big-endian length and that many bytes.
        void Firmware()
        {
            if (got.Count < 2 || got.Count < 2 + got[0] * 0x100 + got[1])
            {
                return;
            }
            using (FileStream f = new FileStream(Path.Combine(folder, "firmware.bin"), FileMode.Append))
            {
                f.Write(got.ToArray(), 2, got.Count - 2);
            }
            Send(StatusOk);
            got.Clear();
        }

        // A frame is a 2-byte little-endian length, the data and its sum, low byte first; status
        // 1 accepts it and 0 refuses it. A zero length ends the image: 3, then 2 once it is saved.
        void Profile()
        {
            if (got.Count < 2)
            {
                return;
            }
            int len = got[0] + 0x100 * got[1];
            if (len == 0)
            {
                Send(3);
                File.WriteAllBytes(Path.Combine(folder, profileName + ".bin"), profile.ToArray());
                Send(2);
                mode = Mode.Application;
                got.Clear();
                return;
            }
            if (got.Count < len + 4)
            {
                return;
            }
            if (Sum(got, 2, len) == got[len + 2] + 0x100 * got[len + 3])
            {
                profile.Write(got.ToArray(), 2, len);
                Send(1);
            }
            else
            {
                Send(0);
            }
            got.Clear();
        }
    }
}
