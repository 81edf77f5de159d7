/*
 * Tells FormatDouble whether precision counts significant digits or decimal places.
 */
namespace BelneLia.BatchPlus.Operations.Configuration
{
    public enum RoundingType
    {
        SignificantDigits = 0,
        DecimalPlace = 1,
    }
}
