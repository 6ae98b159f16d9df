// Stand-in for the device side of Xamarin.Essentials' Preferences: string values kept in a JSON
// file, so that they survive a restart as a phone's do.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object _lock = new object();
        static string _filePath = "preferences.json";
        static Dictionary<string, string> _values;

        // The file that holds the values; the phone stand-in names it before the app starts.
        public static string FilePath
        {
            get { return _filePath; }
            set
            {
                lock (_lock)
                {
                    _filePath = value;
                    _values = null;
                }
            }
        }

        public static bool ContainsKey(string key)
        {
            lock (_lock)
                return Values.ContainsKey(key);
        }

        public static string Get(string key, string defaultValue)
        {
            lock (_lock)
                return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void Set(string key, string value)
        {
            lock (_lock)
            {
                Values[key] = value;
                File.WriteAllText(_filePath, JsonSerializer.Serialize(_values));
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = File.Exists(_filePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_filePath))
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }
    }
}
