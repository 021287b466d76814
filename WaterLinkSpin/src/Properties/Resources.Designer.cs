namespace WaterLink_Spin.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((object.ReferenceEquals(resourceMan, null)))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WaterLink_Spin.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static global::System.Drawing.Bitmap Bucket
        {
            get
            {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Bucket", resourceCulture)));
            }
        }

        internal static global::System.Drawing.Bitmap settings_gear_solid_gray
        {
            get
            {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("settings_gear_solid_gray", resourceCulture)));
            }
        }

        internal static global::System.Drawing.Bitmap SmartLab_Logo
        {
            get
            {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("SmartLab_Logo", resourceCulture)));
            }
        }

        internal static global::System.Drawing.Bitmap SpinDisc
        {
            get
            {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("SpinDisc", resourceCulture)));
            }
        }

        internal static global::System.Drawing.Bitmap Test_Triangle
        {
            get
            {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Test_Triangle", resourceCulture)));
            }
        }

        internal static global::System.Drawing.Bitmap WL_connect_app_logo_final_without_background_50
        {
            get
            {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("WL_connect_app_logo_final_without_background_50", resourceCulture)));
            }
        }

        /// <summary>
        /// Download failure message; {0} is the download link.
        /// </summary>
        internal static string DownloadFailure
        {
            get
            {
                return ResourceManager.GetString("DownloadFailure", resourceCulture);
            }
        }
    }
}
