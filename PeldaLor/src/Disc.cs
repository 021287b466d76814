using PeldaLor.DeviceAPI;
using PeldaLor.Devices.WLSmeter.SpinDisks;
using System.Web.Script.Serialization;

namespace PeldaLor
{
    public class Disc : APIOption
    {

        // The disc's chemistry stays out of the JSON that NORRIMEXServer sends.
        [ScriptIgnore]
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
