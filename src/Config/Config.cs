/*
 * Holds the application's settings as one object that Newtonsoft.Json reads from and writes to
 * JSON. A new instance gets live values from the constructor: the first local IP, the PC name,
 * freshly generated keys and the current time. Properties missing from the JSON being loaded are
 * instead filled from their DefaultValue attributes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using MobileScan.Helpers;
using Newtonsoft.Json;

namespace MobileScan.Config
{
    public class Config
    {
        /// <summary>
        /// DefaultValueHandling.Populate makes Json.NET set a property to its DefaultValue
        /// attribute value when the JSON has no entry for it. Serialization still writes every
        /// property.
        /// </summary>
        [DefaultValue("https://scan-gateway.example")]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public string WebServiceUrl { get; set; }
        [DefaultValue("0.0.0.0")]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public string Ip { get; set; }
        [DefaultValue(50001)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int Port { get; set; }
        [DefaultValue(null)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public string Desc { get; set; }
        [DefaultValue(null)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public string GroupSecret { get; set; }
        /// <summary>
        /// The string default is converted to a DateTime, so a file without AuthKeyDate loads as
        /// DateTime.MinValue, not the constructor's DateTime.Now.
        /// </summary>
        [DefaultValue("0001-01-01T00:00:00")]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public DateTime AuthKeyDate { get; set; }
        [DefaultValue(null)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public string AuthKey { get; set; }
        [DefaultValue("Simple")]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public string LogLevel { get; set; }
        [DefaultValue(10000)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int MaxBytes { get; set; }
        [DefaultValue(false)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool TryProfiles { get; set; }
        [DefaultValue(false)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool AdvancedSettings { get; set; }
        [DefaultValue(false)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool Autostart { get; set; }
        [DefaultValue(true)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool FirstStartup { get; set; }
        [DefaultValue("0001-01-01T00:00:00")]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public DateTime FirstStartupDate { get; set; }
        [DefaultValue(false)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool ProxyEnabled { get; set; }
        [DefaultValue("")]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public string ProxyIp { get; set; }
        [DefaultValue(50001)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int ProxyPort { get; set; }
        [DefaultValue(true)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool UseWebService { get; set; }
        [DefaultValue(true)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool UseClipboard { get; set; }

        public Config()
        {
            WebServiceUrl = "https://scan-gateway.example";
            // FirstOrDefault leaves Ip null when GetIps returns an empty list.
            Ip = ConfigHandler.GetIps().Value.FirstOrDefault();
            Desc = ConfigHandler.GetPcName().Value;
            Port = 50001;
            // GroupSecret and AuthKey are each set from their own GenerateAuthKey call.
            GroupSecret = ConfigHandler.GenerateAuthKey().Value;
            AuthKeyDate = DateTime.Now;
            AuthKey = ConfigHandler.GenerateAuthKey().Value;
            LogLevel = "Simple";
            MaxBytes = 10000;
            AdvancedSettings = false;
            TryProfiles = false;
            Autostart = false;
            FirstStartup = true;
            // This matches the attribute default, so a new object and a file without this entry
            // both load with DateTime.MinValue.
            FirstStartupDate = DateTime.MinValue;
            ProxyEnabled = false;
            ProxyIp = "";
            ProxyPort = 50001;
            UseWebService = true;
            UseClipboard = true;
        }
    }
}
