/*
 * An internal class with no fields; its only constructor does nothing.
 */
namespace NORRIMEX_Device.WLCClientAPI
{
    class WLCClient
    {
        public WLCClient()
        {

        }
    }
}
