/*
 * Checks LanguageManager without a project and with one: conversions of internal text to numbers,
 * culture and word separator per language name or language database file, and numbers left
 * unrounded when there is no project. The manager is a singleton shared by every test, so tests
 * that change the language set English again at their end.
 */
using System;
using System.IO;
using Xunit;

namespace BelneLia.BatchPlus.Operations.Configuration.Tests
{
    public class LanguageManagerTests
    {
        [Fact]
        public void InternalConversionsUseTheInternalCulture()
        {
            LanguageManager manager = LanguageManager.GetLanguageManagerSingleton(null);
            // With German as the display language, "1,234.5" still parses with a comma for
            // grouping and a point for decimals. Internal conversions therefore do not follow the
            // display culture.
            manager.NotifyLanguageUpdate(null, "German");

            Assert.Equal(1234.5, manager.ConvertInternalToDouble("1,234.5"));
            // The largest ulong value converts without overflow.
            Assert.Equal(18446744073709551615UL, manager.ConvertInternalToULong("18446744073709551615"));
            Assert.Equal(2.5, manager.ConvertInternalToDouble((object)"2.5"));
            Assert.Equal(42L, manager.ConvertInternalToLong((object)42));
            manager.NotifyLanguageUpdate(null, "English");
        }

        [Fact]
        public void ObjectConversionsGiveNullForNullAndForAnUnconvertibleType()
        {
            LanguageManager manager = LanguageManager.GetLanguageManagerSingleton(null);

            // Null and an object that cannot be converted give null, but a string that does not
            // parse throws FormatException.
            Assert.Null(manager.ConvertInternalToDouble((object)null));
            Assert.Null(manager.ConvertInternalToLong(null));
            Assert.Null(manager.ConvertInternalToDouble(new object()));
            Assert.Throws<FormatException>(() => manager.ConvertInternalToDouble((object)"abc"));
        }

        [Theory]
        [InlineData("Japanese", "ja-JP", "")]
        [InlineData("Chinese", "zh-CN", "")]
        [InlineData("Klingon", "en-US", " ")]
        public void LanguageSetsTheCultureAndWordSeparator(string sLanguage, string sCulture, string sSeparator)
        {
            LanguageManager manager = LanguageManager.GetLanguageManagerSingleton(null);

            manager.NotifyLanguageUpdate(null, sLanguage);

            Assert.Equal(sCulture, LanguageManager.CurrentCulture.Name);
            Assert.Equal(sSeparator, manager.GetWordSeparator());
            manager.NotifyLanguageUpdate(null, "English");
        }

        [Theory]
        [InlineData("LgGerman.mdb", "de-DE", " ")]
        [InlineData("LgJapanese.mdb", "ja-JP", "")]
        [InlineData("LgKlingon.mdb", "en-US", " ")]
        public void AProjectTakesItsCultureFromTheLanguageDatabase(string sFile, string sCulture, string sSeparator)
        {
            ABPDProjectNamesLocations project = TestEnvironment.NewProject();
            // The culture comes from the language database file name; the Klingon case falls back
            // to en-US.
            project.FullPathLanguageDatabase = Path.Combine(project.Path, sFile);

            LanguageManager manager = LanguageManager.GetLanguageManagerSingleton(project);

            Assert.Equal(sCulture, LanguageManager.CurrentCulture.Name);
            Assert.Equal(sSeparator, manager.GetWordSeparator());
            manager.NotifyLanguageUpdate(null, "English");
        }

        [Fact]
        public void WithoutAProjectNumbersAreNotRounded()
        {
            LanguageManager manager = LanguageManager.GetLanguageManagerSingleton(null);

            Assert.Equal(1234.5678, manager.FormatDouble(1234.5678));
            Assert.Equal("1234.5678", manager.FormatDoubleForDisplay("1234.5678"));
        }
    }
}
