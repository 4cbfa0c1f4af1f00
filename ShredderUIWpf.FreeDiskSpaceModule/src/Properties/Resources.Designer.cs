namespace ShredderUIWpf.FreeDiskSpaceModule.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ShredderUIWpf.FreeDiskSpaceModule.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Notification
        /// </summary>
        internal static string Notification {
            get {
                return ResourceManager.GetString("Notification", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Shredding completed
        /// </summary>
        internal static string Shredding_completed {
            get {
                return ResourceManager.GetString("Shredding_completed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Please select at least one disk to wipe.
        /// </summary>
        internal static string Shredding_Item_Missed_Message {
            get {
                return ResourceManager.GetString("Shredding_Item_Missed_Message", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Please choose a wipe method first.
        /// </summary>
        internal static string Shredding_Method_Missed_Message {
            get {
                return ResourceManager.GetString("Shredding_Method_Missed_Message", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A wipe has already started. Wait until it ends, then start a new session.
        /// </summary>
        internal static string Shredding_Need_NewSession_Opened {
            get {
                return ResourceManager.GetString("Shredding_Need_NewSession_Opened", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Start shredding
        /// </summary>
        internal static string Start_Shredding {
            get {
                return ResourceManager.GetString("Start_Shredding", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to start wiping the selected disk(s)? Data wiped cannot be recovered.
        /// </summary>
        internal static string Start_Shredding_Message {
            get {
                return ResourceManager.GetString("Start_Shredding_Message", resourceCulture);
            }
        }
    }
}
