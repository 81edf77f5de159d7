/*
 * These tests run SQLCommandAdapter against a new database that TestEnvironment.NewProject builds
 * for each test from the shipped schema. Statements are made with SQLHelper, and the tests check
 * the adapter's return values. A failing statement returns -1 or null. The error is kept in the
 * static m_LastError and m_LastMessage, which each test clears before it checks them. Transactions
 * are checked for both commit and rollback, and a DataSet is filled through a data adapter.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Xunit;

namespace BelneLia.BatchPlus.Operations.Configuration.Tests
{
    public class SQLCommandAdapterTests
    {
        private const string CountBands = "SELECT COUNT(*) FROM [PREFER-ResultRounding]";

        /// <summary>
        /// Builds one rounding band from text values that CreateParameter converts to each column's
        /// type; a null text becomes DBNull.
        /// </summary>
        private static OleDbParameter[] Band(string sUpperLimit, string sType, string sPrecision)
        {
            return new[] { SQLHelper.CreateParameter("[UpperLimit]", OleDbType.Double, sUpperLimit), SQLHelper.CreateParameter("[Type]", OleDbType.VarWChar, sType), SQLHelper.CreateParameter("[Precision]", OleDbType.Integer, sPrecision) };
        }

        [Fact]
        public void ParametersAreBoundInOrderAndReadBack()
        {
            ABPDProjectNamesLocations project = TestEnvironment.NewProject();
            OleDbParameter[] band = Band("10", null, "2");

            Assert.Equal(1, SQLCommandAdapter.ExcuteNonQuery(project.FullPathProject, SQLHelper.CreateInsertSQL("[PREFER-ResultRounding]", band), band));
            // Precision was bound from the text "2", and it reads back as the integer 2.
            Assert.Equal(2, SQLCommandAdapter.ExcuteScalar(project.FullPathProject, "SELECT [Precision] FROM [PREFER-ResultRounding]"));

            OleDbConnection connection = SQLCommandAdapter.CreateReadOnlyConnection(project.FullPathProject);
            connection.Open();
            OleDbDataReader reader = SQLCommandAdapter.ExecuteReader(connection, SQLCommandAdapter.CreateCommand(connection, "SELECT * FROM [PREFER-ResultRounding]"));
            Assert.True(reader.Read());
            // The variable starts as a non-null value so that the assertion below proves GetValue
            // overwrites it with null for a DBNull column.
            object data = "";
            SQLHelper.GetValue(reader, "Type", ref data);
            Assert.Null(data);
            double? dUpperLimit;
            SQLHelper.GetValue(reader, reader.GetOrdinal("UpperLimit"), out dUpperLimit);
            Assert.Equal(10, dUpperLimit);
            long? nType;
            // A null column read into a nullable long gives null rather than throwing.
            SQLHelper.GetValue(reader, reader.GetOrdinal("Type"), out nType);
            Assert.Null(nType);
            SQLHelper.Close(connection, reader);
        }

        [Fact]
        public void AFailingStatementIsKeptAsTheLastError()
        {
            ABPDProjectNamesLocations project = TestEnvironment.NewProject();
            // m_LastError is static and shared, so it is cleared before each check that depends on
            // it.
            SQLCommandAdapter.m_LastError = null;

            // A statement that fails without parameters returns -1 and records the error and its
            // message.
            Assert.Equal(-1, SQLCommandAdapter.ExcuteNonQuery(project.FullPathProject, "DELETE FROM NoSuchTable"));
            Assert.NotNull(SQLCommandAdapter.m_LastError);
            Assert.Contains("no such table", SQLCommandAdapter.m_LastMessage);

            SQLCommandAdapter.m_LastError = null;
            // A connection to a file that does not exist makes ExcuteScalar return null and set
            // m_LastError.
            Assert.Null(SQLCommandAdapter.ExcuteScalar(SQLCommandAdapter.CreateConnection(project.FullPathProject + ".missing"), CountBands));
            Assert.NotNull(SQLCommandAdapter.m_LastError);
            // An empty result also returns null, but it leaves m_LastError unset, which is how it
            // differs from a failure.
            Assert.Null(SQLCommandAdapter.ExcuteScalar(project.FullPathProject, "SELECT [Precision] FROM [PREFER-ResultRounding]"));
            Assert.Null(SQLCommandAdapter.m_LastError);

            OleDbParameter[] band = Band("1", "Decimal Place", "1");
            // An insert with parameters into a table that does not exist throws an OleDbException
            // rather than returning -1.
            Assert.Throws<OleDbException>(() => SQLCommandAdapter.ExcuteNonQuery(project.FullPathProject, SQLHelper.CreateInsertSQL("NoSuchTable", band), band));
        }

        [Fact]
        public void TransactionsCommitOrRollBack()
        {
            ABPDProjectNamesLocations project = TestEnvironment.NewProject();
            OleDbConnection connection = SQLCommandAdapter.CreateConnection(project.FullPathProject);
            OleDbParameter[] band = Band("10", "Decimal Place", "2");
            string sInsert = SQLHelper.CreateInsertSQL("[PREFER-ResultRounding]", band);
            connection.Open();

            Assert.Equal(1, SQLCommandAdapter.ExcuteNonQueryWithTransaction(connection, sInsert, band));
            Assert.Equal(-1, SQLCommandAdapter.ExcuteNonQueryWithTransaction(connection, SQLHelper.CreateInsertSQL("NoSuchTable", band), band));

            OleDbTransaction transaction = connection.BeginTransaction();
            Assert.Equal(1, SQLCommandAdapter.ExcuteNonQueryWithTransaction(connection, sInsert, band, transaction));
            // The failure rolls back the transaction that was passed in, undoing the insert above
            // and freeing the connection for the next BeginTransaction.
            Assert.Equal(-1, SQLCommandAdapter.ExcuteNonQueryWithTransaction(connection, "DELETE FROM NoSuchTable", new OleDbParameter[0], transaction));

            transaction = connection.BeginTransaction();
            // Only one row has Precision 2 at this point, which confirms that the insert at the
            // start of the previous transaction was undone.
            Assert.Equal(1, SQLCommandAdapter.ExcuteNonQuery(connection, transaction, "DELETE FROM [PREFER-ResultRounding] WHERE [Precision] = ?", new[] { SQLHelper.CreateParameter("p", OleDbType.Integer, "2") }));
            SQLHelper.RollBack(transaction);
            // The trace is 1 committed row, then the delete rolled back, then this insert, giving
            // 2 rows.
            Assert.Equal(1, SQLCommandAdapter.ExcuteNonQuery(connection, sInsert, band));
            connection.Close();

            // ExcuteScalar works on the closed connection, so it opens the connection itself.
            Assert.Equal(2, SQLCommandAdapter.ExcuteScalar(connection, CountBands));
        }

        [Fact]
        public void ADataSetIsFilledThroughTheAdapter()
        {
            ABPDProjectNamesLocations project = TestEnvironment.NewProject();
            TestEnvironment.InsertBand(project, 10, "Decimal Place", 2);
            TestEnvironment.InsertBand(project, 100, "Significant Digits", 3);
            OleDbConnection connection = SQLCommandAdapter.CreateConnection(project.FullPathProject);

            // The WHERE clause Precision = 3 keeps only the "Significant Digits" band.
            OleDbDataAdapter adapter = SQLCommandAdapter.CreateDataAdapter(connection, SQLHelper.CreateSelectSQL("[PREFER-ResultRounding]", new[] { "[Type]" }, "[Precision]", 3));
            // A null first argument is accepted, and the adapter's own connection fills the
            // DataSet.
            DataSet dataSet = SQLCommandAdapter.ExecuteDataSet(null, adapter);

            Assert.Equal("Significant Digits", ((DataRow)Assert.Single(dataSet.Tables[0].Rows))["Type"]);
        }
    }
}
