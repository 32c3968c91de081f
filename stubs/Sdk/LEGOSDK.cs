// Stand-in for the maker's SDK (LEGO.LEGOSDK): initialisation, its log level and the application
// configuration. Initialize loads the configuration JSON, {"Endpoints": {name: url, ...},
// "CustomValues": {name: value, ...}}, at once and synchronously from the URL in the environment
// variable SDK_CONFIG_URL when it is set (the local visitor server's GET /config), else from the
// configured ApplicationConfigurationURL; http(s), file:// and plain paths work. If it can't be
// loaded the error is logged and both maps stay empty. Not done here: locales (they are only
// kept), login, sign-in accounts, caching the configuration, and the SDK's other modules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace LEGO.CoreSDK
{
    public enum LogLevel
    {
        Verbose,
        Debug,
        Info,
        Warning,
        Error,
        None
    }
}

namespace LEGO
{
    /// <summary>What the game sets in LEGOSDK.Initialize.</summary>
    public sealed class SDKConfiguration
    {
        public string ApplicationConfigurationURL { get; set; }
        public string[] SupportedLocales { get; set; }
        public string FallbackLocale { get; set; }
    }

    /// <summary>The application configuration: endpoint URLs and custom values by name.</summary>
    public sealed class ApplicationConfiguration
    {
        public IDictionary<string, string> Endpoints { get; internal set; } = new Dictionary<string, string>();
        public IDictionary<string, string> CustomValues { get; internal set; } = new Dictionary<string, string>();
    }

    public sealed class ApplicationConfigurationService
    {
        public ApplicationConfiguration ApplicationConfiguration { get; internal set; } = new ApplicationConfiguration();
    }

    /// <summary>The SDK's modules, handed to the tracking module; the stand-in has no others.</summary>
    public sealed class SDKModules
    {
    }

    public static class LEGOSDK
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public static class Log
        {
            public static CoreSDK.LogLevel LogLevel { get; set; } = CoreSDK.LogLevel.Info;

            internal static void Write(CoreSDK.LogLevel level, string message)
            {
                if (level < LogLevel || LogLevel == CoreSDK.LogLevel.None)
                    return;
                if (level >= CoreSDK.LogLevel.Error)
                    UnityEngine.Debug.LogError("[LEGOSDK] " + message);
                else if (level == CoreSDK.LogLevel.Warning)
                    UnityEngine.Debug.LogWarning("[LEGOSDK] " + message);
                else
                    UnityEngine.Debug.Log("[LEGOSDK] " + message);
            }
        }

        public static SDKModules Modules { get; } = new SDKModules();

        public static ApplicationConfigurationService ApplicationConfigurationService { get; } = new ApplicationConfigurationService();

        /// <summary>Lets the game fill in the configuration, then loads the application configuration.</summary>
        public static void Initialize(Action<SDKConfiguration> configure)
        {
            SDKConfiguration config = new SDKConfiguration();
            if (configure != null)
                configure(config);
            string url = Environment.GetEnvironmentVariable("SDK_CONFIG_URL");
            if (string.IsNullOrEmpty(url))
                url = config.ApplicationConfigurationURL;
            Log.Write(CoreSDK.LogLevel.Info, "Initialize: locales " + string.Join(", ", config.SupportedLocales ?? new string[0]) +
                " (fallback " + config.FallbackLocale + "), configuration from " + url);
            ApplicationConfiguration loaded = new ApplicationConfiguration();
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(Fetch(url)))
                {
                    loaded.Endpoints = ReadMap(doc.RootElement, "Endpoints");
                    loaded.CustomValues = ReadMap(doc.RootElement, "CustomValues");
                }
                Log.Write(CoreSDK.LogLevel.Debug, "Application configuration: " + loaded.Endpoints.Count + " endpoints, " +
                    loaded.CustomValues.Count + " custom values");
            }
            catch (Exception e)
            {
                Exception inner = e is AggregateException && e.InnerException != null ? e.InnerException : e;
                UnityEngine.Debug.LogError("[LEGOSDK] The application configuration could not be loaded from " + url + ": " + inner.Message);
                loaded = new ApplicationConfiguration();
            }
            ApplicationConfigurationService.ApplicationConfiguration = loaded;
        }

        static string Fetch(string url)
        {
            if (string.IsNullOrEmpty(url))
                throw new ArgumentException("no configuration URL");
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                return File.ReadAllText(new Uri(url).LocalPath);
            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                return File.ReadAllText(url);
            return s_Http.GetStringAsync(url).Result;
        }

        static IDictionary<string, string> ReadMap(JsonElement root, string name)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            JsonElement obj;
            if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty(name, out obj) || obj.ValueKind != JsonValueKind.Object)
            {
                Log.Write(CoreSDK.LogLevel.Warning, "The application configuration has no \"" + name + "\" object.");
                return map;
            }
            foreach (JsonProperty p in obj.EnumerateObject())
                map[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
            return map;
        }
    }
}

namespace LEGO.Tracking
{
    /// <summary>The analytics sink: every event is written to the log as "[Tracking] name: value".</summary>
    public sealed class TrackingManager
    {
        internal bool m_LegoIdSetUp;

        internal TrackingManager()
        {
        }

        public void Track(string eventName, string value)
        {
            UnityEngine.Debug.Log("[Tracking] " + eventName + ": " + value);
        }
    }

    public static class ModulesTracking
    {
        static readonly TrackingManager s_Manager = new TrackingManager();

        /// <summary>The tracking manager (always the same one).</summary>
        public static TrackingManager TrackMan(SDKModules modules)
        {
            return s_Manager;
        }
    }

    public static class TrackingLEGOID
    {
        /// <summary>Would tie the events to the signed-in visitor; there are no accounts here, so it only notes the call.</summary>
        public static void SetupLEGOID(TrackingManager manager)
        {
            if (manager == null || manager.m_LegoIdSetUp)
                return;
            manager.m_LegoIdSetUp = true;
            LEGOSDK.Log.Write(CoreSDK.LogLevel.Debug, "Tracking: sign-in ID set up (there are no accounts in the stand-in)");
        }
    }
}
