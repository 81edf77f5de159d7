using System;
using System.Data.OleDb;
using System.Linq;
using System.Text;

namespace BelneLia.BatchPlus.Operations.Configuration
{
    /// <summary>
    /// This class is a Help class for Generate insertion / update SQL string and create SQL parameters.
    /// It is better to use this help class to access DB wihtout any information about specific table
    /// </summary>
    public class SQLHelper
    {

        /// <summary>
        /// Cratea a database parameter. The key is the parameterName should be as same as the SQL statement in INSERT, UPDATE and SELECT statement!!!
        ///  INSERT INTO TABLE (KeyName) VALUES ([@KeyName]);
        ///  SELECT [@KeyName] From Table
        ///  UPDATE TABLE SET [@KeyName] = @[KeyName]
        /// </summary>
        /// <param name="parameterName"></param>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static OleDbParameter CreateParameter(string parameterName,OleDbType type, object value) {
            OleDbParameter parameter = new OleDbParameter(parameterName, type);
            parameter.Value = value;
            // Null becomes DBNull.Value, because OleDb needs DBNull rather than null to send SQL
            // NULL.
            if (value == null){
                parameter.Value = DBNull.Value;
            }
            return parameter;
        }

        /// <summary>
        /// Cratea a database parameter. The key is the parameterName should be as same as the SQL statement in INSERT, UPDATE and SELECT statement!!!
        ///  INSERT INTO TABLE (KeyName) VALUES ([@KeyName]);
        ///  SELECT [@KeyName] From Table
        ///  UPDATE TABLE SET [@KeyName] = @[KeyName]
        /// </summary>
        public static OleDbParameter CreateParameter(string parameterName, OleDbType type, int size, object value)  
        {
            OleDbParameter parameter = new OleDbParameter(parameterName, type, size);
            parameter.Value = value;
            if (value == null)
            {
                parameter.Value = DBNull.Value;
            }
            return parameter;
        }

        /// <summary>
        /// Create a parameter with OleDbType
        /// </summary>
        /// <param name="parameterName"></param>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static OleDbParameter CreateParameter(string parameterName, OleDbType type, string value)
        {
            object valueObject = null;
            if (value != null)
            {
                // A null or empty string becomes DBNull. Text that will not convert, such as "abc"
                // for Integer, throws FormatException. An unlisted type becomes DBNull.
                valueObject = ConvertToDatabaseValue(type, value);
            }
            return CreateParameter(parameterName, type, valueObject);
        }

        // helper functions to get value from an OleDbDataReader
        public static void GetValue(OleDbDataReader reader, string colName, ref object data)
        {
            data = null;
            // A database NULL comes back as C# null so callers test only for null.
            object tempData = reader[colName];
            if (!(Convert.IsDBNull(tempData)))
            {
                data = tempData;
            }
        }
        public static void GetValue(OleDbDataReader reader, int colOrdinal, ref object data)
        {
            data = null;
            object tempData = reader.GetValue(colOrdinal);
            if (!(Convert.IsDBNull(tempData)))
            {
                data = tempData;
            }
        }

        public static void GetValue(OleDbDataReader reader, int colOrdinal, out double? value)
        {
            value = null;
            object obj = null;
            SQLHelper.GetValue(reader, colOrdinal, ref obj);
            // The conversion goes through the shared LanguageManager instance, so it follows
            // whatever number format that class uses internally.
            LanguageManager languageManager = LanguageManager.GetLanguageManagerSingleton(null);
            value = languageManager.ConvertInternalToDouble(obj);
        }

        public static void GetValue(OleDbDataReader reader, int colOrdinal, out long? value)
        {
            value = null;
            object obj = null;
            SQLHelper.GetValue(reader, colOrdinal, ref obj);
            LanguageManager languageManager = LanguageManager.GetLanguageManagerSingleton(null);
            value = languageManager.ConvertInternalToLong(obj);
        }

        /// <summary>
        /// Create Select statement with empty where clause
        /// There is no "Where" keyword showing in the generated sql string
        /// </summary>
        public static string CreateSelectSQL(string tableName)
        {
            return CreateSelectSQL(tableName, null, null, null);
        }

        /// <summary>
        /// Create Select statement with empty where clause. If selectionFieldArray is nully or empty, "Select *" will be used in the generated sql string.
        /// otherwise "Select {selectionFieldArray}" will be used.
        /// There is no "Where" keyword showing in the generated sql string.
        /// </summary>
        public static string CreateSelectSQL(string tableName, string[] selectionFieldArray)
        {
            return CreateSelectSQL(tableName, selectionFieldArray, null, null);
        }

        /// <summary>
        /// Create Select statement. If selectionFieldArray is nully or empty, "Select *" will be used in the generated sql string.
        /// otherwise "Select {selectionFieldArray}" will be used.Currently only support one filter name
        /// If there is no matching ID object, "Where" keyword will not appear
        /// </summary>
        public static string CreateSelectSQL(string tableName, string[] selectionFieldArray, string filterName, params long[] IDArray)
        {
            // Field and table names are inserted as given, with no brackets or escaping, so a name
            // with spaces or a reserved word must already be bracketed.
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Select ");
            if (selectionFieldArray == null || selectionFieldArray.Length == 0)
            {
                sqlBuilder.Append(" * ");
            }
            else
            {
                bool first = true;
                foreach (string field in selectionFieldArray)
                {
                    if (first == false)
                    {
                        sqlBuilder.Append(" , ");
                    }
                    sqlBuilder.Append(field);
                    first = false;
                }

            }
            sqlBuilder.Append(" From ");
            sqlBuilder.Append(tableName);
            AppendConditionalSQL(sqlBuilder, filterName, IDArray);
            return sqlBuilder.ToString();
        }

        /// <summary>
        /// Create Delete statement. Currently only supports one conditional field. If there is no matching ID object,
        /// "Where" keyword will not appear
        /// </summary>
        public static string CreateDeleteSQL(string tableName, string filterName, params long[] IDArray)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("Delete From ");
            sqlBuilder.Append(tableName);
            AppendConditionalSQL(sqlBuilder, filterName, IDArray);
            return sqlBuilder.ToString();
        }

        /// <summary>
        /// Create database INSERT SQL statement, The key string is created by database parameter key name. if there is no field in the
        /// parameter array, a empty string will be returned. The datbase table name can not be empty.
        /// </summary>
        public static string CreateInsertSQL(string tableName, OleDbParameter[] parameterArray)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            string[] fieldArray = GenerateFieldArray(parameterArray);
            // With no parameters or no table name the result is an empty string, and executing
            // that fails, so check for it.
            if (fieldArray != null && fieldArray.Length > 0 && !string.IsNullOrEmpty(tableName))
            {
                sqlBuilder.Append("INSERT INTO ");
                sqlBuilder.Append(tableName);
                // Fix Issue 258677
                // We should not delete this part of code
                sqlBuilder.Append(" (");
                for (int i=0; i<fieldArray.Length-1; i++)
                {
                    sqlBuilder.Append(fieldArray[i]);
                    sqlBuilder.Append(", ");
                }
                sqlBuilder.Append(fieldArray[fieldArray.Length-1]);
                sqlBuilder.Append(" )");
                // End of fixing
                sqlBuilder.Append("VALUES(");
                // The placeholders are positional "?" marks, so the parameters must be added to
                // the command in this same array order.
                for (int i = 0; i < fieldArray.Length - 1; i++)
                {
                    sqlBuilder.Append("?, ");
                }
                sqlBuilder.Append("?);");
            }
            return sqlBuilder.ToString();
        }


        /// <summary>
        /// No WHERE clause is generated, so this statement updates every row unless the caller
        /// appends a condition and its "?" parameters after the SET parameters.
        /// </summary>
        public static string CreateUpdateSQL(string tableName, params OleDbParameter[] parameterArray)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            string[] fieldArray = GenerateFieldArray(parameterArray);
            if (fieldArray != null && fieldArray.Length > 0 && !string.IsNullOrEmpty(tableName))
            {
                sqlBuilder.Append("UPDATE ");
                sqlBuilder.Append(tableName);
                sqlBuilder.Append(" SET ");
                for (int i = 0; i < fieldArray.Length - 1; i++)
                {
                    sqlBuilder.Append(fieldArray[i]);
                    sqlBuilder.Append(" = ?, ");
                }
                sqlBuilder.Append(fieldArray[fieldArray.Length - 1]);
                sqlBuilder.Append(" = ?");
            }
            return sqlBuilder.ToString();
        }


        /// <summary>
        /// Generate an array by the key names of the array
        /// </summary>
        public static string[] GenerateFieldArray(OleDbParameter[] parameterArray)
        {
            if (parameterArray == null || parameterArray.Length == 0)
            {
                return null;
            }
            string[] returnArray = new string[parameterArray.Length];
            for (int i = 0; i < parameterArray.Length; i++)
            {
                // Entries are not checked for null; a null element throws NullReferenceException
                // here.
                returnArray[i] = parameterArray[i].ParameterName;
            }
            return returnArray;
        }
        /// <summary>
        /// call if attention, the reader will be closed
        /// </summary>
        public static void Close(OleDbConnection connection, OleDbDataReader reader) {
            // The connection is closed before the reader; a null connection throws before the
            // reader is reached.
            connection.Close();
            SQLHelper.Close(reader);
        }
        public static void Close(OleDbDataReader reader) {
            if (reader != null)
            {
                reader.Close();
            }
        }
        public static void RollBack(OleDbTransaction transaction)
        {
            if (transaction != null)
            {
                transaction.Rollback();
            }
        }

        private static object ConvertToDatabaseValue(OleDbType type, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            object valueObj = null;
            switch(type)
            {
                case  OleDbType.Boolean:
                    // "0" and "1" are turned into false and true; anything else must be "True" or
                    // "False", ignoring case, or a FormatException is thrown.
                    if (value.Equals("0") || value.Equals("1"))
                    {
                        valueObj = Convert.ToBoolean(Convert.ToByte(value));
                    }
                    else
                    {
                        valueObj = Convert.ToBoolean(value);
                    }
                    break;
                case OleDbType.Char:
                    // Convert.ToChar throws unless the string is exactly one character long.
                    valueObj = Convert.ToChar(value);
                    break;
                case OleDbType.VarChar:
                case OleDbType.LongVarChar:
                case OleDbType.VarWChar:
                    valueObj = value;
                    break;
                case OleDbType.Integer:
                    valueObj = Convert.ToInt32(value);
                    break;
                case OleDbType.Double:
                    valueObj = Convert.ToDouble(value);
                    break;
                case OleDbType.TinyInt:
                    valueObj = Convert.ToByte(value);
                    break;
                case OleDbType.SmallInt:
                    valueObj = Convert.ToInt16(value);
                    break;
                case OleDbType.BigInt:
                    valueObj = Convert.ToInt64(value);
                    break;
                case OleDbType.Decimal:
                    valueObj = Convert.ToDecimal(value);
                    break;
                case OleDbType.DBTimeStamp:
                    // Dates and numbers are parsed with the current culture, so "1,5" means 1.5 on
                    // a German system and 15 on an English one.
                    valueObj = Convert.ToDateTime(value);
                    break;
                case OleDbType.UnsignedSmallInt:
                    valueObj = Convert.ToUInt16(value);
                    break;
                case OleDbType.UnsignedInt:
                    valueObj = Convert.ToUInt32(value);
                    break;
                case OleDbType.UnsignedBigInt:
                    valueObj = Convert.ToUInt64(value);
                    break;
            }
            return valueObj;
        }

        private static void AppendConditionalSQL(StringBuilder sqlBuilder,string fieldName, params long[] IDArray) {
            // A missing field name or no IDs gives no WHERE clause. A DELETE then removes every
            // row in the table.
            if (string.IsNullOrEmpty(fieldName) || IDArray == null || IDArray.Length == 0) {
                return;
            }
            sqlBuilder.Append(" where ");
            bool first = true;
            foreach (long id in IDArray) {
                if (first == false) {
                    // IDs are joined with OR: field "ID" with 3 and 7 gives " where ID = 3 OR ID =
                    // 7".
                    sqlBuilder.Append(" OR ");
                }
                first = false;
                sqlBuilder.Append(fieldName);
                sqlBuilder.Append(" = ");
                sqlBuilder.Append(id.ToString());
            }
        }
    }
}
