/*
 * Holds the recipe-text display settings: several flags, two dictionaries of per-key booleans, and
 * a rounding list. Clear and UpdateOptionsRecipeText change contents in place while the object and
 * its collections stay the same, so references held elsewhere, such as by LanguageManager or
 * through RoundingList, keep seeing current values. Copying takes a private snapshot of the source
 * first, so an instance can be updated from itself.
 */
namespace BelneLia.BatchPlus.Operations.Configuration
{
    using System;
    using System.Collections.Generic;
    
    [Serializable()]
    public class OptionsRecipeText
    {
        private Dictionary<long, bool> rangeOptions;
        private Dictionary<long, bool> commentOptions;
        private List<RoundingConfiguration> roundingConfigurationList;
        /// <summary>
        /// Four flags are set false explicitly; the others start false as bool defaults.
        /// </summary>
        public OptionsRecipeText()
        {
            rangeOptions = new Dictionary<long, bool>();
            commentOptions = new Dictionary<long, bool>();
            roundingConfigurationList = new List<RoundingConfiguration>();
            MeasuredValueOptions = false;
            SeparationOptions = false;
            UtilityOptions = false;
            VentCondenserOptions = false;
        }
        public bool ShowRanges { get; set; }
        public Dictionary<long, bool> RangeOptions
        {
            get { return rangeOptions; }
            // Null empties the current dictionary in place. Any other value is adopted by
            // reference, so the caller's later changes show here, and a later Clear also empties
            // the caller's dictionary.
            set 
            {
                if (value == null)
                {
                    rangeOptions.Clear();
                    return;
                }
                rangeOptions = value;
            }
        }
        public bool ShowComments { get; set; }
        public Dictionary<long, bool> CommentOptions
        {
            get { return commentOptions; }
            set 
            {
                if (value == null)
                {
                    commentOptions.Clear();
                    return;
                }
                commentOptions = value;
            }
        }
        public bool MeasuredValueOptions { get; set; }
        public bool UtilityOptions { get; set; }
        public bool VentCondenserOptions { get; set; }
        public bool SeparationOptions { get; set; }
        public bool ShowRoundingValues { get; set; }
        /// <summary>
        /// There is no setter, so this list object lasts the instance's lifetime and only
        /// UpdateRoundingList and Clear change its contents.
        /// </summary>
        public List<RoundingConfiguration> RoundingList
        {
            get { return roundingConfigurationList; }
        }
        public bool AddSpace { get; set; }
        /// <summary>
        /// Empties the list first, so passing null leaves it empty rather than unchanged. The given
        /// items are taken before that, so passing RoundingList itself keeps them. The items
        /// themselves are shared, not cloned.
        /// </summary>
        public void UpdateRoundingList(List<RoundingConfiguration> list)
        {
            RoundingConfiguration[] items = (list == null) ? null : list.ToArray();
            roundingConfigurationList.Clear();
            if (items != null)
            {
                roundingConfigurationList.AddRange(items);
            }
        }
        /// <summary>
        /// Copies every setting from the source into this instance; a null source leaves everything
        /// cleared. The dictionaries are copied entry by entry, so later changes to the source do
        /// not show here. The source is copied before this instance is cleared, as it may be this
        /// instance itself or share its dictionaries.
        /// </summary>
        public void UpdateOptionsRecipeText(OptionsRecipeText sourceValue)
        {
            if (sourceValue != null)
            {
                // MemberwiseClone copies the flags. The three collections are then replaced with
                // new ones, so Clear below cannot empty the snapshot when the source is this
                // instance.
                OptionsRecipeText copy = (OptionsRecipeText)sourceValue.MemberwiseClone();
                copy.rangeOptions = new Dictionary<long, bool>(sourceValue.rangeOptions);
                copy.commentOptions = new Dictionary<long, bool>(sourceValue.commentOptions);
                copy.roundingConfigurationList = new List<RoundingConfiguration>(sourceValue.roundingConfigurationList);
                sourceValue = copy;
            }
            Clear();
            if (sourceValue == null)
            {
                return;
            }
            this.ShowRanges = sourceValue.ShowRanges;
            foreach (KeyValuePair<long, bool> pair in sourceValue.rangeOptions)
            {
                // Entries are added into the retained dictionary, not swapped in, so references to
                // RangeOptions obtained earlier see the new contents.
                rangeOptions[pair.Key] = pair.Value;
            }
            this.ShowComments = sourceValue.ShowComments;
            foreach (KeyValuePair<long, bool> pair in sourceValue.commentOptions)
            {
                commentOptions[pair.Key] = pair.Value;
            }
            this.MeasuredValueOptions = sourceValue.MeasuredValueOptions;
            this.UtilityOptions = sourceValue.UtilityOptions;
            this.VentCondenserOptions = sourceValue.VentCondenserOptions;
            this.SeparationOptions = sourceValue.SeparationOptions;
            this.AddSpace = sourceValue.AddSpace;
            this.ShowRoundingValues = sourceValue.ShowRoundingValues;
            // Rounding items are shared with the source, not cloned.
            this.UpdateRoundingList(sourceValue.roundingConfigurationList);
        }
        /// <summary>
        /// Empties the collections but keeps the same instances, so outstanding references stay
        /// attached.
        /// </summary>
        public void Clear()
        {
            ShowRanges = false;
            this.rangeOptions.Clear();
            ShowComments = false;
            this.commentOptions.Clear();
            this.MeasuredValueOptions = false;
            this.UtilityOptions = false;
            this.VentCondenserOptions = false;
            this.SeparationOptions = false;
            this.AddSpace = false;
            this.ShowRoundingValues = false;
            this.roundingConfigurationList.Clear();
        }
    }
}
