using System.Collections.ObjectModel;
using System.Text;
using MobileScan.Config;
using MobileScan.Helpers;

namespace MobileScan.ViewModels
{
    public class EditSettingsViewModel : BaseViewModel
    {
        private MobileScan.Config.Config _config;
        private ObservableCollection<string> _ips;
        private ObservableCollection<string> _logLevelItems;
        private bool _advancedSettings;
        private string _selectedLogLevel;
        private string _censoredAuthKey;
        private string _authKeyDate;

        /// <summary>
        ///     Gets or sets the config.
        /// </summary>
        /// <value>The config.</value>
        public MobileScan.Config.Config Config
        {
            get => _config;
            set
            {
                if (Equals(_config, value)) return;
                _config = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets the ips.
        /// </summary>
        /// <value>The ips.</value>
        public ObservableCollection<string> Ips
        {
            get => _ips;
            set
            {
                if (Equals(Ips, value)) return;
                _ips = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets the log level items.
        /// </summary>
        /// <value>The log level items.</value>
        public ObservableCollection<string> LogLevelItems
        {
            get => _logLevelItems;
            set
            {
                if (Equals(LogLevelItems, value)) return;
                _logLevelItems = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets a value indicating whether [advanced settings].
        /// </summary>
        /// <value><c>true</c> if [advanced settings]; otherwise, <c>false</c>.</value>
        public bool AdvancedSettings
        {
            get => _advancedSettings;
            set
            {
                if (_advancedSettings == value) return;
                _advancedSettings = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets the selected log level.
        /// </summary>
        /// <value>The selected log level.</value>
        public string SelectedLogLevel
        {
            get => _selectedLogLevel;
            set
            {
                if (string.Equals(_selectedLogLevel, value)) return;
                _selectedLogLevel = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets the censored auth key.
        /// </summary>
        /// <value>The censored auth key.</value>
        public string CensoredAuthKey
        {
            get => _censoredAuthKey;
            set
            {
                if (string.Equals(_censoredAuthKey, value)) return;
                _censoredAuthKey = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        ///     Gets or sets the authentication key date.
        /// </summary>
        /// <value>The authentication key date.</value>
        public string AuthKeyDate
        {
            get => _authKeyDate;
            set
            {
                if (string.Equals(_authKeyDate, value)) return;
                _authKeyDate = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        ///     Initializes a new instance of the <see cref="EditSettingsViewModel" /> class.
        /// </summary>
        /// <param name="config">The configuration.</param>
        /// <param name="advancedSettings">if set to <c>true</c> [advanced settings].</param>
        public EditSettingsViewModel(MobileScan.Config.Config config, bool advancedSettings)
        {
            // Config must be set before InitLogLevel and UpdateAuthSettings, because both read
            // from it.
            Config = config;
            AdvancedSettings = advancedSettings;
            // Takes the IP list once at construction; later changes in ConfigHandler are not
            // reflected here.
            Ips = new ObservableCollection<string>(ConfigHandler.GetIps().Value);
            InitLogLevel();
            UpdateAuthSettings();
        }

        /// <summary>
        /// Keeps the first four and last four characters and replaces the middle with one '*' per
        /// removed character, so a 12-character key "ABCDEFGHIJKL" becomes "ABCD****IJKL" with the
        /// length unchanged.
        /// </summary>
        private void UpdateAuthSettings()
        {
            var builder = new StringBuilder(Config.AuthKey);
            // Requires AuthKey to be at least 8 characters long; a shorter key gives a negative
            // count and throws, and a null key throws as well.
            builder.Remove(4, Config.AuthKey.Length - 8);
            for (var i = 0; i < Config.AuthKey.Length - 8; i++)
            {
                builder.Insert(4, "*");
            }
            CensoredAuthKey = builder.ToString();
            AuthKeyDate = Config.AuthKeyDate.ToString();
        }

        private void InitLogLevel()
        {
            LogLevelItems = new ObservableCollection<string>()
            {
                "Simple",
                "NoInfos",
                "Full"
            };
            // If Config.LogLevel is not one of the three listed values, the selection holds a
            // value that does not appear among LogLevelItems.
            SelectedLogLevel = Config.LogLevel;
        }
    }
}
