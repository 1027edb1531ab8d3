/*
 * Stores four user-scoped strings through ApplicationSettingsBase, and each is empty until it is
 * written. Default is one shared instance wrapped by Synchronized, so concurrent callers reach the
 * same values through a lock.
 */
using System.Configuration;

namespace MobileScan.Properties
{
    /// <summary>
    /// User settings; profiles, validations, the config and the item log are kept as JSON strings.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string JsonSettings
        {
            // The settings key is the property's name, so renaming a property changes the key and
            // earlier saved values are no longer read.
            get => (string)this[nameof(JsonSettings)];
            set => this[nameof(JsonSettings)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string JsonProfiles
        {
            get => (string)this[nameof(JsonProfiles)];
            set => this[nameof(JsonProfiles)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string JsonValidationProfiles
        {
            get => (string)this[nameof(JsonValidationProfiles)];
            set => this[nameof(JsonValidationProfiles)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string JsonItemLog
        {
            get => (string)this[nameof(JsonItemLog)];
            set => this[nameof(JsonItemLog)] = value;
        }
    }
}
