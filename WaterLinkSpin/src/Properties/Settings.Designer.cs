namespace WaterLink_Spin.Properties
{
    /// <summary>
    /// User-scoped settings of WaterLink Spin; Save() writes them to the user's settings file.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".")]
        public string NamedPipeServername
        {
            get
            {
                return ((string)(this["NamedPipeServername"]));
            }
            set
            {
                this["NamedPipeServername"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("WaterLinkSpin")]
        public string NamedPipeName
        {
            get
            {
                return ((string)(this["NamedPipeName"]));
            }
            set
            {
                this["NamedPipeName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string HTTPToken
        {
            get
            {
                return ((string)(this["HTTPToken"]));
            }
            set
            {
                this["HTTPToken"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.meterapp.example")]
        public string URL
        {
            get
            {
                return ((string)(this["URL"]));
            }
            set
            {
                this["URL"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".")]
        public string LogDirectoryName
        {
            get
            {
                return ((string)(this["LogDirectoryName"]));
            }
            set
            {
                this["LogDirectoryName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("WaterLinkSpin")]
        public string LogFileName
        {
            get
            {
                return ((string)(this["LogFileName"]));
            }
            set
            {
                this["LogFileName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("results")]
        public string FileDirectoiryName
        {
            get
            {
                return ((string)(this["FileDirectoiryName"]));
            }
            set
            {
                this["FileDirectoiryName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Chlorine")]
        public string DefaultSanitizer
        {
            get
            {
                return ((string)(this["DefaultSanitizer"]));
            }
            set
            {
                this["DefaultSanitizer"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultSpinDisc
        {
            get
            {
                return ((string)(this["DefaultSpinDisc"]));
            }
            set
            {
                this["DefaultSpinDisc"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("allatec")]
        public string versionCode
        {
            get
            {
                return ((string)(this["versionCode"]));
            }
            set
            {
                this["versionCode"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UpdateFrom
        {
            get
            {
                return ((string)(this["UpdateFrom"]));
            }
            set
            {
                this["UpdateFrom"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SendToPipe
        {
            get
            {
                return ((bool)(this["SendToPipe"]));
            }
            set
            {
                this["SendToPipe"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SendToHTTP
        {
            get
            {
                return ((bool)(this["SendToHTTP"]));
            }
            set
            {
                this["SendToHTTP"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool WriteLog
        {
            get
            {
                return ((bool)(this["WriteLog"]));
            }
            set
            {
                this["WriteLog"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SendToFile
        {
            get
            {
                return ((bool)(this["SendToFile"]));
            }
            set
            {
                this["SendToFile"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowOnScreen
        {
            get
            {
                return ((bool)(this["ShowOnScreen"]));
            }
            set
            {
                this["ShowOnScreen"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LockDisc
        {
            get
            {
                return ((bool)(this["LockDisc"]));
            }
            set
            {
                this["LockDisc"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LockSample
        {
            get
            {
                return ((bool)(this["LockSample"]));
            }
            set
            {
                this["LockSample"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Controls
        {
            get
            {
                return ((bool)(this["Controls"]));
            }
            set
            {
                this["Controls"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UpdateFirmware
        {
            get
            {
                return ((bool)(this["UpdateFirmware"]));
            }
            set
            {
                this["UpdateFirmware"] = value;
            }
        }
    }
}
