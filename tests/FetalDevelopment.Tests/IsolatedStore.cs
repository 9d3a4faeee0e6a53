using System.IO.IsolatedStorage;
using System.Reflection;
using FetalDevelopment.Manager;
using Xunit;

namespace FetalDevelopment.Tests
{
    /// <summary>
    /// Empties the app's isolated storage and the managers' caches, so that a test starts as on a new phone.
    /// </summary>
    [CollectionDefinition(Collection, DisableParallelization = true)]
    public class IsolatedStore
    {
        public const string Collection = "isolated storage";

        public static void Clear()
        {
            using (IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Only these two files are deleted. Any other file in the store survives between
                // tests.
                foreach (string file in new[] { Constants.STORE_FILE, Constants.TRACK_STORE_FILE })
                {
                    if (storageFile.FileExists(file))
                        storageFile.DeleteFile(file);
                }
            }

            ForgetCaches();
        }

        /// <summary>
        /// Drops what TrackManager and ConfigManager read, as a new start of the app does.
        /// </summary>
        public static void ForgetCaches()
        {
            // The private fields are looked up by name, so renaming them makes GetField return
            // null and this line throw.
            typeof(TrackManager).GetField("_trackData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(ConfigManager).GetField("_data", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
