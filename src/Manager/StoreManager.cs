/*
 * Reads and writes one XML-serialized object per file in the application's isolated storage. Find
 * returns default(T), which is null for reference types, when the file does not exist. Save
 * creates or replaces the file, so each save overwrites the previous content. Both methods open
 * the user store on each call and let serializer or storage exceptions reach the caller.
 */
#region Using

using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;


#endregion

namespace FetalDevelopment.Manager
{
    public class StoreManager
    {
        public static T Find<T>(String storeLocation)
        {
            // Stays default(T) unless the file exists and deserializes.
            T result = default(T);

            using (IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (storageFile.FileExists(storeLocation))
                {

                    using (IsolatedStorageFileStream oFileStream = storageFile.OpenFile(storeLocation, FileMode.Open))
                    {
                        XmlSerializer oXmlSerializer = new XmlSerializer(typeof(T));
                        result = (T)oXmlSerializer.Deserialize(oFileStream);
                    }
                }
            }

            return result;
        }

        public static void Save<T>(String storeLocation, T data)
        {
            using (IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream oFileStream = storageFile.CreateFile(storeLocation))
                {
                    XmlSerializer oXmlSerializer = new XmlSerializer(typeof(T));
                    oXmlSerializer.Serialize(oFileStream, data);
                    oFileStream.Flush();
                    oFileStream.Close();
                }
            }
        }
    }
}
