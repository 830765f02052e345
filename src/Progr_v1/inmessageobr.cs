/*
 * Callback receiving a message payload, its length and an address.
 */
namespace Progr_v1
{
    public delegate void inmessageobr(ref byte[] mess, int len, int adr);
}
