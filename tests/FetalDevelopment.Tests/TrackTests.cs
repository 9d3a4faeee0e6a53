using System;
using System.Collections.Generic;
using FetalDevelopment.Manager;
using FetalDevelopment.Model;
using Xunit;

namespace FetalDevelopment.Tests
{
    [Collection(IsolatedStore.Collection)]
    public class TrackTests
    {
        public TrackTests()
        {
            IsolatedStore.Clear();
        }

        [Fact]
        public void SavedEntryIsReadBackFromTrackDataXml()
        {
            var entry = new TrackData { Date = new DateTime(2026, 3, 2), Weight = 61500, FetusWeight = 300, FetusHeight = 25.6 };

            Assert.True(TrackManager.Save(entry));

            var stored = Assert.Single(StoreManager.Find<List<TrackData>>(Constants.TRACK_STORE_FILE));
            Assert.Equal(entry.Date, stored.Date);
            Assert.Equal(61500, stored.Weight);
            Assert.Equal(300, stored.FetusWeight);
            Assert.Equal(25.6, stored.FetusHeight);
        }
    }
}
