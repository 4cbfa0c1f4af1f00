namespace ShredderUIWpf.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ShredderUIWpf.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up the localized string ApplicationTitle.
        /// </summary>
        internal static string ApplicationTitle {
            get {
                return ResourceManager.GetString("ApplicationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string ErrorMessageDontHaveEnoughRight.
        /// </summary>
        internal static string ErrorMessageDontHaveEnoughRight {
            get {
                return ResourceManager.GetString("ErrorMessageDontHaveEnoughRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string ErrorMessageAlreadyStarted.
        /// </summary>
        internal static string ErrorMessageAlreadyStarted {
            get {
                return ResourceManager.GetString("ErrorMessageAlreadyStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string SystemFailureAlert.
        /// </summary>
        internal static string SystemFailureAlert {
            get {
                return ResourceManager.GetString("SystemFailureAlert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string ErrorCreateDatabase.
        /// </summary>
        internal static string ErrorCreateDatabase {
            get {
                return ResourceManager.GetString("ErrorCreateDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string Select_Shredding_MethodMessage.
        /// </summary>
        internal static string Select_Shredding_MethodMessage {
            get {
                return ResourceManager.GetString("Select_Shredding_MethodMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string Settings_StatusBarMessage.
        /// </summary>
        internal static string Settings_StatusBarMessage {
            get {
                return ResourceManager.GetString("Settings_StatusBarMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string Home_StatusBarMessage.
        /// </summary>
        internal static string Home_StatusBarMessage {
            get {
                return ResourceManager.GetString("Home_StatusBarMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string Folder_StatusBarMessage.
        /// </summary>
        internal static string Folder_StatusBarMessage {
            get {
                return ResourceManager.GetString("Folder_StatusBarMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string Folder_StatusBarMessage2.
        /// </summary>
        internal static string Folder_StatusBarMessage2 {
            get {
                return ResourceManager.GetString("Folder_StatusBarMessage2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string FreeSpace_StatusBarMessage.
        /// </summary>
        internal static string FreeSpace_StatusBarMessage {
            get {
                return ResourceManager.GetString("FreeSpace_StatusBarMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string FreeSpace_StatusBarMessage2.
        /// </summary>
        internal static string FreeSpace_StatusBarMessage2 {
            get {
                return ResourceManager.GetString("FreeSpace_StatusBarMessage2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string EntireSpace_StatusBarMessage.
        /// </summary>
        internal static string EntireSpace_StatusBarMessage {
            get {
                return ResourceManager.GetString("EntireSpace_StatusBarMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string EntireSpace_StatusBarMessage2.
        /// </summary>
        internal static string EntireSpace_StatusBarMessage2 {
            get {
                return ResourceManager.GetString("EntireSpace_StatusBarMessage2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string Undeleter_StatusBarMessage.
        /// </summary>
        internal static string Undeleter_StatusBarMessage {
            get {
                return ResourceManager.GetString("Undeleter_StatusBarMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string Undeleter_StatusBarMessage2.
        /// </summary>
        internal static string Undeleter_StatusBarMessage2 {
            get {
                return ResourceManager.GetString("Undeleter_StatusBarMessage2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string Shredding_Files_StatusBarMessage.
        /// </summary>
        internal static string Shredding_Files_StatusBarMessage {
            get {
                return ResourceManager.GetString("Shredding_Files_StatusBarMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized string Shredding_Disks_StatusBarMessage.
        /// </summary>
        internal static string Shredding_Disks_StatusBarMessage {
            get {
                return ResourceManager.GetString("Shredding_Disks_StatusBarMessage", resourceCulture);
            }
        }
    }
}
