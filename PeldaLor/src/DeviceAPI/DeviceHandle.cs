using System;
using System.Net.NetworkInformation;
using System.Web;
using System.Web.Script.Serialization;

namespace PeldaLor.DeviceAPI
{
    /**
        <summary>
            Device capabilities, network state and handle
        </summary>
    */
    public class DeviceHandle
    {
        /**
            <summary>
                API URL of the device
            </summary>
        */
        public string url { get; set; }

        /**
            <summary>
                Device status metadata and capabilities
            </summary>
        */
        public DeviceInfo info { get; set; }
        
        /**
            <summary>
                Name of the device
            </summary>
        */
        public string name { get; set; }

        /**
            <summary>
                Time of the last update
            </summary>
        */
        public DateTime updated { get; set; }

        /**
            <summary>
                Use name as the string that represents this device handle
            </summary>
        */
        public override string ToString()
        {
            // Returns null until a name is assigned; the url is never used as a fallback label.
            return this.name;
        }

        /// <summary>
        /// The explicit parameterless constructor leaves every property at its default: url, info
        /// and name null, and updated at DateTime.MinValue until set.
        /// </summary>
        public DeviceHandle()
        {

        }
    }
};
