/*
 * Tests the serial transport on its own. RS_CommunicationNet1 opens the near end of a socat line,
 * and the test reads or writes raw bytes on the far end, with no form or device process. Open
 * installs the transport as Program.RsComm and Program.Net1Comm, as the program does, before
 * opening it.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Progr_v1;
using Xunit;

namespace Progr_reg.Tests
{
    /// <summary>
    /// RS_CommunicationNet1 on one end of a line, the test itself on the other.
    /// </summary>
    public class TransportTests
    {
        static RS_CommunicationNet1 Open(Line line)
        {
            Program.RsComm = new RS_CommunicationNet1(line.Near);
            Program.Net1Comm = Program.RsComm;
            Program.Net1Comm.open();
            return Program.RsComm;
        }

        [Fact]
        public void A_frame_carries_header_addresses_length_payload_and_sum()
        {
            using (Line line = new Line())
            using (FileStream far = new FileStream(line.Far, FileMode.Open, FileAccess.Read))
            {
                RS_CommunicationNet1 comm = Open(line);
                byte[] payload = { 0x20, 0x41 };
                // Sends a two-byte payload to address 0.
                comm.send_message(ref payload, 2, 0);
                byte[] got = new byte[11];
                // The far end is read in a task because FileStream.Read blocks and may return
                // fewer bytes than asked for; the five-second wait bounds a frame that never
                // arrives.
                Task<int> read = Task.Run(() =>
                {
                    int n = 0;
                    while (n < got.Length)
                    {
                        n += far.Read(got, n, got.Length - n);
                    }
                    return n;
                });
                Assert.True(read.Wait(5000));
                // Header 02 4D 6C 02, destination 0, source 0xFF, length 2, the payload, then the
                // sum over the five bytes starting at the destination, each byte b adding (b XOR
                // 0xFF) + b*256: 0x00FF + 0xFF00 + 0x02FD + 0x20DF + 0x41BE = 0x16599, cut to
                // 0x6599 and sent low byte first as 99 65.
                Assert.Equal(new byte[] { 2, 0x4d, 0x6c, 2, 0, 0xff, 2, 0x20, 0x41, 0x99, 0x65 }, got);
                comm.close();
            }
        }

        [Fact]
        public void Only_whole_frames_with_a_good_sum_from_another_source_are_handed_on()
        {
            using (Line line = new Line())
            using (FileStream far = new FileStream(line.Far, FileMode.Open, FileAccess.Write))
            {
                RS_CommunicationNet1 comm = Open(line);
                List<string> handed = new List<string>();
                comm.InMessageObr = delegate (ref byte[] mess, int len, int adr)
                {
                    // The handler adds to the list while the test thread is blocked in Wait, so it
                    // runs on another thread and both sides lock the list.
                    lock (handed)
                    {
                        handed.Add(adr + ":" + System.BitConverter.ToString(mess, 0, len));
                    }
                };
                // bad_sum carries a zero sum that does not match its bytes. own comes from source
                // 0xFF, the program's own address as the previous test shows. good has a stray
                // 0x55 before its header and comes from source 1.
                byte[] bad_sum = { 2, 0x4d, 0x6c, 2, 0xff, 1, 1, 0x07, 0x00, 0x00 };
                byte[] own = { 2, 0x4d, 0x6c, 2, 0, 0xff, 1, 0x07, 0xf8, 0xf8 };
                byte[] good = { 0x55, 2, 0x4d, 0x6c, 2, 0xff, 1, 1, 0x07, 0xf8, 0xf8 };
                // The sum bytes are filled in with SUM_CRC over the two addresses, the length and
                // the payload, four bytes starting at the destination; in good these start one
                // byte later because of the stray 0x55.
                own[8] = (byte)(RS_CommunicationNet1.SUM_CRC(ref own, 4, 4) % 0x100);
                own[9] = (byte)(RS_CommunicationNet1.SUM_CRC(ref own, 4, 4) / 0x100);
                good[9] = (byte)(RS_CommunicationNet1.SUM_CRC(ref good, 5, 4) % 0x100);
                good[10] = (byte)(RS_CommunicationNet1.SUM_CRC(ref good, 5, 4) / 0x100);
                far.Write(bad_sum, 0, bad_sum.Length);
                far.Write(own, 0, own.Length);
                // A frame split across two reads is still put together.
                far.Write(good, 0, 6);
                far.Flush();
                System.Threading.Thread.Sleep(50);
                far.Write(good, 6, good.Length - 6);
                far.Flush();
                Rig.Wait(() => { lock (handed) return handed.Count > 0; });
                // After the first frame is handed on, the pause gives any wrongly accepted frame
                // time to arrive before the list is checked.
                System.Threading.Thread.Sleep(100);
                // Only good is handed on, seen as source 1 with payload 07.
                Assert.Equal(new[] { "1:07" }, handed);
                comm.close();
            }
        }

        [Fact]
        public void Open_and_close_set_the_state_text_and_call_changestateOBR()
        {
            using (Line line = new Line())
            {
                RS_CommunicationNet1 comm = new RS_CommunicationNet1(line.Near);
                List<string> states = new List<string>();
                comm.changestateOBR = () => states.Add(comm.state);
                comm.open();
                comm.close();
                // A port that does not exist still calls the handler, and its state then reads as
                // closed.
                RS_CommunicationNet1 missing = new RS_CommunicationNet1("/dev/nonexistent");
                missing.changestateOBR = () => states.Add(missing.state);
                missing.open();
                Assert.Equal(new[] { "Порт открыт", "Порт закрыт", "Порт закрыт" }, states);
            }
        }
    }
}
