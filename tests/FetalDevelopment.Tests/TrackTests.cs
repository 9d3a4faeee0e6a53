/*
 * Checks weight tracking storage. TrackManager.Save writes every entry into one list in the track
 * file, and saving a date again replaces its earlier entry. Find with no file gives an empty list.
 * US values converted to metric for storage convert back to what was entered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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

            // Save reports success with true.
            Assert.True(TrackManager.Save(entry));

            // The file holds a List<TrackData>, here with exactly one entry.
            var stored = Assert.Single(StoreManager.Find<List<TrackData>>(Constants.TRACK_STORE_FILE));
            Assert.Equal(entry.Date, stored.Date);
            Assert.Equal(61500, stored.Weight);
            Assert.Equal(300, stored.FetusWeight);
            Assert.Equal(25.6, stored.FetusHeight);
        }

        [Fact]
        public void SavingADateAgainReplacesItsEntryAndTheFileHoldsTheList()
        {
            var day = new DateTime(2026, 3, 2);

            TrackManager.Save(new TrackData { Date = day, Weight = 60000 });
            TrackManager.Save(new TrackData { Date = day.AddDays(1), Weight = 60500 });
            // Same date as the first save, so it replaces that entry instead of adding a third.
            TrackManager.Save(new TrackData { Date = day, Weight = 61000 });

            var stored = StoreManager.Find<List<TrackData>>(Constants.TRACK_STORE_FILE);
            // The replacement comes after the next day's entry in the file: the old entry is
            // removed and the new one appended.
            Assert.Equal(new[] { 60500.0, 61000.0 }, stored.Select(t => t.Weight));
            // Find keeps the file's order rather than sorting by date.
            Assert.Equal(new[] { day.AddDays(1), day }, TrackManager.Find().Select(t => t.Date));
        }

        [Fact]
        public void FindWithNoFileGivesAnEmptyList()
        {
            // An empty list, not null, so callers can enumerate it directly.
            Assert.Empty(TrackManager.Find());
        }

        [Fact]
        public void UsUnitsStoredAsMetricShowBackAsEntered()
        {
            // Track.Button_Save_Click stores grams and cm; ShowTrackDataAdd shows them back in the chosen units.
            Assert.Equal(140, 140.0.ToStdWeightPound().ToUSWeight(), 9);
            Assert.Equal(10.5, 10.5.ToStdWeightOunce().ToUSWeight(), 9);
            Assert.Equal(12.25, 12.25.ToStdLength().ToUSLength(), 9);
        }
    }
}
