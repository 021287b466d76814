using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace PeldaLor.DeviceAPI
{
    /**
        <summary>
            Option that is available for a specific capability
        </summary>
    */
    public class APIOption
    {
        /**
            <summary>
                Integer value of the option
            </summary>
        */
        public int value { get; set; }

        /**
            <summary>
                Name of the option
            </summary>
        */
        public string name { get; set; }

        /**
            <summary>
                Additional set of tags for the option.
            </summary>
        */
        public Dictionary<string, bool> tags { get; set; }

        /**
            <summary>
                Creates an empty tags Dictionary
            </summary>
        */
        public APIOption()
        {
            // Tags start as an empty dictionary so callers can add or look up keys without a null
            // check; a deserializer or caller may still assign null later.
            this.tags = new Dictionary<string, bool>();
            return;
        }

        /**
            <summary>
                Use name as the string that represents this option
            </summary>
        */
        public override string ToString()
        {
            // Returns null when no name has been set, so list displays relying on ToString show a
            // blank entry.
            return this.name;
        }
    }
}
