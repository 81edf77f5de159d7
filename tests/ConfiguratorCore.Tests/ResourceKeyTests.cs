/*
 * These tests check message lookup from the assembly's resources through ResourceKey and
 * CultureHelper. They cover plain and formatted lookups and what a missing key gives. They also
 * check the default text and the culture switch.
 */
using System;
using Xunit;

namespace BelneLia.BatchPlus.Operations.Configuration.Tests
{
    public class ResourceKeyTests
    {
        [Fact]
        public void MessagesComeFromTheAssemblyResources()
        {
            Assert.Equal("Configurator Database", ResourceKey.GetString(ResourceKey.DALError));
            // The arguments fill the format placeholders in order, for example "kg" into the unit
            // message.
            Assert.Equal("UOM 'kg' not found", ResourceKey.GetFormattedString(ResourceKey.UOMNotFound, "kg"));
            Assert.Equal("'300' temperature is not valid for unit 'K'", ResourceKey.GetFormattedString("InvalidTeperatureForUnit", new object[] { 300, "K" }));
        }

        [Fact]
        public void AMissingMessageFailsToFormat()
        {
            Assert.Null(ResourceKey.GetString("NoSuchKey"));
            // A missing key gives a null format string, and formatting it throws instead of
            // returning text.
            Assert.Throws<ArgumentNullException>(() => ResourceKey.GetFormattedString("NoSuchKey", "x"));
        }

        [Fact]
        public void DefaultTextAndCultureChangeFallBackToTheNeutralResources()
        {
            CultureHelper helper = new CultureHelper("ConfiguratorCore.Properties.Resources", typeof(ResourceKey).Assembly);

            // The default text is returned only when the key is missing.
            Assert.Equal("fallback", helper.GetString("NoSuchKey", "fallback"));
            helper.CultureName = "de-DE";
            Assert.Equal("de-DE", helper.CultureInfo.Name);
            // After switching to de-DE, the lookup still returns the English text from the neutral
            // resources.
            Assert.Equal("File does not exist", helper.GetString(ResourceKey.FileNotFound, "fallback"));
        }
    }
}
