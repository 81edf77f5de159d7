/*
 * Checks the in-memory option objects with no database. OptionsRecipeText copies from a source or
 * resets on null. Assigning null to its dictionary clears the existing one. ABPDPrefernces updates
 * and resets, and RoundingConfiguration.Compare orders bands.
 */
using System.Collections.Generic;
using Xunit;

namespace BelneLia.BatchPlus.Operations.Configuration.Tests
{
    public class OptionObjectsTests
    {
        [Fact]
        public void OptionsAreCopiedAndCleared()
        {
            OptionsRecipeText source = new OptionsRecipeText { ShowRanges = true, AddSpace = true, ShowRoundingValues = true };
            source.RangeOptions.Add(4, true);
            source.CommentOptions.Add(-2, false);
            source.RoundingList.Add(new RoundingConfiguration { UperLimit = 10, Precision = 2 });
            OptionsRecipeText copy = new OptionsRecipeText();

            // Flags are copied and dictionary entries are copied into the target's own
            // dictionaries: the entry added to the source afterwards is not seen in the copy. The
            // rounding bands, however, are the same objects, as the later Assert.Same shows.
            copy.UpdateOptionsRecipeText(source);
            // Updating the rounding list from itself keeps its single band instead of emptying it.
            copy.UpdateRoundingList(copy.RoundingList);
            source.RangeOptions.Add(5, true);

            Assert.True(copy.ShowRanges && copy.AddSpace && copy.ShowRoundingValues);
            Assert.Equal(new Dictionary<long, bool> { { 4, true } }, copy.RangeOptions);
            Assert.False(copy.CommentOptions[-2]);
            Assert.Same(source.RoundingList[0], Assert.Single(copy.RoundingList));

            // Null resets every flag and empties the dictionaries and the rounding list.
            copy.UpdateOptionsRecipeText(null);
            Assert.False(copy.ShowRanges || copy.AddSpace || copy.ShowRoundingValues);
            Assert.Empty(copy.RangeOptions);
            Assert.Empty(copy.RoundingList);
        }

        [Fact]
        public void AssigningNullOptionsEmptiesTheDictionary()
        {
            OptionsRecipeText options = new OptionsRecipeText();
            Dictionary<long, bool> kept = options.CommentOptions;
            kept.Add(1, true);

            // Assigning null keeps the same dictionary instance and clears it.
            options.CommentOptions = null;

            Assert.Same(kept, options.CommentOptions);
            Assert.Empty(kept);
        }

        [Fact]
        public void PreferencesAreUpdatedAndReset()
        {
            ABPDPrefernces source = new ABPDPrefernces { DefaultRangeTypeID = 7, DefalutCommentTypeID = 8 };
            source.RoundingList.Add(new RoundingConfiguration { UperLimit = 1 });
            ABPDPrefernces preferences = new ABPDPrefernces();
            // A new preferences object starts with GeneralCommentTypeID as its default comment
            // type.
            Assert.Equal(ABPDPrefernces.GeneralCommentTypeID, preferences.DefalutCommentTypeID);

            preferences.UpdateABPDPrefernces(source);
            Assert.Equal(7, preferences.DefaultRangeTypeID);
            Assert.Equal(8, preferences.DefalutCommentTypeID);
            Assert.Same(source.RoundingList[0], Assert.Single(preferences.RoundingList));

            preferences.UpdateABPDPrefernces(null);
            Assert.Equal(ABPDPrefernces.GeneralRangeID, preferences.DefaultRangeTypeID);
            Assert.Equal(ABPDPrefernces.GeneralCommentTypeID, preferences.DefalutCommentTypeID);
            Assert.Empty(preferences.RoundingList);
        }

        [Fact]
        public void RoundingBandsSortByUpperLimit()
        {
            RoundingConfiguration low = new RoundingConfiguration { UperLimit = 1 };
            RoundingConfiguration high = new RoundingConfiguration { UperLimit = 100, Precision = 0 };
            List<RoundingConfiguration> list = new List<RoundingConfiguration> { high, low };

            // Compare orders bands by UperLimit alone: bands with the same limit but different
            // precision compare as 0.
            list.Sort(RoundingConfiguration.Compare);

            Assert.Equal(new[] { low, high }, list);
            Assert.Equal(0, RoundingConfiguration.Compare(low, new RoundingConfiguration { UperLimit = 1, Precision = 5 }));
        }
    }
}
