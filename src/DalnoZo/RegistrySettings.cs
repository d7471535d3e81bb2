/*
 * Stores settings under HKEY_CURRENT_USER, building each key path from the base path and optional
 * sub-key parts. Setters create keys as needed and treat a null value as a delete; getters open
 * keys read-only and give null when the key or value is missing. Booleans are stored as the
 * integers 1 and 0.
 */
using Microsoft.Win32;

namespace DalnoZo
{
    /// <summary>
    /// Settings kept in the registry under HKEY_CURRENT_USER: each sub-key path names a key below the settings' own key.
    /// </summary>
    public class RegistrySettings : ISettings
    {
        readonly string KeyPath;

        public RegistrySettings(string KeyPath)
        {
            this.KeyPath = KeyPath;
        }

        string GetKeyPath(string[] SubKey)
        {
            // A base path of Software\A with sub-key parts B and C gives Software\A\B\C; a null or
            // empty array gives the base path.
            return SubKey == null || SubKey.Length == 0 ? KeyPath : KeyPath + "\\" + string.Join("\\", SubKey);
        }

        void SetValue(string Name, object Value, string[] SubKey)
        {
            if (Value == null)
            {
                Delete(Name, SubKey);
                return;
            }

            // CreateSubKey makes any missing keys on the path and opens the result for writing.
            using (RegistryKey Key = Registry.CurrentUser.CreateSubKey(GetKeyPath(SubKey)))
                Key.SetValue(Name, Value);
        }

        public void Set(string Name, string Value, string[] SubKey = null) => SetValue(Name, Value, SubKey);

        public void Set(string Name, int? Value, string[] SubKey = null) => SetValue(Name, Value, SubKey);

        /// <summary>
        /// Stored as an integer, so GetBoolean reads it back through GetInteger.
        /// </summary>
        public void Set(string Name, bool? Value, string[] SubKey = null) => SetValue(Name, Value == null ? (object)null : Value.Value ? 1 : 0, SubKey);

        public object Get(string Name, string[] SubKey = null)
        {
            // A missing key gives a null Key, and then the result is null.
            using (RegistryKey Key = Registry.CurrentUser.OpenSubKey(GetKeyPath(SubKey)))
                return Key?.GetValue(Name);
        }

        public string GetString(string Name, string[] SubKey = null) => Get(Name, SubKey) as string;

        /// <summary>
        /// A value of another kind, such as a string, gives null rather than an error.
        /// </summary>
        public int? GetInteger(string Name, string[] SubKey = null) => Get(Name, SubKey) as int?;

        public bool? GetBoolean(string Name, string[] SubKey = null)
        {
            int? Value = GetInteger(Name, SubKey);
            // Any non-zero integer reads as true.
            return Value == null ? (bool?)null : Value.Value != 0;
        }

        public void Delete(string Name, string[] SubKey = null)
        {
            // Nothing happens when the key or the value does not exist.
            using (RegistryKey Key = Registry.CurrentUser.OpenSubKey(GetKeyPath(SubKey), true))
                Key?.DeleteValue(Name, false);
        }

        /// <summary>A flag is present (1) while set and absent while clear.</summary>
        public void SetFlag(string Name, bool Value, string[] SubKey = null) => Set(Name, Value ? true : (bool?)null, SubKey);

        /// <summary>Registry writes take effect at once: nothing is held back between BeginUpdate and EndUpdate.</summary>
        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }
    }
}
