/*
 * Loads, fills, saves, resets and copies the app configuration, which is kept as one JSON string
 * in the application settings under "JsonSettings". ReadConfig deserializes it and fills missing
 * identity values (IP, auth key, description, group secret). It writes back only when something
 * was filled, and WriteConfig is the single place that serializes and saves. GenerateAuthKey,
 * GetIps and GetPcName supply the filled values and return Result objects that carry alerts.
 */
using MobileScan.Config;
using Newtonsoft.Json;
using ObviFen.MobileScan.CommonComponents.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MobileScan.Helpers
{
    public static class ConfigHandler
    {
        public static Config.Config ReadConfig()
        {
            // If the setting is empty or blank, config stays null and the method returns a new
            // default Config without filling or saving it.
            Config.Config config = null;
            var jsonConfig = (string)Properties.Settings.Default["JsonSettings"];
            if (!string.IsNullOrWhiteSpace(jsonConfig))
            {
                try
                {
                    config = JsonConvert.DeserializeObject<Config.Config>(jsonConfig);
                }
                catch (Exception)
                {
                    // On a parse failure the user chooses: OK replaces the stored config with a
                    // default one, and Cancel asks the application to shut down.
                    var res = System.Windows.Forms.MessageBox.Show("Es ist ein Fehler beim Laden der Config Aufgetreten" + Environment.NewLine + "Möchten Sie die Config zurücksetzen?", "Fehler", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Error);
                    if (res == System.Windows.Forms.DialogResult.OK)
                    {
                        config = new Config.Config();
                        WriteConfig(config);
                    }
                    else
                    {
                        // Shutdown does not end this method: config is still null here, so a fresh
                        // default Config is returned below.
                        System.Windows.Application.Current.Shutdown();
                    }
                }
            }
            if (config != null)
            {
                bool hasNewSettings = false;
                if (config.Ip == "0.0.0.0")
                {
                    config.Ip = GetIps().Value.FirstOrDefault();
                    hasNewSettings = true;
                }
                // A missing key or an unset date (DateTime.MinValue) both force a new 16-character
                // key dated now.
                if (config.AuthKey == null || config.AuthKeyDate == DateTime.MinValue)
                {
                    config.AuthKey = GenerateAuthKey().Value;
                    config.AuthKeyDate = DateTime.Now;
                    hasNewSettings = true;
                }

                if (config.Desc == null)
                {
                    config.Desc = GetPcName().Value;
                    hasNewSettings = true;
                }

                if (config.GroupSecret == null)
                {
                    config.GroupSecret = GenerateAuthKey().Value;
                    hasNewSettings = true;
                }

                // Saving only on change avoids rewriting the settings on every read.
                if (hasNewSettings)
                {
                    WriteConfig(config);
                }
            }
            else
            {
                config = new Config.Config();
            }

            return config;
        }

        public static void WriteConfig(Config.Config config)
        {
            Properties.Settings.Default["JsonSettings"] = JsonConvert.SerializeObject(config);
            Properties.Settings.Default.Save();
        }

        public static void ResetConfig()
        {
            // The first start and its date stay, so that a reset doesn't restart or end the demo period.
            var stored = JsonConvert.DeserializeObject<Config.Config>((string)Properties.Settings.Default["JsonSettings"] ?? "") ?? new Config.Config();
            // The stored value is parsed without a catch, so invalid JSON makes ResetConfig throw
            // instead of resetting.
            WriteConfig(new Config.Config { FirstStartup = stored.FirstStartup, FirstStartupDate = stored.FirstStartupDate });
        }

        /// <summary>
        /// Requests 16 characters, the length ValidateConfig checks, and merges the generator's
        /// alerts into the result.
        /// </summary>
        public static Result<string> GenerateAuthKey()
        {
            var result = new Result<string>();
            //Generate AuthKey

            var r = StringGenerator.GenerateString(16);
            result.Merge(r);
            result.Value = r.Value;

            return result;
        }

        public static Result<List<string>> GetIps()
        {
            var result = new Result<List<string>>();
            result.Value = new List<string>();

            // Only IPv4 addresses from the host's own DNS entry are kept, in the order DNS returns
            // them; if there are none, the list is empty.
            foreach (var item in System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName())
                .AddressList
                .ToList()
                .Where(k => k.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                )
            {
                result.Value.Add(item.ToString());
            }

            return result;
        }

        public static Result<string> GetPcName()
        {
            var result = new Result<string>
            {
                Value = System.Net.Dns.GetHostName()
            };
            return result;
        }

        public static Result ValidateConfig(Config.Config config)
        {
            var result = new Result();

            // Only the key length is checked, and a wrong length adds a warning, not an error.
            if (config.AuthKey.Length != 16)
            {
                result.AddAlert(new Alert("Config Fehler", "Authkey nicht korrekt", LevelEnum.Warning));
            }

            return result;
        }

        /// <summary>
        /// Copies each listed property one by one; a property added to Config must also be added
        /// here, or the clone keeps its default.
        /// </summary>
        public static Config.Config CloneConfig(Config.Config config)
        {
            return new Config.Config()
            {
                WebServiceUrl = config.WebServiceUrl,
                Ip = config.Ip,
                Desc = config.Desc,
                Port = config.Port,
                GroupSecret = config.GroupSecret,
                AuthKeyDate = config.AuthKeyDate,
                AuthKey = config.AuthKey,
                LogLevel = config.LogLevel,
                MaxBytes = config.MaxBytes,
                AdvancedSettings = config.AdvancedSettings,
                TryProfiles = config.TryProfiles,
                Autostart = config.Autostart,
                FirstStartup = config.FirstStartup,
                FirstStartupDate = config.FirstStartupDate,
                ProxyEnabled = config.ProxyEnabled,
                ProxyIp = config.ProxyIp,
                ProxyPort = config.ProxyPort,
                UseWebService = config.UseWebService,
                UseClipboard = config.UseClipboard
            };
        }
    }
}
