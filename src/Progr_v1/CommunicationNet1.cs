/*
 * Contract for a message link: open and close it, send addressed frames, and report incoming
 * messages and state changes through delegate properties.
 */
namespace Progr_v1
{
    internal interface CommunicationNet1
    {
        void close();
        void open();
        void send_message(ref byte[] data, int len, int adr);

        changestate changestateOBR { get; set; }

        int DownloadBlokSize { get; }

        inmessageobr InMessageObr { get; set; }

        string name { get; }

        string state { get; }

        int WaitTout { get; }
    }
}
