/*
 * View model for the settings screen. Initialize loads the stored config, profiles, profile
 * validations and IP list, and RegisterCommands binds each command to a private action. Profile
 * changes go through ProfileHandler and PC settings through ConfigHandler, and each save re-reads
 * what was written. The pairing QR code is built from the config as stored on disk, not from the
 * in-memory Config. So GenerateQrCode has to run after ConfigHandler.WriteConfig for new keys,
 * addresses or ports to show up in it. The constructor needs Initialize first, because
 * UpdateAuthSettings, GenerateQrCode and InitLogLevel all read Config.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using QRCoder;
using Microsoft.Win32;
using MaterialDesignThemes.Wpf;
using MobileScan.Config;
using MobileScan.Helpers;
using MobileScan.Interfaces;
using MobileScan.Models;
using MobileScan.ViewModels.LicenseViewModels;
using MobileScan.IxsaTix;
using MobileScan.Resources;
using MobileScan.Views;
using MobileScan.Views.License;
using ObviFen.MobileScan.CommonComponents.Helpers;

namespace MobileScan.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Every bindable property below follows one pattern: the setter returns early when the new
        /// value equals the old one, so PropertyChanged is raised only on a real change.
        /// ObservableCollection does not override Equals, so assigning a freshly built collection
        /// always counts as a change and makes the view rebind.
        /// </summary>
        private ObservableCollection<Profile> _profiles;
        public ObservableCollection<Profile> Profiles
        {
            get => _profiles;
            set
            {
                if (Equals(Profiles, value))
                {
                    return;
                }

                _profiles = value;
                OnPropertyChanged(Statics.Profiles);
            }
        }

        private ObservableCollection<IProfileValidation> _profileValidations;
        public ObservableCollection<IProfileValidation> ProfileValidations
        {
            get => _profileValidations;
            set
            {
                if (Equals(ProfileValidations, value))
                {
                    return;
                }

                _profileValidations = value;
                OnPropertyChanged(Statics.ProfileValidations);
            }
        }

        /// <summary>
        /// Command properties are assigned once in RegisterCommands. The parameterless RelayCommand
        /// ones call a private action directly. The RelayCommandParams ones get the profile Id as
        /// an object and unbox it to Guid.
        /// </summary>
        private RelayCommand _licenseCommand;
        public RelayCommand LicenseCommand
        {
            get => _licenseCommand;
            set
            {
                if (Equals(_licenseCommand, value))
                {
                    return;
                }

                _licenseCommand = value;
                OnPropertyChanged(Statics.LicenseCommand);
            }
        }

        private RelayCommand _addCommand;
        public RelayCommand AddCommand
        {
            get => _addCommand;
            set
            {
                if (Equals(_addCommand, value))
                {
                    return;
                }

                _addCommand = value;
                OnPropertyChanged(Statics.AddCommand);
            }
        }

        private RelayCommand _editSettingsCommand;
        public RelayCommand EditSettingsCommand
        {
            get => _editSettingsCommand;
            set
            {
                if (Equals(_editSettingsCommand, value))
                {
                    return;
                }

                _editSettingsCommand = value;
                OnPropertyChanged(Statics.EditSettingsCommand);
            }
        }

        private RelayCommand _resetAuthKeyCommand;
        public RelayCommand ResetAuthKeyCommand
        {
            get => _resetAuthKeyCommand;
            set
            {
                if (Equals(_resetAuthKeyCommand, value))
                {
                    return;
                }

                _resetAuthKeyCommand = value;
                OnPropertyChanged(Statics.ResetAuthKeyCommand);
            }
        }

        private RelayCommandParams _editCommand;
        public RelayCommandParams EditCommand
        {
            get => _editCommand;
            set
            {
                if (Equals(_editCommand, value))
                {
                    return;
                }

                _editCommand = value;
                OnPropertyChanged(Statics.EditCommand);
            }
        }

        private RelayCommandParams _deleteCommand;
        public RelayCommandParams DeleteCommand
        {
            get => _deleteCommand;
            set
            {
                if (Equals(_deleteCommand, value))
                {
                    return;
                }

                _deleteCommand = value;
                OnPropertyChanged(Statics.DeleteCommand);
            }
        }

        private RelayCommandParams _moveUpCommand;
        public RelayCommandParams MoveUpCommand
        {
            get => _moveUpCommand;
            set
            {
                if (Equals(_moveUpCommand, value))
                {
                    return;
                }

                _moveUpCommand = value;
                OnPropertyChanged(Statics.MoveUpCommand);
            }
        }

        private RelayCommandParams _moveDownCommand;
        public RelayCommandParams MoveDownCommand
        {
            get => _moveDownCommand;
            set
            {
                if (Equals(_moveDownCommand, value))
                {
                    return;
                }

                _moveDownCommand = value;
                OnPropertyChanged(Statics.MoveDownCommand);
            }
        }

        private RelayCommand _resetSettingsCommand;
        public RelayCommand ResetSettingsCommand
        {
            get => _resetSettingsCommand;
            set
            {
                if (Equals(_resetSettingsCommand, value))
                {
                    return;
                }

                _resetSettingsCommand = value;
                OnPropertyChanged(Statics.ResetSettingsCommand);
            }
        }

        private RelayCommand _generateQrCodeCommand;
        public RelayCommand GenerateQrCodeCommand
        {
            get => _generateQrCodeCommand;
            set
            {
                if (Equals(_generateQrCodeCommand, value))
                {
                    return;
                }

                _generateQrCodeCommand = value;
                OnPropertyChanged(Statics.GenerateQrCodeCommand);
            }
        }

        private RelayCommand _logCommand;
        public RelayCommand LogCommand
        {
            get => _logCommand;
            set
            {
                if (Equals(_logCommand, value))
                {
                    return;
                }

                _logCommand = value;
                OnPropertyChanged(Statics.LogCommand);
            }
        }

        private SnackbarMessageQueue _settingsMessageQueue;
        public SnackbarMessageQueue SettingsMessageQueue
        {
            get => _settingsMessageQueue;
            set
            {
                if (Equals(_settingsMessageQueue, value))
                {
                    return;
                }

                _settingsMessageQueue = value;
                OnPropertyChanged(Statics.SettingsMessageQueue);
            }
        }

        private BitmapImage _imageSource;

        public BitmapImage ImageSource
        {
            get => _imageSource;
            set
            {
                if (Equals(_imageSource, value))
                {
                    return;
                }

                _imageSource = value;
                OnPropertyChanged(Statics.ImageSource);
            }
        }

        /// <summary>
        /// Display form of Config.AuthKey with its middle masked by UpdateAuthSettings; the full
        /// key goes only into the QR text.
        /// </summary>
        private string _censoredAuthKey;

        public string CensoredAuthKey
        {
            get => _censoredAuthKey;
            set
            {
                if (string.Equals(_censoredAuthKey, value, StringComparison.Ordinal))
                {
                    return;
                }

                _censoredAuthKey = value;
                OnPropertyChanged(Statics.CensoredAuthKey);
            }
        }

        private string _authKeyDate;

        public string AuthKeyDate
        {
            get => _authKeyDate;
            set
            {
                if (string.Equals(_authKeyDate, value, StringComparison.Ordinal))
                {
                    return;
                }

                _authKeyDate = value;
                OnPropertyChanged(Statics.AuthKeyDate);
            }
        }

        private ObservableCollection<string> _logLevelItems;
        public ObservableCollection<string> LogLevelItems
        {
            get => _logLevelItems;
            set
            {
                if (Equals(LogLevelItems, value))
                {
                    return;
                }

                _logLevelItems = value;
                OnPropertyChanged(Statics.LogLevelItems);
            }
        }

        private string _selectedLogLevel;

        public string SelectedLogLevel
        {
            get => _selectedLogLevel;
            set
            {
                if (string.Equals(_selectedLogLevel, value, StringComparison.Ordinal))
                {
                    return;
                }

                _selectedLogLevel = value;
                OnPropertyChanged(Statics.SelectedLogLevel);
            }
        }

        /// <summary>
        /// The in-memory working copy of the settings. Edits go into it, and it reaches disk only
        /// through ConfigHandler.WriteConfig in SavePcSettingsAction or ResetAuthKeyAction.
        /// </summary>
        private Config.Config _config;

        public Config.Config Config
        {
            get => _config;
            set
            {
                if (Equals(_config, value))
                {
                    return;
                }

                _config = value;
                OnPropertyChanged(Statics.Config);
            }
        }

        private bool _advancedSettings;

        public bool AdvancedSettings
        {
            get => _advancedSettings;
            set
            {
                if (_advancedSettings == value)
                {
                    return;
                }

                _advancedSettings = value;
                OnPropertyChanged(Statics.AdvancedSettings);
            }
        }

        private ObservableCollection<string> _ips;

        public ObservableCollection<string> Ips
        {
            get => _ips;
            set
            {
                if (Equals(Ips, value))
                {
                    return;
                }

                _ips = value;
                OnPropertyChanged(Statics.Ips);
            }
        }

        private LicenseHelper _licenseHelper;

        public LicenseHelper LicenseHelper
        {
            get => _licenseHelper;
            set
            {
                if (Equals(_licenseHelper, value))
                {
                    return;
                }

                _licenseHelper = value;
                OnPropertyChanged(Statics.LicenseHelper);
            }
        }

        private string _lizenznehmer;

        public string Lizenznehmer
        {
            get => _lizenznehmer;
            set
            {
                if (string.Equals(_lizenznehmer, value, StringComparison.Ordinal))
                {
                    return;
                }

                _lizenznehmer = value;
                OnPropertyChanged(Statics.Lizenznehmer);
            }
        }

        private string _lizenzierungsText;

        public string LizenzierungsText
        {
            get => _lizenzierungsText;
            set
            {
                if (string.Equals(_lizenzierungsText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _lizenzierungsText = value;
                OnPropertyChanged(Statics.LizenzierungsText);
            }
        }

        private string _qrExplanationText;

        public string QrExplanationText
        {
            get => _qrExplanationText;
            set
            {
                if (string.Equals(_qrExplanationText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _qrExplanationText = value;
                OnPropertyChanged(Statics.QrExplanationText);
            }
        }

        private string _version;

        public string Version
        {
            get => _version;
            set
            {
                if (string.Equals(_version, value, StringComparison.Ordinal))
                {
                    return;
                }

                _version = value;
                OnPropertyChanged(Statics.Version);
            }
        }

        /// <summary>
        /// Group secret as it was before the last key reset or at load time. It is handed to
        /// App.InitializeSocket whenever the socket has to be rebuilt.
        /// </summary>
        private string _oldGroupSecret;

        public string OldGroupSecret
        {
            get => _oldGroupSecret;
            set
            {
                if (string.Equals(_oldGroupSecret, value, StringComparison.Ordinal))
                {
                    return;
                }

                _oldGroupSecret = value;
                OnPropertyChanged(Statics.OldGroupSecret);
            }
        }
        #endregion
        #region Constructor
        public SettingsViewModel()
        {
            // Initialize must run before anything below that reads Config, Profiles or
            // ProfileValidations. RegisterCommands only needs the action methods, so its position
            // just has to come before the view uses the commands.
            Initialize();
            RegisterCommands();
            try
            {
                // The licensee is read from HKCU\Software\ObviFen\MobileScan. A missing subkey at
                // any level leaves reg null, and the ?. chain then falls through to the demo
                // branch.
                var reg = Registry.CurrentUser.OpenSubKey(@"Software", true);
                // OpenSubKey returns null for a missing subkey, so each step uses ?. and a missing
                // level ends with key null.
                reg = reg?.OpenSubKey(@"ObviFen");
                reg = reg?.OpenSubKey(@"MobileScan");
                var key = reg?.GetValue("Lizenznehmer");

                if (key != null)
                {
                    // The stored licensee value is encrypted. If Decrypt throws, the catch below
                    // shows the demo text, the same as when no value is stored.
                    Lizenznehmer = SettingsEncryption.Decrypt(key.ToString());
                    LizenzierungsText = "Vielen Dank, dass Sie ObviFen MobileScan erworben und aktiviert haben. Bei Fragen wenden Sie sich bitte per E-Mail an software@vendor.example oder telefonisch an 012 345 67 89.";
                }
                else
                {
                    Lizenznehmer = "DEMO";
                    LizenzierungsText = "Sie verwenden die Demoversion von ObviFen MobileScan. Um die Vollversion des Programms zu erwerben, können Sie uns per E-Mail unter software@vendor.example oder telefonisch unter 012 345 67 89 erreichen.";
                }
            }
            catch (Exception ex)
            {
                Lizenznehmer = "DEMO";
                LizenzierungsText = "Sie verwenden die Demoversion von ObviFen MobileScan. Um die Vollversion des Programms zu erwerben, können Sie uns per E-Mail unter software@vendor.example oder telefonisch unter 012 345 67 89 erreichen.";
            }

            // These three steps depend on Config, which Initialize has already loaded.
            UpdateAuthSettings();
            GenerateQrCode();
            InitLogLevel();
        }
        #endregion
        #region Functionality
        private void Initialize()
        {
            Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // ReadConfig gives a fresh object from storage; later comparisons in
            // SavePcSettingsAction read it again and compare against this in-memory copy.
            Config = ConfigHandler.ReadConfig();
            OldGroupSecret = Config.GroupSecret;
            LicenseHelper = new LicenseHelper();
            AdvancedSettings = Config.AdvancedSettings;
            QrExplanationText = "Scannen Sie diesen Code mit der ObviFen MobileScan App, damit Sie Ihr Mobiltelefon mit diesem PC verbinden können." + Environment.NewLine + "Sollten Änderungen in den Einstellungen vorgenommen werden, muss der Code erneut mit dem Mobiltelefon eingelesen werden.";

            Profiles = new ObservableCollection<Profile>();
            ProfileValidations = new ObservableCollection<IProfileValidation>();

            SettingsMessageQueue = new SnackbarMessageQueue();

            // Replaces the empty collections assigned just above with the stored profiles and
            // validations. The order of Profiles is the display order, and it is written back in
            // that order.
            Profiles = new ObservableCollection<Profile>(ProfileHandler.ReadProfiles());
            ProfileValidations = new ObservableCollection<IProfileValidation>(ProfileValidationHandler.ReadProfileValidations());
            // GetIps returns a wrapper whose Value holds the address list offered for selection.
            Ips = new ObservableCollection<string>(ConfigHandler.GetIps().Value);
        }

        private void RegisterCommands()
        {
            AddCommand = new RelayCommand(AddAction);
            LicenseCommand = new RelayCommand(LicenseAction);
            EditSettingsCommand = new RelayCommand(EditSettingsAction);
            ResetAuthKeyCommand = new RelayCommand(ResetAuthKeyAction);
            EditCommand = new RelayCommandParams(EditAction);
            DeleteCommand = new RelayCommandParams(DeleteAction);
            MoveUpCommand = new RelayCommandParams(MoveUpAction);
            MoveDownCommand = new RelayCommandParams(MoveDownAction);
            ResetSettingsCommand = new RelayCommand(ResetSettingsAction);
            GenerateQrCodeCommand = new RelayCommand(GenerateQrCode);
            LogCommand = new RelayCommand(LogAction);
        }

        /// <summary>
        /// The three level names are fixed strings. SelectedLogLevel is taken straight from the
        /// stored config, so a stored value outside this list is still assigned.
        /// </summary>
        private void InitLogLevel()
        {
            LogLevelItems = new ObservableCollection<string>
            {
                "Simple",
                "NoInfos",
                "Full"
            };

            SelectedLogLevel = Config.LogLevel;
        }

        /// <summary>
        /// Keeps the first four and last four characters and replaces the rest with one '*' each.
        /// For a 12-character key "ABCDEFGHIJKL", Remove(4, 4) gives "ABCDIJKL", and four inserts
        /// at index 4 give "ABCD****IJKL". The key must be at least 8 characters long; a shorter
        /// one makes the Remove count negative, and StringBuilder throws.
        /// </summary>
        private void UpdateAuthSettings()
        {
            StringBuilder sb = new StringBuilder(Config.AuthKey);
            sb.Remove(4, Config.AuthKey.Length - 8);
            for (int i = 0; i < Config.AuthKey.Length - 8; i++)
                sb.Insert(4, '*');

            CensoredAuthKey = sb.ToString();
            AuthKeyDate = Config.AuthKeyDate.ToString();
        }

        private void GenerateQrCode()
        {
            var qrGenerator = new QRCodeGenerator();

            // ECC level Q lets the code survive roughly a quarter of its modules being damaged, at
            // the cost of a denser code.
            var qrCodeData = qrGenerator.CreateQrCode(GetQrCodeText(), QRCodeGenerator.ECCLevel.Q);

            var qrCode = new QRCode(qrCodeData);

            // 20 is the number of pixels per QR module in the System.Drawing bitmap.
            var bitMap = qrCode.GetGraphic(20);



            using (MemoryStream memory = new MemoryStream())
            {
                bitMap.Save(memory, ImageFormat.Png);
                // Save leaves the stream at its end. Rewinding lets BitmapImage read the PNG from
                // the start.
                memory.Position = 0;
                BitmapImage bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                // OnLoad makes EndInit decode the whole stream at once, so the image stays valid
                // after the using block disposes the MemoryStream.
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();
                ImageSource = bitmapimage;
            }
        }

        /// <summary>
        /// Builds the nine-line text the phone app scans: a fixed header, group secret, auth key,
        /// key date, web service URL, address, port, description and the web-service flag. It reads
        /// the config from disk, so unsaved edits in Config are not included.
        /// </summary>
        private string GetQrCodeText()
        {
            var conf = ConfigHandler.ReadConfig();

            string ip = conf.Ip;
            int port = conf.Port;

            // With a proxy enabled, the phone is given the proxy's address and port instead of
            // this PC's.
            if (conf.ProxyEnabled)
            {
                ip = conf.ProxyIp;
                port = conf.ProxyPort;
            }

            var qrCodeText = $"ObviFen.MobileScan.SettingsCode" + Environment.NewLine +
                             $"{conf.GroupSecret}" + Environment.NewLine +
                             $"{conf.AuthKey}" + Environment.NewLine +
                             $"{conf.AuthKeyDate.ToUniversalTime().ToString("yyyy\'-\'MM\'-\'dd\'T\'HH\':\'mm\':\'ss\'.\'fff\'Z\'")}" + Environment.NewLine +
                             $"{conf.WebServiceUrl}" + Environment.NewLine +
                             $"{ip}" + Environment.NewLine +
                             $"{port}" + Environment.NewLine +
                             $"{conf.Desc}" + Environment.NewLine +
                             $"{conf.UseWebService}";

            return qrCodeText;
        }

        /// <summary>
        /// Resets the config, validations and profiles in storage, then reloads all three.
        /// Resetting validations before reloading profiles means the view gets the stored
        /// validations and profiles from the same reset. ResetAuthKeyAction then gives the reset
        /// config a new group secret and auth key, writes it and refreshes the masked key and the
        /// QR code. The final SaveAction writes profiles and validations again and re-reads
        /// Profiles.
        /// </summary>
        private void ResetSettingsAction()
        {
            ConfigHandler.ResetConfig();
            ProfileValidationHandler.ResetProfileValidations();
            ProfileHandler.ResetProfiles();

            Config = ConfigHandler.ReadConfig();

            ProfileValidations = new ObservableCollection<IProfileValidation>(ProfileValidationHandler.ReadProfileValidations());
            Profiles = new ObservableCollection<Profile>(ProfileHandler.ReadProfiles());

            LogHelper.Log(new Alert("Einstellungen", "Einstellungen wurden zurückgesetzt."));

            ResetAuthKeyAction();

            SaveAction();
        }

        private void EditAction(object id)
        {
            // Looks the profile up by Id. The parameter must be a boxed Guid, or the unbox cast
            // throws InvalidCastException.
            var editProfile = Profiles.FirstOrDefault(k => k.Id == (Guid)id);

            var vm = new EditProfileDialogModel()
            {
                Id = editProfile.Id,
                Name = editProfile.Name,
                Description = editProfile.Description,
                Value = editProfile.Value,
                IsCustom = editProfile.IsCustom,
                IsEnabled = editProfile.IsEnabled,
                SelectedItem = ProfileValidations.FirstOrDefault(k => k.Id == editProfile.ValidationId) ?? ProfileValidations.FirstOrDefault(),
                Regex = editProfile.Regex,
                Delemiter = editProfile.Delemiter,
                Delay = editProfile.Delay,
                // A copy, so that a cancelled edit leaves the profile's own fields untouched.
                Definitions = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<FieldDefinition>>(Newtonsoft.Json.JsonConvert.SerializeObject(editProfile.Definitions))
            };

            var dialog = new EditProfileDialog { DataContext = vm };

            var result = dialog.ShowDialog();

            // ShowDialog returns null or false on cancel. Only an explicit true copies the dialog
            // values back onto the profile in the list and saves.
            if (result == true)
            {
                editProfile.Id = vm.Id;
                editProfile.Name = vm.Name;
                editProfile.Description = vm.Description;
                editProfile.Value = vm.Value;
                editProfile.IsCustom = vm.IsCustom;
                editProfile.IsEnabled = vm.IsEnabled;
                editProfile.ValidationId = vm.SelectedItem.Id;
                editProfile.Regex = vm.Regex;
                editProfile.Delemiter = vm.Delemiter;
                editProfile.Delay = vm.Delay;
                editProfile.Definitions = vm.Definitions;

                SaveAction();
            }
        }

        /// <summary>
        /// Today's log file is expected in the temp folder, named after the current local date
        /// without zero padding, so month 3 and day 7 appear as _3_7. If starting it throws, the
        /// Log folder under the application's base directory is opened instead. If that also fails,
        /// a message box says there is no log.
        /// </summary>
        private void LogAction()
        {
            try
            {
                var tempPath = Path.GetTempPath();
                var date = DateTime.Now;

                var logName = $"QRReaderLog_{date.Year}_{date.Month}_{date.Day}.txt";

                Process.Start(tempPath + "\\" + logName);
            }
            catch (Exception ex)
            {
                try
                {
                    Process.Start($"{AppDomain.CurrentDomain.BaseDirectory}Log\\");
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show("Kein Log vorhanden");
                }
            }
        }


        private async void DeleteAction(object id)
        {
            var view = new ConfirmDeleteDialog();

            bool result;

            try
            {
                // DialogHost.Show opens the confirmation inside the host named "RootDialog" and
                // completes when it closes. If the returned object is not a bool, for example
                // null, the cast throws and the catch treats it as "no".
                result = (bool)await DialogHost.Show(view, "RootDialog", ClosingEventHandler);
            }
            catch (Exception ex)
            {
                result = false;
            }

            if (result)
            {
                var vm = Profiles.FirstOrDefault(k => k.Id == (Guid)id);

                Profiles.Remove(vm);
                // When the deleted profile was the default and others remain, the first remaining
                // profile becomes the default, so a non-empty list keeps a default.
                if (vm.IsDefault && Profiles.Count > 0)
                {
                    Profiles.FirstOrDefault().IsDefault = true;
                }

                ProfileHandler.WriteProfiles(Profiles.ToList());
            }

            // Runs after the dialog whatever the answer, so the PC settings and profiles are
            // written on every delete attempt.
            SaveSettingsAction();
        }

        /// <summary>
        /// Public entry point that writes the PC settings first and then the profiles and
        /// validations.
        /// </summary>
        public void SaveSettingsAction()
        {
            SavePcSettingsAction();
            SaveAction();
        }

        /// <summary>
        /// Writes profiles and validations, then replaces Profiles with what ProfileHandler reads
        /// back, so the list shows exactly the stored state.
        /// </summary>
        private void SaveAction()
        {
            ProfileHandler.WriteProfiles(Profiles.ToList());
            ProfileValidationHandler.WriteProfileValidations(ProfileValidations.ToList());

            SettingsMessageQueue.Enqueue("Einstellungen wurden gespeichert!");
            Profiles = new ObservableCollection<Profile>(ProfileHandler.ReadProfiles());

            LogHelper.Log(new Alert("Einstellungen", "Profileinstellungen wurden gespeichert."));
        }

        private void SavePcSettingsAction()
        {
            var config = ConfigHandler.ReadConfig();
            // The stored config is read before it is overwritten, because after WriteConfig the
            // two would match and no change could be detected. A change in any of these six fields
            // means the phone connection has to be rebuilt.
            bool initSocket = config.Port != Config.Port || config.AuthKey != Config.AuthKey || config.GroupSecret != Config.GroupSecret || config.Ip != Config.Ip || config.ProxyIp != Config.ProxyIp || config.TryProfiles != Config.TryProfiles;
            // Both branches write the same config. A changed port only adds the hint to restart
            // the application.
            if (config.Port != Config.Port)
            {
                ConfigHandler.WriteConfig(Config);
                SettingsMessageQueue.Enqueue("Einstellungen wurden gespeichert, bitte starten Sie die Applikation neu!");
            }
            else
            {
                ConfigHandler.WriteConfig(Config);
                SettingsMessageQueue.Enqueue("Einstellungen wurden gespeichert!");
            }

            // Runs after WriteConfig, because GetQrCodeText reads from storage.
            GenerateQrCode();

            if(initSocket)
                ((App)Application.Current).InitializeSocket(OldGroupSecret);

            LogHelper.Log(new Alert("Einstellungen", "PC-Einstellungen wurden gespeichert."));
        }

        /// <summary>
        /// Stamps a new key date, keeps the current group secret in OldGroupSecret, and draws a new
        /// group secret and a new auth key from two separate GenerateAuthKey calls.
        /// </summary>
        private void ResetAuthKeyAction()
        {
            Config.AuthKeyDate = DateTime.Now;
            OldGroupSecret = Config.GroupSecret;
            Config.GroupSecret = ConfigHandler.GenerateAuthKey().Value;
            Config.AuthKey = ConfigHandler.GenerateAuthKey().Value;

            LogHelper.Log(new Alert("Einstellungen", "Authkey wurde neu generiert."));

            // Compares the stored port with the in-memory one. If they differ, the config is
            // written directly and SavePcSettingsAction is skipped, so this branch neither calls
            // InitializeSocket nor rewrites profiles. Otherwise SaveSettingsAction writes
            // everything and rebuilds the socket, since AuthKey and GroupSecret have changed.
            var port = ConfigHandler.ReadConfig().Port;
            if (port != Config.Port)
            {
                ConfigHandler.WriteConfig(Config);
                SettingsMessageQueue.Enqueue("Einstellungen wurden gespeichert, bitte starten Sie die Applikation neu!");
            }
            else
            {
                SaveSettingsAction();
                SettingsMessageQueue.Enqueue("Einstellungen wurden gespeichert!");
            }


            // Refreshes the masked key and the QR code after the write, so both show the new keys.
            UpdateAuthSettings();
            GenerateQrCode();
            LogHelper.Log(new Alert("Einstellungen", "PC-Einstellungen wurden gespeichert."));
        }

        private void MoveUpAction(object id)
        {
            var vm = Profiles.FirstOrDefault(k => k.Id == (Guid)id);

            int index = Profiles.IndexOf(vm);

            // The first profile stays where it is. Profiles are saved either way, because their
            // order is the stored order.
            if (index > 0)
            {
                Profiles.Move(index, index - 1);
            }

            SaveAction();
        }

        private void MoveDownAction(object id)
        {
            var vm = Profiles.FirstOrDefault(k => k.Id == (Guid)id);

            int index = Profiles.IndexOf(vm);

            // The last profile stays where it is.
            if (index < Profiles.Count - 1)
            {
                Profiles.Move(index, index + 1);
            }

            SaveAction();
        }

        private async void LicenseAction()
        {
            var vm = new LicenseDialogModel();
            var view = new LicenseDialog
            {
                DataContext = vm
            };

            //show the dialog
            var result = await DialogHost.Show(view, "RootDialog", ClosingEventHandler);

            var dlgContext = (LicenseDialogModel)view.DataContext;

            // On a confirmed dialog, the entered license text is checked by LicenseHelper. On
            // success, the licensee is re-read from the same registry chain as in the constructor
            // to update the shown name and text. On failure, the error text goes to the snackbar.
            if ((bool)result)
            {
                var lizenzstrings = LicenseHelper.GetLizenzStrings(dlgContext.Lizenz);
                if (lizenzstrings.Success)
                {
                    SettingsMessageQueue.Enqueue(lizenzstrings.PrintSuccess());
                    var reg = Registry.CurrentUser.OpenSubKey(@"Software", true);
                    reg = reg?.OpenSubKey(@"ObviFen");
                    reg = reg?.OpenSubKey(@"MobileScan");

                    try
                    {
                        var key = reg?.GetValue("Lizenznehmer");

                        if (key != null)
                        {
                            Lizenznehmer = SettingsEncryption.Decrypt(key.ToString());
                            LizenzierungsText = "Vielen Dank, dass Sie ObviFen MobileScan erworben und aktiviert haben. Bei Fragen wenden Sie sich bitte per E-Mail an software@vendor.example oder telefonisch an 012 345 67 89.";
                        }
                        else
                        {
                            Lizenznehmer = "DEMO";
                            LizenzierungsText = "Sie verwenden die Demoversion von ObviFen MobileScan. Um die Vollversion des Programms zu erwerben, können Sie uns per E-Mail unter software@vendor.example oder telefonisch unter 012 345 67 89 erreichen.";
                        }
                    }
                    catch (Exception ex)
                    {
                        Lizenznehmer = "DEMO";
                        LizenzierungsText = "Sie verwenden die Demoversion von ObviFen MobileScan. Um die Vollversion des Programms zu erwerben, können Sie uns per E-Mail unter software@vendor.example oder telefonisch unter 012 345 67 89 erreichen.";
                    }
                }
                else
                {
                    SettingsMessageQueue.Enqueue(lizenzstrings.PrintErrors());
                }
            }
        }

        private void EditSettingsAction()
        {
            // Edits run on a clone, so a cancelled dialog leaves Config untouched. UseWebService
            // is compared before Config is replaced, because afterwards both would be the same
            // object.
            var config = ConfigHandler.CloneConfig(Config);

            var vm = new EditSettingsViewModel(config, AdvancedSettings);

            var dialog = new EditSettingsView { DataContext = vm };

            bool? result = dialog.ShowDialog();

            if (result == true)
            {
                var restart = config.UseWebService != Config.UseWebService;

                Config = config;
                SaveSettingsAction();

                // Switching the web-service mode restarts the program. A hidden cmd.exe waits for
                // two pings to localhost, about one second, then starts the executable again. The
                // path is quoted in case it contains spaces. Environment.Exit ends this process in
                // the meantime.
                if (restart)
                {
                    System.Windows.Forms.MessageBox.Show("Programm wird neu gestartet");
                    Process.Start(new ProcessStartInfo()
                    {
                        Arguments = "/C ping 127.0.0.1 -n 2 && \"" + Assembly.GetExecutingAssembly().Location + "\"",
                        WindowStyle = ProcessWindowStyle.Hidden,
                        CreateNoWindow = true,
                        FileName = "cmd.exe"
                    });
                    Environment.Exit(0);
                }
            }
        }

        private async void AddAction()
        {
            var vm = new AddProfileDialogModel();

            var view = new AddProfileDialog
            {
                DataContext = vm
            };

            //show the dialog
            var result = await DialogHost.Show(view, "RootDialog", ClosingEventHandler);

            var dlgContext = (AddProfileDialogModel)view.DataContext;

            // Default field definitions are chosen by the runtime type of the selected validation.
            var defaultDefinition = FieldDefinition.GetDefaultFieldDefinitions(dlgContext.SelectedItem.GetType());

            if ((bool)result)
            {
                var profile = new Profile
                {
                    Id = Guid.NewGuid(),
                    Name = dlgContext.Name,
                    Description = dlgContext.Description,
                    Value = "{{Full}}",
                    IsEnabled = true,
                    IsCustom = true,
                    Definitions = new ObservableCollection<FieldDefinition>(defaultDefinition),
                    ValidationId = dlgContext.SelectedItem.Id
                };

                // The first profile added to an empty list becomes the default.
                if (Profiles.Count == 0)
                {
                    profile.IsDefault = true;
                }

                Profiles.Add(profile);
            }

       

            // Runs whether or not the dialog was confirmed.
            SaveAction();
        }

        /// <summary>
        /// Passed to every DialogHost.Show call. It only writes a console line and never cancels
        /// the closing.
        /// </summary>
        private void ClosingEventHandler(object sender, DialogClosingEventArgs eventArgs)
        {
            Console.WriteLine("You can intercept the closing event, and cancel here.");
        } 

        /// <summary>
        /// Flips the advanced-settings flag in both the view model and Config. AdvancedSettings is
        /// computed from Config before Config changes, so both end up equal. The change reaches
        /// disk only when Config is next written.
        /// </summary>
        public void ActivateSecretSettings()
        {
            AdvancedSettings = !Config.AdvancedSettings;
            Config.AdvancedSettings = !Config.AdvancedSettings;
        }
        #endregion
    }
}
