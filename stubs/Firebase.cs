// Stands in for the app-services SDK: dependencies always available, analytics printed, remote config read from a local JSON file (setting REMOTE_CONFIG_FILE).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public enum LogLevel
    {
        Info
    }

    public class FirebaseApp
    {
        /// <summary>
        /// The level is only stored here and changes no logging, unlike the SDK, where setting it
        /// sets how much the native library logs.
        /// </summary>
        public static LogLevel LogLevel { get; set; }

        /// <summary>
        /// Gives Available at once without checking anything, unlike the SDK, which checks and may
        /// repair Google Play services on Android and can report them unavailable.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string Name;
        internal readonly object Value;

        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public override string ToString()
        {
            return Name + "=" + Convert.ToString(Value, CultureInfo.InvariantCulture);
        }
    }

    public static class FirebaseAnalytics
    {
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";

        public static void LogEvent(string name)
        {
            LogEvent(name, new Parameter[0]);
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        /// <summary>
        /// Each event only goes to the Unity log, unlike the SDK, which queues it and sends it to
        /// Analytics.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("Analytics event: " + name + (parameters.Length > 0 ? " (" + string.Join(", ", parameters.Select(p => p.ToString())) + ")" : string.Empty));
        }
    }
}

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum FetchFailureReason
    {
        Throttled,
        Error
    }

    public class ConfigInfo
    {
        public DateTime FetchTime { get; internal set; }
        public LastFetchStatus LastFetchStatus { get; internal set; }
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
    }

    // A value as the console keeps it: text, read as the type asked for (unreadable: zero).
    public struct ConfigValue
    {
        private readonly string text;

        internal ConfigValue(string text)
        {
            this.text = text;
        }

        public string StringValue
        {
            get { return text ?? string.Empty; }
        }

        public long LongValue
        {
            get
            {
                long whole;
                if (long.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
                    return whole;
                return (long)DoubleValue;
            }
        }

        public double DoubleValue
        {
            get
            {
                double number;
                return double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0d;
            }
        }
    }

    public static class FirebaseRemoteConfig
    {
        // The JSON object file that stands in for the console; unset or missing: every fetch fails.
        public static string ConfigFile { get; set; } = Environment.GetEnvironmentVariable("REMOTE_CONFIG_FILE");

        private static readonly object gate = new object();
        private static Dictionary<string, string> fetched;
        private static Dictionary<string, string> active = new Dictionary<string, string>();
        private static ConfigInfo info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

        static FirebaseRemoteConfig()
        {
            Engine.Resetting += delegate
            {
                lock (gate)
                {
                    fetched = null;
                    active = new Dictionary<string, string>();
                    info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };
                }
            };
        }

        public static ConfigInfo Info
        {
            get { lock (gate) return info; }
        }

        /// <summary>
        /// The cache expiration is ignored and every call rereads the file, unlike the SDK, which
        /// fetches only once cached values are older than it and can be throttled.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            try
            {
                if (string.IsNullOrEmpty(ConfigFile))
                    throw new FileNotFoundException("No remote config file is set (REMOTE_CONFIG_FILE).");
                var values = new Dictionary<string, string>();
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(ConfigFile)))
                {
                    foreach (JsonProperty property in document.RootElement.EnumerateObject())
                    {
                        JsonElement value = property.Value;
                        values[property.Name] = value.ValueKind == JsonValueKind.String ? value.GetString()
                            : value.ValueKind == JsonValueKind.True ? "true"
                            : value.ValueKind == JsonValueKind.False ? "false"
                            : value.GetRawText();
                    }
                }
                lock (gate)
                {
                    fetched = values;
                    info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Success, FetchTime = DateTime.Now };
                }
                return Task.CompletedTask;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException || e is InvalidOperationException)
            {
                lock (gate)
                {
                    info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Failure, LastFetchFailureReason = FetchFailureReason.Error, FetchTime = info.FetchTime };
                }
                return Task.FromException(e);
            }
        }

        public static bool ActivateFetched()
        {
            lock (gate)
            {
                if (fetched == null)
                    return false;
                active = fetched;
                fetched = null;
                return true;
            }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (gate)
            {
                string text;
                active.TryGetValue(key, out text);
                return new ConfigValue(text);
            }
        }
    }
}
