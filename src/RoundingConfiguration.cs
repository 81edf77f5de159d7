using System;

namespace BelneLia.BatchPlus.Operations.Configuration
{
    /// <summary>
    /// Hold the Configurator rounding prefernces
    /// This class will be initialized by ConfigurationDataManager during loading project.
    /// </summary>
    public class RoundingConfiguration
    {
        public int Precision { get; set; }
        public double UperLimit { get; set; }
        public RoundingType Type { get; set; }


        /// <summary>
        /// Orders by UperLimit only, for use as a Comparison delegate; null arguments throw.
        /// </summary>
        public static int Compare(RoundingConfiguration x, RoundingConfiguration y)
        {
            return x.UperLimit.CompareTo(y.UperLimit);
        }
    }
}
