/*
 * Keeps track entries in a static list that is loaded from the store on first use, and writes the
 * whole list back on every save.
 */
using System.Collections.Generic;
using System.Linq;
using FetalDevelopment.Model;

namespace FetalDevelopment.Manager
{
    public class TrackManager
    {
        private static List<TrackData> _trackData;

        public static List<TrackData> Find()
        {
            if (_trackData == null)
            {
                var items = StoreManager.Find<List<TrackData>>(Constants.TRACK_STORE_FILE);
                _trackData = items == null ? new List<TrackData>() : items;
            }

            return _trackData;
        }

        public static bool Save(TrackData trackData)
        {
            try
            {
                var items = Find();
                // Entries are matched by Date, and a matching entry is replaced. More than one
                // match makes SingleOrDefault throw.
                var old = items.Where(s => s.Date == trackData.Date).SingleOrDefault();
                if (old != null)
                {
                    items.Remove(old);
                }

                items.Add(trackData);
                StoreManager.Save<List<TrackData>>(Constants.TRACK_STORE_FILE, items);
            }
            catch
            {
                // Any exception gives false, even though the cached list may already have been
                // changed.
                return false;
            }

            return true;
        }
    }
}
