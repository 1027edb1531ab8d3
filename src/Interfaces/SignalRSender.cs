/*
 * Receives encrypted scan messages over a SignalR hub connection and turns each one into input on
 * this machine. Connect builds the connection, attaches the ReceiveMessage handler, starts the
 * connection and joins the hub group named by Config.GroupSecret. The handler verifies and
 * decrypts each message, picks a profile, validates the text, passes it to SenderLogic and records
 * it in the item log. Automatic reconnects are only reported. A failed start or a closed
 * connection starts TryReconnectToService, a background loop that retries with growing pauses.
 * IsReconnecting and EventsRegistered keep that loop single and the events attached once per
 * connection.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using MobileScan.Config;
using MobileScan.Helpers;
using MobileScan.Models.ItemLog;
using ObviFen.MobileScan.CommonComponents.Helpers;
using Alert = ObviFen.MobileScan.CommonComponents.Helpers.Alert;
using Result = ObviFen.MobileScan.CommonComponents.Helpers.Result;
using System.Net.Http;
using System.Threading;
using System.Windows;
using MaterialDesignThemes.Wpf;

namespace MobileScan.Interfaces
{
    /// <summary>
    /// Each handler and the retry loop read _connection, so they act on whichever connection
    /// Connect built last.
    /// </summary>
    public class SignalRSender : ASender
    {
        private HubConnection _connection;

        /// <summary>
        /// groupSecret is the group the caller treats as already joined; AddConnectionHandlers
        /// compares it with Config.GroupSecret to decide whether to leave it.
        /// </summary>
        public SignalRSender(Config.Config config, System.Windows.Forms.NotifyIcon icon, bool isLicensedOrDemo, string groupSecret) : base(config, icon, isLicensedOrDemo)
        {
            GroupSecret = groupSecret;
        }
        /// <summary>
        /// Checked once per incoming message, so a change takes effect with the next message; while
        /// false, a message only brings up the expired-demo notice.
        /// </summary>
        public override bool IsLicensedOrDemo { get;
            set;
        }
        public string GroupSecret { get; set; }
        /// <summary>
        /// Set while the retry loop runs, so a second failure or close doesn't start another loop;
        /// cleared when a pass succeeds or the loop gives up.
        /// </summary>
        public bool IsReconnecting { get; set; }
        /// <summary>
        /// Tracks whether Reconnected, Reconnecting and Closed are attached to the current
        /// connection, so it must be reset whenever the connection is replaced.
        /// </summary>
        public bool EventsRegistered { get; set; }

        /// <summary>
        /// A new HubConnection is built on every call, and the handlers registered on it are tied
        /// to that instance. The one of an earlier call is released first, so that a scan isn't
        /// received twice.
        /// </summary>
        public override async void Connect()
        {
            var url = $"{Config.WebServiceUrl}/notifyhub";

            if (_connection != null)
            {
                _connection.Closed -= ConnectionOnClosed;
                // Reset so AddConnectionHandlers attaches the three handlers to the new connection
                // rather than treating them as already present.
                EventsRegistered = false;
                await _connection.DisposeAsync();
            }

            try
            {
                // With WithAutomaticReconnect the client retries by itself and raises Reconnecting
                // and Reconnected; ConnectionOnClosed hands over to TryReconnectToService only
                // when the connection closes.
                _connection = new HubConnectionBuilder()
                    .WithUrl(url).WithAutomaticReconnect()
                    .Build();
            }
            catch (Exception ex)
            {
                // A failure here starts no retry loop, so only a new Connect call tries again.
                NotifyIconHelper.ShowMessage(Icon, "Service Offline", "Es konnte keine Verbindung zum WebService hergestellt werden");
                LogHelper.Log(ex.ToString());
                return;
            }


            // Registered before StartAsync, so the handler is in place when the first message
            // arrives.
            _connection.On<string>("ReceiveMessage", (message) =>
            {
                if (IsLicensedOrDemo)
                {
                    var validations = ProfileValidationHandler.ReadProfileValidations(); //try to read the validations at every new request to produce configs changes trmporarely 
                  //validate input

                    IProfileValidation validation = null;
                    LogHelper.Log(new Alert("Anfrage", "Eingaben werden validiert."));
                    var validationResult = new Result();
                    Models.Profile profile = null;


                    // The message is Base64 text of the encrypted and hashed bytes. If
                    // verification with Config.AuthKey fails, the errors are shown and the handler
                    // returns before any validation or item-log entry.
                    var messageBytes = Convert.FromBase64String(message);
                    var dataResult = CryptoHelper.VerifyHashAndDecrypt(messageBytes, Config.AuthKey);
                    if (!dataResult.Success)
                    {
                        NotifyIconHelper.ShowMessage(Icon, "Fehler", dataResult.PrintErrors());
                        return;
                    }
                    var inputString = Encoding.UTF8.GetString(dataResult.Value);
                    // Enabled profiles are tried in the order ReadProfiles returns them, and the
                    // first whose validation and Regex accept the text wins. Example: A fails and
                    // B passes, so B is used and A's alerts are dropped. When none passes,
                    // validationResult holds the last profile's failure plus the no-profile alert.
                    if (Config.TryProfiles)
                    {
                    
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
                            // This flag is set only in memory. With an empty profile list the
                            // validation stays null and is reported as an error.
                            if (profile != null)
                                profile.IsDefault = true;
                        }

                        // The null-conditional access keeps an empty profile list from throwing
                        // here; ValidateInput then gets a null validation and a null Regex.
                        validation = validations.FirstOrDefault(v => v.Id == profile?.ValidationId);
                        validationResult = ValidationHelper.ValidateInput(inputString, validation, profile?.Regex);
                    }


                    LogHelper.Log(validationResult.Alerts);
                    LogHelper.Log(new Alert("Anfrage", $"Eingaben wurden validiert, Erfolgreich: {validationResult.Success}"));

                    //Send input
                    if (validationResult.Success)
                    {

                        // profile.Value, the text and Config.UseClipboard go to SendKeyBuilder,
                        // and the built result is handed to the inherited SenderLogic.
                        var sendKey = profile.Value;
                        LogHelper.Log(new Alert("Anfrage", "Tastatureingabe wird vorbereitet."));

                        //build send key if necessary
                        var sendKeyResult = SendKeyBuilder.Build(sendKey, validation, inputString, profile, Config.UseClipboard);
                        LogHelper.Log(sendKeyResult.Alerts);

                        SenderLogic(sendKeyResult, profile);
                        // Merging means the item-log entry written next carries the send alerts as
                        // well as the validation alerts.
                        validationResult.Merge(sendKeyResult);

                    }
                    else
                    {
                        //print the validation errors and continue
                        LogHelper.Log(validationResult.Alerts);
                        // A failed validation is still recorded in the item log with HasErrors
                        // set, so every message that decrypted leaves an entry.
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

                }
                else
                {
                    // Messages received while unlicensed are neither decrypted nor recorded in the
                    // item log.
                    NotifyIconHelper.ShowMessage(Icon, "Demo", "Ihre Demolaufzeit ist abgelaufen, bitte lizenzieren Sie das Programm");
                }

            });

            // Only an HttpRequestException counts as a failed start; the retry loop then restarts
            // this same connection with GroupSecret.
            var connected = false;
            // Start the connection.
            try
            {
                await _connection.StartAsync();
                connected = true;
            }
            catch (HttpRequestException e)
            {
                NotifyIconHelper.SetDisconnectedIcon(Icon);
                TryReconnectToService(GroupSecret);
                NotifyIconHelper.ShowMessage(Icon, "Verbindung getrennt", "Die Verbindung zum Webservice konnte nicht hergestellt werden. Verbinde erneut...");
                LogHelper.Log(new Alert("Verbindung getrennt", $"Die Verbindung zum Webservice konnte nicht hergestellt werden. Verbinde erneut...", LevelEnum.Error));

                Console.WriteLine(e);
            }

            if (connected)
            {
              // A new connection is in no group yet, so it joins Config.GroupSecret even when the
              // GroupSecret passed in is the same.
              await AddConnectionHandlers(GroupSecret);
              await JoinSignalRGroup();
            }
       
        }

        /// <summary>
        /// Only reports the state, since the built-in automatic reconnect does the retrying.
        /// </summary>
        private Task ConnectionOnReconnecting(Exception arg)
        {
            NotifyIconHelper.SetDisconnectedIcon(Icon);
            NotifyIconHelper.ShowMessage(Icon, "Verbindung getrennt", $"Die Verbindung zum Webservice wurde getrennt! Versuche erneut zu verbinden.");
            LogHelper.Log(new Alert("Verbindung getrennt", $"Die Verbindung zum Webservice wurde getrennt! Versuche erneut zu verbinden. ({arg.Message})", LevelEnum.Error));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Passes an empty group secret, so after a successful restart AddConnectionHandlers makes
        /// no LeaveGroup call and joins Config.GroupSecret.
        /// </summary>
        private Task ConnectionOnClosed(Exception arg)
        {
            NotifyIconHelper.SetDisconnectedIcon(Icon);
            NotifyIconHelper.ShowMessage(Icon, "Verbindung geschlossen", "Die Verbindung zum Service wurde geschlossen.");
            LogHelper.Log(new Alert("Verbindung geschlossen", $"Die Verbindung zum Service wurde geschlossen.", LevelEnum.Error));
            TryReconnectToService("");
            return Task.CompletedTask;
        }

        private Task ConnectionOnReconnected(string arg)
        {
            // The same connection object is kept, so its event handlers are still attached and
            // need no new registration.
            NotifyIconHelper.SetConnectedIcon(Icon);
            NotifyIconHelper.ShowMessage(Icon, "Verbindung", "Die Verbindung zum Service wurde wiederhergestellt.");
            // A reconnected connection has a new id and is in no group, so it joins again.
            return JoinSignalRGroup();
        }

        /// <summary>
        /// Each pass restarts the current _connection, attaches the handlers and joins the group,
        /// and the first pass that succeeds ends the loop. Exceptions from a pass are only written
        /// to the console before the next pause.
        /// </summary>
        private void TryReconnectToService(string groupSecret)
        {
            if (!IsReconnecting)
            {
                IsReconnecting = true;
                Task.Run(async () =>
                {
                    var counter = 0;
                    var successful = false;
                    do
                    {
                        try
                        {
                            if (!successful)
                            {
                                await _connection.StartAsync();
                                await AddConnectionHandlers(groupSecret);
                                await JoinSignalRGroup();
                                successful = true;
                                IsReconnecting = false;
                                NotifyIconHelper.SetConnectedIcon(Icon);
                                NotifyIconHelper.ShowMessage(Icon, "Verbindung", "Die Verbindung zum Service wurde wiederhergestellt.");
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }

                        // Pauses by pass counter: 0 to 4 wait 5 s, 5 to 9 wait 60 s, 10 to 19 wait
                        // 300 s, about 25 s, 5 min and 50 min in all. The pass at counter 20 is
                        // the last; IsReconnecting is then cleared and the message box is shown.
                        if (counter < 5)
                        {
                            Thread.Sleep(5000); //alle 5 sekunden etwa 25 sekunden lang
                        } else if (counter < 10)
                        {
                            Thread.Sleep(60000); //alle 60 sekunden etwa 5 minuten lang
                        } else if (counter < 20)
                        {
                            Thread.Sleep(300000); //alle 300 sekunden etwa 50 minuten lang
                        }
                        else
                        {
                            IsReconnecting = false;
                            System.Windows.Forms.MessageBox.Show("Die Verbindung zum MobileScan Service konnte nicht hergestellt werden. Überprüfen Sie ihre Internetverbindung und starten Sie MobileScan erneut. Kontaktieren Sie die ObviFen AG, sollte das Problem weiterhin bestehen.", "Verbindungsproblem", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }


                        counter++;
                    } while (IsReconnecting && !successful);
                });
            }
        }

        /// <summary>
        /// When groupSecret differs from Config.GroupSecret, a nonblank groupSecret is left with
        /// LeaveGroup and the current group is joined. Example: from ConnectionOnClosed groupSecret
        /// is empty, so when Config.GroupSecret is set only JoinGroup runs.
        /// </summary>
        private async Task AddConnectionHandlers(string groupSecret)
        {
            if (!EventsRegistered)
            {
                _connection.Reconnected += ConnectionOnReconnected;
                _connection.Reconnecting += ConnectionOnReconnecting;
                _connection.Closed += ConnectionOnClosed;
                EventsRegistered = true;
            }
            //When the SignalR group is old (that can happen after an reconnection) we have to reconnect to the group
            if (groupSecret != Config.GroupSecret)
            {
                if(!string.IsNullOrWhiteSpace(groupSecret))
                await _connection.InvokeAsync("LeaveGroup", groupSecret);
              await JoinSignalRGroup();
          
            }
        }

        /// <summary>
        /// Invokes the hub method JoinGroup with Config.GroupSecret, which needs a started
        /// connection, so it runs only after StartAsync.
        /// </summary>
        private async Task JoinSignalRGroup()
        {
           await _connection.InvokeAsync("JoinGroup", Config.GroupSecret);
        }
    }
}
