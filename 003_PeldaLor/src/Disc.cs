using PeldaLor.DeviceAPI;
using PeldaLor.Devices.WLSmeter.SpinDisks;

namespace PeldaLor
{
    public class Disc : APIOption
    {

        public SpinDisk DiscDefenition { get; set; }

        public Disc()
        {
            tags.Add("disc", true);
            tags.Add("pool", true);
            tags.Add("spa", true);
            tags.Add("chlorine", true);
        }
    }
}
