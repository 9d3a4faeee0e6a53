/*
 * Keeps one shared ConfigData in a static field, loading it from the store file on the first Find
 * call. Save writes to that file and replaces the cached copy only when the write does not throw.
 */
using System.Windows;
using FetalDevelopment.Model;

namespace FetalDevelopment.Manager
{
    public class ConfigManager
    {
        private static string _filename = Constants.STORE_FILE;
        private static ConfigData _data;

        public static ConfigData Find()
        {
            // The load runs only once. If the store returns null, a new ConfigData is cached
            // instead, so later calls never go back to the file.
            if (_data == null)
            {
                var result = StoreManager.Find<ConfigData>(_filename);
                _data = result == null ? new ConfigData() : result;
            }
            return _data;
        }

        public static bool Save(ConfigData configData)
        {
            try
            {
                // Any exception from the store is swallowed and reported as false. The cache then
                // keeps its previous value.
                StoreManager.Save<ConfigData>(_filename, configData);
            }
            catch
            {
                return false;
            }
            _data = configData;
            return true;
        }
    }
}
