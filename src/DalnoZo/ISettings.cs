/*
 * A settings store of named values, optionally placed under a path of subkeys, with setters and
 * getters for strings, nullable integers and nullable booleans.
 */
namespace DalnoZo
{
    public interface ISettings
    {
        void Set(string Name, string Value, string[] SubKey = null);
        void Set(string Name, int? Value, string[] SubKey = null);
        void Set(string Name, bool? Value, string[] SubKey = null);
        /// <summary>
        /// Get returns an untyped object, while the typed getters below return nullable results.
        /// </summary>
        object Get(string Name, string[] SubKey = null);
        string GetString(string Name, string[] SubKey = null);
        int? GetInteger(string Name, string[] SubKey = null);
        bool? GetBoolean(string Name, string[] SubKey = null);
        void Delete(string Name, string[] SubKey = null);
        void SetFlag(string Name, bool Value, string[] SubKey = null);
        void BeginUpdate();
        void EndUpdate();
    }
}
