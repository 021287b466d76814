/*
 * Starts each sample option tagged as sanitizer, pool and spa.
 */
using PeldaLor.DeviceAPI;

namespace PeldaLor
{
    public class Sample: APIOption
    {
        public Sample()
        {
            tags.Add("sanitizer", true);
            tags.Add("pool", true);
            tags.Add("spa", true);
        }
    }
}
