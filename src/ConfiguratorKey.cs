/*
 * Packs five ID parts into one decimal number, using the same weights as
 * ConfiguratorManager.CalculateKey; for example, parts 3, 2, 1, 4, 5 give 321,004,005.
 */
namespace BelneLia.BatchPlus.Operations.Configuration
{
    using System;

    public class ConfiguratorKey
    {
        private int OperationID { get; set; }
        private int SectionID { get; set; }
        private int SubsectionID { get; set; }
        private int GroupID { get; set; }
        private int GroupIndex { get; set; }


        public UInt64 GetEncodedKey()
        {
            return (UInt64)OperationID * 1000 * 1000 * 100 + (UInt64)SectionID * 1000 * 1000 * 10 + (UInt64)SubsectionID * 1000 * 1000 + (UInt64)GroupID * 1000 + (UInt64)GroupIndex;
        }
    }
}
