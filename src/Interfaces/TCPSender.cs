using MobileScan.Config;
using MobileScan.Helpers;
using MobileScan.Interfaces;
using MobileScan.Models.ItemLog;
using ObviFen.MobileScan.CommonComponents.Helpers;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using Alert = ObviFen.MobileScan.CommonComponents.Helpers.Alert;
using Result = ObviFen.MobileScan.CommonComponents.Helpers.Result;

namespace MobileScan.Interfaces
{
    /// <summary>
    /// Listens on the configured local endpoint and handles one scan request per accepted socket,
    /// one connection at a time, until an unexpected exception ends the loop.
    /// </summary>
    public class TCPSender : ASender
    {
        public override bool IsLicensedOrDemo
        {
            get; set;
        }

        public TCPSender(Config.Config config, NotifyIcon icon, bool isLicensedOrDemo) : base(config, icon, isLicensedOrDemo)
        {
        }
        public TcpListener MyListener { get; set; }

        /// <summary>
        /// Calling this again with an unchanged endpoint does nothing, while a changed Ip or Port
        /// stops the old listener and starts a fresh accept loop.
        /// </summary>
        public override async void Connect()
        {
            // When no address is configured the first address from ConfigHandler.GetIps is stored
            // into Config, so later comparisons and restarts use it too.
            if (string.IsNullOrWhiteSpace(Config.Ip))
                Config.Ip = ConfigHandler.GetIps().Value.First(); //set the first available Address

            var isListening = false;
            if (MyListener != null)
            {
                if (MyListener.LocalEndpoint.ToString() != $"{Config.Ip}:{Config.Port}")
                {
                    //the listener is already running but not with the current config
                    MyListener.Stop();
                }
                else
                {
                    isListening = true; //the listener is already running with the current config
                }
            }
            if (!isListening)
            {
                // This loop keeps its own listener, so that it ends only that one when a later
                // Connect has replaced it.
                var listener = MyListener = new TcpListener(IPAddress.Parse(Config.Ip), Config.Port);
                try
                {
                    // A failure to bind, such as a port already in use, is reported and the method
                    // returns without entering the accept loop.
                    listener.Start();
                }
                catch (Exception ex)
                {
                    NotifyIconHelper.ShowAndLogError(Icon, ex);
                    MyListener = null;
                    return;
                }

                Socket soc = null;
                while (true)
                {
                    try
                    {
                        // Each accepted socket is processed fully before the next accept, so a
                        // slow client delays every other client.
                        soc = await listener.AcceptSocketAsync();
                   

                        if (IsLicensedOrDemo)
                        {
                            // Config is reloaded per request so that edits to MaxBytes, AuthKey or
                            // profiles apply without restarting the listener.
                            Config = ConfigHandler.ReadConfig(); //try to read the config at every new request to produce configs changes trmporarely 
                            // With MaxBytes 1024 the buffer holds 1025 bytes, so reading all 1025
                            // proves the payload was too large instead of silently truncating it.
                            var buffer = new byte[Config.MaxBytes + 1]; //read the max bytes (+1 so you can test the validity of the content)

                            // Reads until the message verifies, the client stops sending or the buffer
                            // is full, so a message split across several TCP segments is read whole;
                            // a client that sends nothing for 5 seconds no longer blocks the loop.
                            var bytesAvailable = 0;
                            int read;
                            do
                            {
                                read = soc.Poll(5000000, SelectMode.SelectRead) ? soc.Receive(buffer, bytesAvailable, buffer.Length - bytesAvailable, SocketFlags.None) : 0;
                                bytesAvailable += read;
                            } while (read > 0 && bytesAvailable < buffer.Length && !CryptoHelper.VerifyHashAndDecrypt(buffer.Take(bytesAvailable).ToArray(), Config.AuthKey).Success);

                            LogHelper.Log(new Alert("Anfrage", $"Anfrage erhalten ({bytesAvailable} Bytes)"));

                            if (bytesAvailable > Config.MaxBytes)
                            {
                                LogHelper.Log(new Alert("Read Error", $"Readbuffer ist zu klein ({Config.MaxBytes})", LevelEnum.Error));
                                // The finally block closes the socket, so an oversized request
                                // ends without an acknowledgement.
                                continue;
                            }

                            var bytes = new byte[bytesAvailable];
                            // Trims the buffer to the received length so the hash check and
                            // decryption see only real bytes.
                            Array.Copy(buffer, bytes, bytesAvailable);

                            LogHelper.Log(new Alert("Anfrage", $"Anfrage wird überprüft"));
                            var dataResult = CryptoHelper.VerifyHashAndDecrypt(bytes, Config.AuthKey);
                            LogHelper.Log(new Alert("Anfrage", $"Anfrage wurde überprüft, Erfolgreich: {dataResult.Success}"));
                            LogHelper.Log(dataResult.Alerts);

                            // Failed verification or decryption skips the request without an
                            // acknowledgement, and the finally block still closes the socket.
                            if (!dataResult.Success) continue;

                            var data = dataResult.Value;
                            var inputString = Encoding.UTF8.GetString(data, 0, data.Length);

                            Config = ConfigHandler.ReadConfig(); //try to read the config at every new request to produce configs changes trmporarely 

                            var validations = ProfileValidationHandler.ReadProfileValidations(); //try to read the valdidations at every new request to produce configs changes trmporarely 
                            //validate input

                            IProfileValidation validation = null;
                            LogHelper.Log(new Alert("Anfrage", "Eingaben werden validiert."));
                            var validationResult = new Result();
                            Models.Profile profile = null;
                            if (Config.TryProfiles)
                            {

                                // The first enabled profile whose validation and regex accept the
                                // input wins, so list order decides when several match.
                                foreach (Models.Profile tryProfile in ProfileHandler.ReadProfiles().Where(c => c.IsEnabled).ToList())
                                {
                                    validation = validations.FirstOrDefault(v => v.Id == tryProfile.ValidationId);
                                    validationResult = ValidationHelper.ValidateInput(inputString, validation, tryProfile.Regex);
                                    if (validationResult.Success)
                                    {
                                        profile = tryProfile;
                                        break;
                                    }

                                }
                                // If profiles were tried and none matched, this alert is added to
                                // the last validation result, which still holds that profile's
                                // errors.
                                if (profile == null)
                                {
                                    validationResult.AddAlert(new Alert("Fehler", $"Es ist kein Profil aktiviert.", LevelEnum.Error));
                                }
                            }
                            else
                            {
                                profile = ProfileHandler.ReadProfiles().FirstOrDefault(p => p.IsDefault);
                                if (profile == null)
                                {
                                    //try to get alternative configuration and mark it as the new default config
                                    profile = ProfileHandler.ReadProfiles().FirstOrDefault();
                                    // This flag is set only on the object in memory. When no profiles
                                    // exist at all, the validation stays null and is reported as an error.
                                    if (profile != null)
                                        profile.IsDefault = true;
                                }
                                validation = validations.FirstOrDefault(v => v.Id == profile?.ValidationId);
                                validationResult = ValidationHelper.ValidateInput(inputString, validation, profile?.Regex);
                            }


                            LogHelper.Log(validationResult.Alerts);
                            LogHelper.Log(new Alert("Anfrage", $"Eingaben wurden validiert, Erfolgreich: {validationResult.Success}"));

                            //Send input
                            if (validationResult.Success)
                            {

                                var sendKey = profile.Value;
                                LogHelper.Log(new Alert("Anfrage", "Tastatureingabe wird vorbereitet."));

                                //build send key if necessary
                                var sendKeyResult = SendKeyBuilder.Build(sendKey, validation, inputString, profile, Config.UseClipboard);
                                LogHelper.Log(sendKeyResult.Alerts);

                                // Typing into the active application happens before the item log
                                // entry and the reply to the client are written.
                                SenderLogic(sendKeyResult, profile);
                                validationResult.Merge(sendKeyResult);

                            }
                            else
                            {
                                //print the validation errors and continue
                                LogHelper.Log(validationResult.Alerts);
                                NotifyIconHelper.ShowMessage(Icon, "Fehler", validationResult.PrintErrors());
                            }

                            //Log item to item log
                            ItemLogHandler.AddItemLog(new ItemLog
                            {
                                Id = Guid.NewGuid(),
                                Received = DateTime.Now,
                                Name = "Test",
                                PlainText = Encoding.UTF8.GetString(dataResult.Value) ?? "Konnte nicht entschlüsseln",
                                Validation = validation,
                                Alerts = validationResult.Alerts,
                                HasErrors = !validationResult.Success,
                            });


                            ASCIIEncoding asen = new ASCIIEncoding();
                            // The reply doesn't echo the decrypted input, which must not cross the
                            // network unencrypted.
                            soc.Send(asen.GetBytes("The string was recieved by the server."));

                            Console.WriteLine("\nSent Acknowledgement");

                            soc.Close();
                            Console.WriteLine();
                            Console.WriteLine();
                        }
                        else
                        {
                            NotifyIconHelper.ShowMessage(Icon, "Demo", "Ihre Demolaufzeit ist abgelaufen, bitte lizenzieren Sie das Programm");
                        }

                    }
                    catch (Exception ex)
                    {
                        NotifyIconHelper.ShowAndLogError(Icon, ex);
                        // Any unexpected exception stops accepting and stops the listener, so a
                        // later Connect call, which then starts a new listener, is needed to listen again.
                        break;
                    }
                    finally
                    {
                        // Also runs after continue and after a successful Close, so every path
                        // closes the socket, some of them twice.
                        if (soc != null)
                            soc.Close();
                    }
                }
                listener.Stop();
                if (MyListener == listener)
                    MyListener = null;
            }
        }
    }
}
