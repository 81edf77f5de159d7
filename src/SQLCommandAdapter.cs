/*
 * Static helpers for Jet OLE DB access: building connection strings and connections from a
 * database file path, creating commands and adapters, and running non-query and scalar commands.
 * Overloads that take a path open and close their own connection. Those that take a connection
 * leave opening and closing to the caller, except ExcuteScalar with a connection, which opens and
 * closes the one passed. Depending on the overload, a failure is stored in the per-thread
 * m_LastError and m_LastMessage fields, written to the trace with -1 returned, or left to
 * propagate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;

namespace BelneLia.BatchPlus.Operations.Configuration
{
    public class SQLCommandAdapter
    {
        /// <summary>
        /// Kept per thread; only the dbPath and ExcuteScalar overloads set these, clearing them
        /// first, so afterwards they tell whether that call failed.
        /// </summary>
        [ThreadStatic]
        public static string m_LastMessage = "";
        /// <summary>
        /// Null after a successful call of those overloads; otherwise holds the caught exception.
        /// </summary>
        [ThreadStatic]
        public static OleDbException m_LastError = null;
        /// <summary>
        /// The connection is returned unopened; the caller opens and disposes of it.
        /// </summary>
        public static OleDbConnection CreateConnection(string dbPath)
        {
            return new OleDbConnection(GenerateConnectionString(dbPath));
        }

        public static OleDbConnection CreateReadOnlyConnection(string dbPath)
        {
            return new OleDbConnection(GenerateReadOnlyConnectionString(dbPath));
        }

        /// <summary>
        /// Each call names a new system database file in the database's own folder: the GUID digits
        /// without dashes plus ".mdw", so no two calls share that file name. DirectoryName has no
        /// trailing separator, which is why one is inserted.
        /// </summary>
        public static string GenerateConnectionString(string dbPath)
        {
            FileInfo fileInfo = new FileInfo(dbPath);
            string runningGuid = Guid.NewGuid().ToString().Replace("-", string.Empty) + ".mdw";

            string connectionString =
                "Provider=Microsoft.Jet.OLEDB.4.0;" +
                "Data Source=" + dbPath +
                "; Persist Security Info=True; Jet OLEDB:Database Password=<database-password>" +
                string.Format("; Jet OLEDB:System Database={0}{1}{2}", fileInfo.DirectoryName, Path.DirectorySeparatorChar, runningGuid);
            return connectionString;
        }

        /// <summary>
        /// Builds the same string as above plus Mode=Read; here the system database name is the
        /// bare GUID digits with no extension.
        /// </summary>
        public static string GenerateReadOnlyConnectionString(string dbPath)
        {
            FileInfo fileInfo = new FileInfo(dbPath);
            string runningGuid = Guid.NewGuid().ToString().Replace("-", string.Empty); // Guid is used to ensure there are no file write conflicts

            string connectionString =
                "Provider=Microsoft.Jet.OLEDB.4.0;" +
                "Data Source=" + dbPath +
                "; Mode=Read; Persist Security Info=True; Jet OLEDB:Database Password=<database-password>" +
                string.Format("; Jet OLEDB:System Database={0}{1}{2}", fileInfo.DirectoryName, Path.DirectorySeparatorChar, runningGuid);
                
            return connectionString;
        }

        /// <summary>
        /// Clears the new command's parameters before adding, and a null array adds none. OleDb
        /// binds "?" placeholders by position, so the array order must match the command text.
        /// </summary>
        public static OleDbCommand CreateCommand(OleDbConnection connection, string name, CommandType type, OleDbParameter[] parameters)
        {
            OleDbCommand command = new OleDbCommand(name, connection);
            command.CommandType = type;
            command.Parameters.Clear();

            if (parameters != null)
            {
                command.Parameters.AddRange(parameters);
            }
            return command;
        }

        public static OleDbCommand CreateCommand(OleDbConnection connection, string commandString)
        {
            return new OleDbCommand(commandString, connection);
        }

        public static OleDbDataAdapter CreateDataAdapter(OleDbConnection connection, string commandString)
        {
            return new OleDbDataAdapter(commandString, connection);

        }

        /// <summary>
        /// Points the command at the given connection before running it; the connection must
        /// already be open, and the caller closes the returned reader.
        /// </summary>
        public static OleDbDataReader ExecuteReader(OleDbConnection connection, OleDbCommand command)
        {
            command.Connection = connection;
            return command.ExecuteReader();

        }

        /// <summary>
        /// Fills a new DataSet from the adapter alone; a DataAdapter opens and closes its own
        /// connection when that connection is closed.
        /// </summary>
        public static DataSet ExecuteDataSet(OleDbDataAdapter connection, OleDbDataAdapter adapter)
        {
            DataSet dataSet = new DataSet();
            adapter.Fill(dataSet);
            return dataSet;
        }

        /// <summary>
        /// Execute an OleDbCommand (that returns no resultset).
        /// </summary>
        /// <param name="dbPath"></param>
        /// <param name="command">The query part</param>
        /// <returns></returns>
        public static int ExcuteNonQuery(string dbPath, string command)
        {
            OleDbConnection connection = CreateConnection(dbPath);
            OleDbCommand oleDbCommand = new OleDbCommand(command, connection);
            int updatedRows = -1;
            m_LastError = null;
            m_LastMessage = "";
            // The connection is created and disposed of here. An OleDbException is stored in
            // m_LastError and -1 is returned, so callers can tell a failure from zero rows affected.
            try
            {
                connection.Open();
                updatedRows = oleDbCommand.ExecuteNonQuery();
            }
            catch (OleDbException oleDbException)
            {
                m_LastError = oleDbException;
                m_LastMessage = oleDbException.Message;
            }
            finally
            {
                connection.Close();
            }
            return updatedRows;
        }

        /// <summary>
        /// Execute an OleDbCommand (that returns no resultset).
        /// </summary>
        /// <param name="dbPath"></param>
        /// <param name="command">The query part</param>
        /// <param name="parameters">The parameters to bind the query</param>
        /// <returns></returns>
        public static int ExcuteNonQuery(string dbPath, string command, OleDbParameter[] parameters)
        {
            // Unlike the overload above, this one catches nothing: an OleDbException propagates
            // after the connection is closed, and the last-error fields keep their previous
            // values. A null parameters array raises ArgumentNullException from AddRange.
            OleDbConnection connection = CreateConnection(dbPath);
            OleDbCommand oleDbCommand = new OleDbCommand(command, connection);
            oleDbCommand.Parameters.AddRange(parameters);
            int updatedRows = 0;
            try
            {
                connection.Open();
                updatedRows = oleDbCommand.ExecuteNonQuery();
            }
            finally
            {
                connection.Close();
            }
            return updatedRows;
        }

        /// <summary>
        /// This overload and the three below do no opening, closing or catching; the connection
        /// must be open, and any transaction passed must belong to that connection.
        /// </summary>
        public static int ExcuteNonQuery(OleDbConnection connection, string command)
        {
            OleDbCommand oleDbCommand = new OleDbCommand(command, connection);
            return oleDbCommand.ExecuteNonQuery();
        }

        public static int ExcuteNonQuery(OleDbConnection connection, OleDbTransaction transaction, string command)
        {
            OleDbCommand oleDbCommand = new OleDbCommand(command, connection, transaction);
            return oleDbCommand.ExecuteNonQuery();
        }

        public static int ExcuteNonQuery(OleDbConnection connection, string command, OleDbParameter[] parameters)
        {
            OleDbCommand oleDbCommand = new OleDbCommand(command, connection);
            oleDbCommand.Parameters.AddRange(parameters);
            return oleDbCommand.ExecuteNonQuery();
        }

        public static int ExcuteNonQuery(OleDbConnection connection, OleDbTransaction transaction, string command, OleDbParameter[] parameters)
        {
            OleDbCommand oleDbCommand = new OleDbCommand(command, connection, transaction);
            oleDbCommand.Parameters.AddRange(parameters);
            return oleDbCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Starts and commits a transaction (rolls back in case of problems).
        /// Please note: If your datatable has no primary key it won't work -  you'll get
        /// an InvalidCastException: The column 0 - type String in the SqlParameterCollection does not match the expected type Int32
        /// containing fields has a parameter name with wrong case - you can't have two parameters for the same db column with different casings)
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="command"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static int ExcuteNonQueryWithTransaction(OleDbConnection connection, string command, OleDbParameter[] parameters)
        {
            // Returns -1 when an OleDbException occurs; the transaction is then rolled back, and
            // any error from the rollback itself is ignored. The connection must already be open,
            // because BeginTransaction needs an open connection.
            int updatedRows = -1;
            OleDbTransaction transaction = null;
            try
            {
                // start transaction
                transaction = connection.BeginTransaction();
                OleDbCommand oleDbCommand = new OleDbCommand(command, connection, transaction);
                oleDbCommand.Parameters.AddRange(parameters);
                updatedRows = oleDbCommand.ExecuteNonQuery();
                // Commit runs only after ExecuteNonQuery succeeds, so a failed command is never
                // committed.
                transaction.Commit();
            }
            catch (OleDbException oleDbException)
            {
                Trace.WriteLine(oleDbException.Message);
                try
                {
                    if (transaction != null)
                        transaction.Rollback();
                }
                catch
                {
                }
            }
            return updatedRows;
        }

        /// <summary>
        /// The caller owns the transaction: this overload never commits it, but on an
        /// OleDbException it rolls it back and returns -1. A caller running several commands in one
        /// transaction must check for -1 before committing.
        /// </summary>
        public static int ExcuteNonQueryWithTransaction(OleDbConnection connection, string command, OleDbParameter[] parameters, OleDbTransaction transaction)
        {
            int updatedRows = -1;
            try
            {
                OleDbCommand oleDbCommand = new OleDbCommand(command, connection, transaction);
                oleDbCommand.Parameters.AddRange(parameters);
                updatedRows = oleDbCommand.ExecuteNonQuery();
            }
            catch (OleDbException oleDbException)
            {
                Trace.WriteLine(oleDbException.Message);
                try
                {
                    if (transaction != null)
                        transaction.Rollback();
                }
                catch
                {
                }
            }
            return updatedRows;
        }

        /// <summary>
        /// Opens the passed connection and closes it afterwards, so the connection must be passed
        /// in closed. On an OleDbException it returns null with the exception in m_LastError;
        /// ExecuteScalar also returns null when the query yields no rows, so m_LastError tells the
        /// two apart.
        /// </summary>
        public static object ExcuteScalar(OleDbConnection connection, string command)
        {
            OleDbCommand oleDbCommand = new OleDbCommand(command, connection);

            object returnObj = null;
            m_LastError = null;
            m_LastMessage = "";
            try
            {
                connection.Open();
                returnObj = oleDbCommand.ExecuteScalar();
            }
            catch (OleDbException oleDbException)
            {
                m_LastError = oleDbException;
                m_LastMessage = oleDbException.Message;
            }
            finally
            {
                connection.Close();
            }

            return returnObj;
        }

        /// <summary>
        /// Builds its own connection from the path; otherwise works like the overload above.
        /// </summary>
        public static object ExcuteScalar(string dbPath, string command)
        {
            OleDbConnection connection = CreateConnection(dbPath);
            OleDbCommand oleDbCommand = new OleDbCommand(command, connection);

            object returnObj = null;
            m_LastError = null;
            m_LastMessage = "";
            try
            {
                connection.Open();
                returnObj = oleDbCommand.ExecuteScalar();
            }
            catch (OleDbException oleDbException)
            {
                m_LastError = oleDbException;
                m_LastMessage = oleDbException.Message;
            }
            finally
            {
                connection.Close();
            }

            return returnObj;
        }

    }
}
