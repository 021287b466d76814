using System.Configuration;

namespace WaterLink_Spin.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// Mono writes a setting that still holds its default as an empty value, so each value is
        /// assigned once before saving to have it written as it is.
        /// </summary>
        public override void Save()
        {
            foreach (SettingsPropertyValue value in PropertyValues)
                value.PropertyValue = value.PropertyValue;
            base.Save();
        }
    }
}
