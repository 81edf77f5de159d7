/*
 * Holds one project's recipe-text options and reloads them from the project's configuration data
 * on demand. The constructor loads at once. Reload reads again from the same project.
 * UpdateOptionsRecipeText takes values from the caller instead. Every path refills one
 * OptionsRecipeText object in place rather than replacing it.
 */
namespace BelneLia.BatchPlus.Operations.Configuration
{
    using ABPDUnmanagedInterface;

    public class ABPDOptions
    {
        private ABPDProjectNamesLocations ABPDProjectNamesLocations { get; set; }
        /// <summary>
        /// This instance is kept for the object's whole life and only refilled, so a reference
        /// handed out through OptionsRecipeText stays current after Reload or Load.
        /// </summary>
        private OptionsRecipeText optionsRecipeText = new OptionsRecipeText();
        public ABPDOptions(ABPDProjectNamesLocations abpdpnl)
        {
            ABPDProjectNamesLocations = abpdpnl;
            Load(abpdpnl);
        }
        public OptionsRecipeText OptionsRecipeText { get { return optionsRecipeText; } }
        public void Reload()
        {
            Reset();
            Load(ABPDProjectNamesLocations);
        }
        public void Load(ABPDProjectNamesLocations abpdpnl)
        {
            Reset();
            this.ABPDProjectNamesLocations = abpdpnl;
            // The database result is copied entry by entry into the kept instance, so later
            // changes to optionsFromDatabase do not show here.
            OptionsRecipeText optionsFromDatabase = ConfiguratioinsDataManager.GetSingleton().GetRecipeTextOptions(abpdpnl);
            optionsRecipeText.UpdateOptionsRecipeText(optionsFromDatabase);
        }
        public void UpdateOptionsRecipeText(OptionsRecipeText newValue)
        {
            // Copied before Reset, as the new value may be this project's own options or share
            // their dictionaries.
            OptionsRecipeText source = new OptionsRecipeText();
            source.UpdateOptionsRecipeText(newValue);
            Reset();
            optionsRecipeText.UpdateOptionsRecipeText(source);
        }
        public void Reset()
        {
            optionsRecipeText.Clear();
        }
    }
}
