using System;
using System.Collections.Generic;

namespace BelneLia.BatchPlus.Operations.Configuration
{
    /// <summary>
    /// Hold the Configurator ABPD prefernces, coming from TblRangeLibrary (Default Range Type ID), TblCommentLibrary(Default Comment Type ID), PREFER-ResultRounding (Rounding)
    /// This class will be initialized by ConfigurationDataManager during loading project.
    /// </summary>
    [Serializable]
    public class ABPDPrefernces
    {
        public const int GeneralRangeID = 2;
        public const int GeneralCommentTypeID = 1;

        private List<RoundingConfiguration> roundingList = new List<RoundingConfiguration>();

        /// <summary>
        /// A new instance has the same general defaults that Reset sets.
        /// </summary>
        public ABPDPrefernces() {
            DefaultRangeTypeID = GeneralRangeID;
            DefalutCommentTypeID = GeneralCommentTypeID;
        }

        public List<RoundingConfiguration> RoundingList{
            get{
                return roundingList;
            }
        }

        public int DefaultRangeTypeID { get; set;}
        public int DefalutCommentTypeID { get; set; }

        /// <summary>
        /// This function will clear previous result then copy the value.
        /// </summary>
        /// <param name="sourceValue"></param>
        public void UpdateABPDPrefernces(ABPDPrefernces sourceValue) {
            // Resetting first means a null source leaves the general defaults and an empty
            // rounding list instead of the old values.
            Reset();
            if (sourceValue == null)
                return;

            DefaultRangeTypeID = sourceValue.DefaultRangeTypeID;
            DefalutCommentTypeID = sourceValue.DefalutCommentTypeID;
            foreach (RoundingConfiguration configuration in sourceValue.RoundingList) {
                // The rounding objects are added by reference, so later changes to them through
                // the source show up here too.
                roundingList.Add(configuration);
            }
        }

        public void Reset() {
            roundingList.Clear();
            DefaultRangeTypeID = GeneralRangeID;
            DefalutCommentTypeID = GeneralCommentTypeID;
        }
    }
}
