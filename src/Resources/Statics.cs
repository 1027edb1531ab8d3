/*
 * Holds string constants that name view-model properties for change notifications, so code can
 * raise PropertyChanged for a property other than the one that is calling.
 */
namespace MobileScan.Resources
{
    /// <summary>
    /// Property names for OnPropertyChanged; each constant equals the name of its property.
    /// </summary>
    public static class Statics
    {
        /// <summary>
        /// A constant that differs from its property's name makes bindings miss the change, so
        /// renaming a property means renaming its constant too.
        /// </summary>
        public const string AddCommand = "AddCommand";
        public const string AdvancedSettings = "AdvancedSettings";
        public const string AuthKeyDate = "AuthKeyDate";
        public const string CensoredAuthKey = "CensoredAuthKey";
        public const string Config = "Config";
        public const string DeleteCommand = "DeleteCommand";
        public const string EditCommand = "EditCommand";
        public const string EditSettingsCommand = "EditSettingsCommand";
        public const string GenerateQrCodeCommand = "GenerateQrCodeCommand";
        public const string ImageSource = "ImageSource";
        public const string Ips = "Ips";
        public const string LicenseCommand = "LicenseCommand";
        public const string LicenseHelper = "LicenseHelper";
        public const string LizenzierungsText = "LizenzierungsText";
        public const string Lizenznehmer = "Lizenznehmer";
        public const string LogCommand = "LogCommand";
        public const string LogLevelItems = "LogLevelItems";
        public const string MoveDownCommand = "MoveDownCommand";
        public const string MoveUpCommand = "MoveUpCommand";
        public const string OldGroupSecret = "OldGroupSecret";
        public const string ProfileValidations = "ProfileValidations";
        public const string Profiles = "Profiles";
        public const string QrExplanationText = "QrExplanationText";
        public const string ResetAuthKeyCommand = "ResetAuthKeyCommand";
        public const string ResetSettingsCommand = "ResetSettingsCommand";
        public const string SelectedLogLevel = "SelectedLogLevel";
        public const string SettingsMessageQueue = "SettingsMessageQueue";
        public const string Version = "Version";
    }
}
