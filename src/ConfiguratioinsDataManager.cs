/*
 * Reads configurator settings from a project's database through one lazily created shared
 * instance. Each public reader points the single OleDbConnection at the project file named by a
 * location, opens it, runs its queries and closes it before returning, so calls must not overlap
 * on that instance. GetRecipeTextOptions turns name/value rows into an options object.
 * GetABPDPrefernces gathers the default range and comment type IDs and the rounding rules through
 * private helpers that expect the connection to be open already. Database errors go to the error
 * reporter, and the partly filled result is still returned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.OleDb;


namespace BelneLia.BatchPlus.Operations.Configuration
{
    /// <summary>
    /// This class is used to manage the configurator settings which may change with different configurations.
    /// </summary>
    public class ConfiguratioinsDataManager
    {

        private static ConfiguratioinsDataManager singleton;
        /// <summary>
        /// Every call reuses this one connection; its connection string is replaced on each call,
        /// which also yields a new system database file name each time.
        /// </summary>
        private OleDbConnection connection;

        private ConfiguratioinsDataManager()
        {
            connection = new OleDbConnection();
        }

        /// <summary>
        /// Creates the instance on the first call; later calls return that same instance.
        /// </summary>
        public static ConfiguratioinsDataManager GetSingleton()
        {
            if (singleton == null)
            {
                singleton = new ConfiguratioinsDataManager();
            }
            return singleton;
        }

        /// <summary>
        /// Read text recipes options from Database
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public OptionsRecipeText GetRecipeTextOptions(ABPDProjectNamesLocations location)
        {
            OptionsRecipeText options = new OptionsRecipeText();
            connection.ConnectionString = SQLCommandAdapter.GenerateConnectionString(location.FullPathProject);
            OleDbDataReader rdr = null;
            try
            { 
                connection.Open();
                OleDbCommand cmd = new OleDbCommand("SELECT [Value],[Options] FROM [TextRecipeOptions]", connection);

                rdr = cmd.ExecuteReader();
                int valueColumn = rdr.GetOrdinal("Value");
                int optionsColumn = rdr.GetOrdinal("Options");
                while (rdr.Read())
                {
                    // Each row names an option in Options and gives an integer in Value, cast
                    // directly to int; any Value above zero counts as on, and option names not
                    // listed below are skipped.
                    int intValue = (int)rdr[valueColumn];
                    string optionTypeStr = (string)rdr[optionsColumn];
                    switch (optionTypeStr)
                    {
                        case "Ranges":
                            options.ShowRanges = (intValue > 0);
                            break;
                        case "RangeTypeID":
                            // RangeTypeID and CommentTypeID rows may repeat; each adds its Value
                            // as a key with a flag that is true when the ID is above zero, so a
                            // row with Value 3 adds 3 mapped to true.
                            options.RangeOptions.Add(intValue, (intValue > 0));
                            break;
                        case "Comments":
                            options.ShowComments = (intValue > 0);
                            break;
                        case "CommentTypeID":
                            options.CommentOptions.Add(intValue, (intValue > 0));
                            break;
                        case "Separations":
                            options.SeparationOptions = (intValue > 0);
                            break;
                        case "Utilities":
                            options.UtilityOptions = (intValue > 0);
                            break;
                        case "VentCondenser":
                            options.VentCondenserOptions = (intValue > 0);
                            break;
                        case "RoundValues":
                            options.ShowRoundingValues = (intValue > 0);
                            break;
                        case "MeasuredValues":
                            options.MeasuredValueOptions = (intValue > 0);
                            break;
                        case "AddSpace":
                            options.AddSpace = (intValue > 0);
                            break;
                    }

                }
            }
            catch(OleDbException exception)
            {
                // Only OleDbException is caught; options read before the failure stay set and are
                // still returned.
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString(ResourceKey.DALError), BelneLia.BatchPlus.ErrorReporter.ErrorLevel.Error, exception.ToString(), true, false, false);
            }
            finally
            {
                // Closes the connection, then the reader, which is still null if opening or
                // executing failed.
                SQLHelper.Close(connection, rdr);
            }


            return options;
        }

        public ABPDPrefernces GetABPDPrefernces(ABPDProjectNamesLocations location) {
            ABPDPrefernces preferences = new ABPDPrefernces();
            connection.ConnectionString = SQLCommandAdapter.GenerateConnectionString(location.FullPathProject);
            try {
                connection.Open();
                // The three helpers run in this order on the one open connection, each with its
                // own reader. If one throws an OleDbException, values set before it remain and the
                // rest keep the defaults from the constructor.
                preferences.DefaultRangeTypeID = GetDefaultRangeTypeIDWhenConnectionOpened();
                preferences.DefalutCommentTypeID = this.GetDefaultCommentTypeIDWhenConnectionOpened();
                List<RoundingConfiguration> roundingList = GetRoundingResultWhenConnectionOpened();
                preferences.RoundingList.AddRange(roundingList);
            }
            catch (OleDbException exception)
            {
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString(ResourceKey.DALError), BelneLia.BatchPlus.ErrorReporter.ErrorLevel.Error, exception.ToString(), true, false, false);
            }
            finally {
                connection.Close();
            }
            return preferences;
        }

        /// <summary>
        /// Requires the connection to be open. Rows come back sorted by UpperLimit ascending, and
        /// the list keeps that order: for rows (10, "Decimal Place", 2) and (1000, "Significant
        /// Digits", 3), the entry for 10 is first.
        /// </summary>
        private List<RoundingConfiguration> GetRoundingResultWhenConnectionOpened() {
            List<RoundingConfiguration> roundingList = new List<RoundingConfiguration>();
            
            OleDbCommand cmd = new OleDbCommand("SELECT [UpperLimit],[Type],[Precision] FROM [PREFER-ResultRounding] ORDER BY [UpperLimit]", connection);
            using (OleDbDataReader rdr = cmd.ExecuteReader()) {
                int upperLimit = rdr.GetOrdinal("UpperLimit");
                int type = rdr.GetOrdinal("Type");
                int precision = rdr.GetOrdinal("Precision");

                while (rdr.Read())
                {
                    RoundingConfiguration roundingResult = new RoundingConfiguration();
                    roundingResult.UperLimit = rdr.GetDouble(upperLimit);
                    roundingResult.Precision = rdr.GetInt32(precision);
                    // A Type text other than the two below leaves Type at the enum's default
                    // value, and the entry is still added.
                    switch (rdr.GetString(type))
                    {
                        case "Significant Digits":
                            roundingResult.Type = RoundingType.SignificantDigits;
                            break;
                        case "Decimal Place":
                            roundingResult.Type = RoundingType.DecimalPlace;
                            break;
                    }
                    roundingList.Add(roundingResult);
                }
            }
            return roundingList;
        }

        /// <summary>
        /// Returns GeneralRangeID (2) when no row is marked default; when several are, the last one
        /// read wins.
        /// </summary>
        private int GetDefaultRangeTypeIDWhenConnectionOpened() {
            int rangeTypeID = ABPDPrefernces.GeneralRangeID;
            OleDbCommand cmd = new OleDbCommand("select RangeTypeID from TblRangeLibrary where Default = true", connection);
            using (OleDbDataReader rdr = cmd.ExecuteReader()) {
                while (rdr.Read()) {
                    rangeTypeID = Convert.ToInt32(rdr["RangeTypeID"]);
                }
            }
            return rangeTypeID;
        }

        /// <summary>
        /// Follows the range lookup's rule: GeneralCommentTypeID (1) when no row is marked default,
        /// otherwise the last row read.
        /// </summary>
        private int GetDefaultCommentTypeIDWhenConnectionOpened() {
            int commentTypeID = ABPDPrefernces.GeneralCommentTypeID;
            OleDbCommand cmd = new OleDbCommand("select CommentTypeID from TblCommentLibrary where Default = true", connection);
            using (OleDbDataReader rdr = cmd.ExecuteReader())
            {
                while (rdr.Read())
                {
                    commentTypeID = Convert.ToInt32(rdr["CommentTypeID"]);
                }
            }
            return commentTypeID;
        }
    }
}
