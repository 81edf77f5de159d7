// Stand-in for System.Data.OleDb with the Jet provider, which runs on Windows only. It holds only the
// members the library calls and hands the work to SQLite (Microsoft.Data.Sqlite): the project
// database is a SQLite file, named by the Data Source of the Jet connection string. Jet SQL runs as
// written: "?" placeholders take the parameters by position, a bare Default column name is
// bracketed, and LONG or INTEGER columns read back as Int32.
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        BigInt,
        Boolean,
        Char,
        DBTimeStamp,
        Decimal,
        Double,
        Integer,
        LongVarChar,
        SmallInt,
        TinyInt,
        UnsignedBigInt,
        UnsignedInt,
        UnsignedSmallInt,
        VarChar,
        VarWChar,
    }

    public sealed class OleDbException : DbException
    {
        internal OleDbException(SqliteException exception) : base(exception.Message, exception)
        {
        }
    }

    public sealed class OleDbConnection
    {
        internal SqliteConnection sqlite;

        public OleDbConnection()
        {
        }

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// Only Data Source and Mode=Read are used; the Jet keys are accepted and left alone.
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// Calling Open on an open connection replaces the SQLite connection here, whereas the
        /// public OleDbConnection throws InvalidOperationException.
        /// </summary>
        public void Open()
        {
            DbConnectionStringBuilder jet = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
            object mode;
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder
            {
                DataSource = (string)jet["Data Source"],
                Mode = jet.TryGetValue("Mode", out mode) && "Read".Equals(mode) ? SqliteOpenMode.ReadOnly : SqliteOpenMode.ReadWrite,
                Pooling = false,
            };
            sqlite = new SqliteConnection(builder.ConnectionString);
            try
            {
                sqlite.Open();
            }
            catch (SqliteException exception)
            {
                sqlite = null;
                throw new OleDbException(exception);
            }
        }

        public void Close()
        {
            if (sqlite != null)
            {
                sqlite.Dispose();
                sqlite = null;
            }
        }

        /// <summary>
        /// On a closed connection this throws NullReferenceException here, where the public class
        /// throws InvalidOperationException.
        /// </summary>
        public OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction(sqlite.BeginTransaction());
        }
    }

    public sealed class OleDbTransaction
    {
        internal readonly SqliteTransaction sqlite;

        internal OleDbTransaction(SqliteTransaction transaction)
        {
            sqlite = transaction;
        }

        public void Commit()
        {
            sqlite.Commit();
        }

        public void Rollback()
        {
            sqlite.Rollback();
        }
    }

    public sealed class OleDbParameter
    {
        /// <summary>
        /// The OleDbType and size are ignored here, unlike the public OleDbParameter, which keeps
        /// them. SQLite takes the type from the value through AddWithValue.
        /// </summary>
        public OleDbParameter(string name, OleDbType dataType)
        {
            ParameterName = name;
        }

        public OleDbParameter(string name, OleDbType dataType, int size) : this(name, dataType)
        {
        }

        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    public sealed class OleDbCommand
    {
        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public OleDbCommand(string cmdText, OleDbConnection connection, OleDbTransaction transaction) : this(cmdText, connection)
        {
            Transaction = transaction;
        }

        public string CommandText { get; set; }
        /// <summary>
        /// CommandType is stored but never read here, while the public OleDbCommand uses it to run
        /// table names and stored procedures.
        /// </summary>
        public CommandType CommandType { get; set; }
        public OleDbConnection Connection { get; set; }
        public OleDbTransaction Transaction { get; set; }
        public List<OleDbParameter> Parameters { get; } = new List<OleDbParameter>();

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(Run(command => command.ExecuteReader()));
        }

        public int ExecuteNonQuery()
        {
            return Run(command => command.ExecuteNonQuery());
        }

        public object ExecuteScalar()
        {
            using (OleDbDataReader reader = ExecuteReader())
            {
                return reader.Read() ? reader.GetValue(0) : null;
            }
        }

        private T Run<T>(Func<SqliteCommand, T> execute)
        {
            SqliteCommand command = Connection.sqlite.CreateCommand();
            command.CommandText = ToSqlite(CommandText);
            command.Transaction = Transaction == null ? null : Transaction.sqlite;
            for (int i = 0; i < Parameters.Count; i++)
            {
                command.Parameters.AddWithValue("@p" + i, Parameters[i].Value ?? DBNull.Value);
            }
            try
            {
                return execute(command);
            }
            catch (SqliteException exception)
            {
                throw new OleDbException(exception);
            }
        }

        /// <summary>
        /// Numbers the "?" placeholders @p0, @p1, ... in order and brackets a bare Default; text in
        /// quotes or brackets is kept as it is.
        /// </summary>
        private static string ToSqlite(string sJet)
        {
            StringBuilder sql = new StringBuilder();
            int nPlaceholder = 0;
            for (int i = 0; i < sJet.Length; i++)
            {
                char c = sJet[i];
                if (c == '\'' || c == '"' || c == '[')
                {
                    int iEnd = sJet.IndexOf(c == '[' ? ']' : c, i + 1);
                    iEnd = iEnd < 0 ? sJet.Length - 1 : iEnd;
                    sql.Append(sJet, i, iEnd - i + 1);
                    i = iEnd;
                }
                else if (c == '?')
                {
                    sql.Append("@p").Append(nPlaceholder++);
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int iEnd = i;
                    while (iEnd < sJet.Length && (char.IsLetterOrDigit(sJet[iEnd]) || sJet[iEnd] == '_'))
                    {
                        iEnd++;
                    }
                    string sWord = sJet.Substring(i, iEnd - i);
                    sql.Append(sWord.Equals("Default", StringComparison.OrdinalIgnoreCase) ? "[" + sWord + "]" : sWord);
                    i = iEnd - 1;
                }
                else
                {
                    sql.Append(c);
                }
            }
            return sql.ToString();
        }
    }

    public sealed class OleDbDataReader : IDisposable
    {
        internal readonly SqliteDataReader sqlite;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            sqlite = reader;
        }

        public object this[int ordinal]
        {
            get { return GetValue(ordinal); }
        }

        public object this[string name]
        {
            get { return GetValue(GetOrdinal(name)); }
        }

        public int GetOrdinal(string name)
        {
            return sqlite.GetOrdinal(name);
        }

        public bool Read()
        {
            return sqlite.Read();
        }

        /// <summary>
        /// SQLite gives Int64 for every integer; a column declared LONG or INTEGER (Jet's Long
        /// Integer) gives Int32 as under Jet.
        /// </summary>
        public object GetValue(int ordinal)
        {
            object value = sqlite.GetValue(ordinal);
            string sType = sqlite.GetDataTypeName(ordinal).ToUpperInvariant();
            if (value is long && (sType == "LONG" || sType == "INTEGER"))
            {
                return Convert.ToInt32(value);
            }
            return value;
        }

        public double GetDouble(int ordinal)
        {
            return sqlite.GetDouble(ordinal);
        }

        public int GetInt32(int ordinal)
        {
            return sqlite.GetInt32(ordinal);
        }

        public string GetString(int ordinal)
        {
            return sqlite.GetString(ordinal);
        }

        public void Close()
        {
            sqlite.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }

    public sealed class OleDbDataAdapter
    {
        private readonly OleDbCommand command;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            command = new OleDbCommand(selectCommandText, selectConnection);
        }

        /// <summary>
        /// Fills a table named "Table"; a closed connection is opened for the fill and closed after.
        /// </summary>
        public int Fill(DataSet dataSet)
        {
            bool bOpen = command.Connection.sqlite != null;
            if (!bOpen)
            {
                command.Connection.Open();
            }
            try
            {
                // A second Fill into the same DataSet throws here because the name "Table" already
                // exists. The public adapter fills the existing table instead.
                DataTable table = dataSet.Tables.Add("Table");
                using (OleDbDataReader reader = command.ExecuteReader())
                {
                    table.Load(reader.sqlite);
                }
                return table.Rows.Count;
            }
            finally
            {
                if (!bOpen)
                {
                    command.Connection.Close();
                }
            }
        }
    }
}
