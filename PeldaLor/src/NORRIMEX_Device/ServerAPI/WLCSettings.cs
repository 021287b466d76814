/*
 * Plain configuration holder with no validation, so BroadcastPort takes any int and the strings
 * may be null.
 */
using System;

namespace NORRIMEX_Device.ServerAPI
{
    /// <summary>
    /// A struct: copies change independently, and default values are false, zero and null.
    /// </summary>
    public struct WLCSettings
    {
        public bool LoadLuaModules { get; set; }
        public String ModuleDirectory { get; set; }
        public bool UDPBroadcast { get; set; }
        public int BroadcastPort { get; set; }
        public bool RegisterWithServer { get; set; }
        public String ServerURL { get; set; }
        public String VersionNumber { get; set; }
        public bool UpdateService { get; set; }
        public bool UpdateFirmware { get; set; }
    };
}
