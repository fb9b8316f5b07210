/*
 * Keeps every setting in a private dictionary instead of the registry, so each instance starts
 * empty and returns the caller's default for unset keys. Two-part keys are joined into one by
 * plain concatenation. GetConfigValues returns the whole dictionary whatever key is asked for.
 */
using System.Collections.Generic;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ.Domain.Tests
{
    /// <summary>
    /// The tests' configuration: ConfigProviderBase over a dictionary instead of the registry.
    /// </summary>
    public class TestConfigurationProvider : ConfigProviderBase
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        protected override string GetConfigValue(string key, string defaultValue)
        {
            return _values.ContainsKey(key) ? _values[key] : defaultValue;
        }

        protected override string GetConfigValue(string key, string valueName, string defaultValue)
        {
            // With no separator, key "ab" with name "c" and key "a" with name "bc" share one
            // entry.
            return GetConfigValue(key + valueName, defaultValue);
        }

        protected override void SetConfigValue(string key, string value)
        {
            // The indexer adds or overwrites, so the last value set for a key wins.
            _values[key] = value;
        }

        protected override void SetConfigValue(string key, string valueName, string value)
        {
            _values[key + valueName] = value;
        }

        protected override Dictionary<string, string> GetConfigValues(string key)
        {
            return _values;
        }
    }
}
