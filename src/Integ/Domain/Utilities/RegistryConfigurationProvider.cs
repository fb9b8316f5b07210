/*
 * Gives ConfigProviderBase its storage in registry values. Reads fall back to the given default,
 * writes store strings, and GetConfigValues copies every value under one key into a dictionary.
 */
namespace Mivolin.Integ.Domain.Utilities
{
    using System.Collections.Generic;
    using Microsoft.Win32;
    using Common.Settings;

    /// <summary>
    /// The configuration kept in the Windows registry (Mono keeps it in files). A key path without
    /// a value name ends in the value name, as RegistryKeys builds them.
    /// </summary>
    public class RegistryConfigurationProvider : ConfigProviderBase
    {
        protected override string GetConfigValue(string key, string defaultValue)
        {
            // Example: HKEY_CURRENT_USER\Software\App\PosName splits at its last backslash into
            // the key HKEY_CURRENT_USER\Software\App and the value name PosName.
            int split = key.LastIndexOf('\\');
            return GetConfigValue(key.Substring(0, split), key.Substring(split + 1), defaultValue);
        }

        protected override string GetConfigValue(string key, string valueName, string defaultValue)
        {
            object value = Registry.GetValue(key, valueName, defaultValue);
            // Registry.GetValue returns null when the key itself is missing and returns the
            // default when only the value is missing, so both cases end in defaultValue.
            return value == null ? defaultValue : value.ToString();
        }

        protected override void SetConfigValue(string key, string value)
        {
            int split = key.LastIndexOf('\\');
            SetConfigValue(key.Substring(0, split), key.Substring(split + 1), value);
        }

        protected override void SetConfigValue(string key, string valueName, string value)
        {
            // Registry.SetValue creates the key if it is missing and stores the string as a string
            // value.
            Registry.SetValue(key, valueName, value);
        }

        protected override Dictionary<string, string> GetConfigValues(string key)
        {
            var values = new Dictionary<string, string>();
            // Any path that does not start with the local-machine prefix is read from the
            // current-user hive. The hive name, up to the first backslash, is cut off because
            // OpenSubKey takes a path relative to the hive.
            RegistryKey hive = key.StartsWith(RegistryKeys.LOCAL_MACHINE) ? Registry.LocalMachine : Registry.CurrentUser;
            using (RegistryKey registryKey = hive.OpenSubKey(key.Substring(key.IndexOf('\\') + 1)))
            {
                // A missing key gives an empty dictionary rather than an error.
                if (registryKey == null) return values;
                foreach (string valueName in registryKey.GetValueNames())
                    values[valueName] = registryKey.GetValue(valueName).ToString();
            }
            return values;
        }
    }
}
