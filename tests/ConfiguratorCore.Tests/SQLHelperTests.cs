/*
 * These tests check the SQL text that SQLHelper builds and how CreateParameter converts text to
 * OleDb column types. Select and delete statements join the IDs with OR. Insert and update
 * statements use one ? placeholder per parameter, in the order given. Missing input gives an empty
 * statement or a DBNull value, and text that cannot be converted throws FormatException.
 */
using System;
using System.Data.OleDb;
using Xunit;

namespace BelneLia.BatchPlus.Operations.Configuration.Tests
{
    public class SQLHelperTests
    {
        [Fact]
        public void SelectAndDeleteStatementsJoinTheIDsWithOr()
        {
            // With no column list the statement selects " * ", with a space on each side.
            Assert.Equal("Select  *  From Tbl", SQLHelper.CreateSelectSQL("Tbl"));
            Assert.Equal("Select A , B From Tbl", SQLHelper.CreateSelectSQL("Tbl", new[] { "A", "B" }));
            Assert.Equal("Select A From Tbl where ID = 3 OR ID = 7", SQLHelper.CreateSelectSQL("Tbl", new[] { "A" }, "ID", 3, 7));
            Assert.Equal("Delete From Tbl where ID = 5", SQLHelper.CreateDeleteSQL("Tbl", "ID", 5));
            // A null ID field or an empty ID list leaves out the where clause, so the statement
            // deletes every row.
            Assert.Equal("Delete From Tbl", SQLHelper.CreateDeleteSQL("Tbl", null, 5));
            Assert.Equal("Delete From Tbl", SQLHelper.CreateDeleteSQL("Tbl", "ID"));
        }

        [Fact]
        public void InsertAndUpdateStatementsNameTheParameters()
        {
            // This overload also takes a size, here 10.
            OleDbParameter[] parameters = { SQLHelper.CreateParameter("A", OleDbType.Integer, 1), SQLHelper.CreateParameter("B", OleDbType.VarChar, 10, "x") };

            Assert.Equal("INSERT INTO Tbl (A, B )VALUES(?, ?);", SQLHelper.CreateInsertSQL("Tbl", parameters));
            Assert.Equal("UPDATE Tbl SET A = ?, B = ?", SQLHelper.CreateUpdateSQL("Tbl", parameters));
            // An empty table name gives an empty statement, even when parameters are given.
            Assert.Equal("", SQLHelper.CreateInsertSQL("", parameters));
        }

        [Theory]
        [InlineData(OleDbType.Boolean, "1", true)]
        [InlineData(OleDbType.Boolean, "false", false)]
        [InlineData(OleDbType.Char, "c", 'c')]
        [InlineData(OleDbType.Integer, "-12", -12)]
        [InlineData(OleDbType.TinyInt, "255", (byte)255)]
        [InlineData(OleDbType.SmallInt, "-3", (short)-3)]
        [InlineData(OleDbType.UnsignedBigInt, "18446744073709551615", 18446744073709551615UL)]
        [InlineData(OleDbType.LongVarChar, "text", "text")]
        public void ParameterTextIsConvertedToTheColumnType(OleDbType type, string sValue, object expected)
        {
            Assert.Equal(expected, SQLHelper.CreateParameter("p", type, sValue).Value);
        }

        [Fact]
        public void MissingOrUnconvertibleParameterText()
        {
            // Null text, empty text, or a null value becomes DBNull rather than a converted value.
            Assert.Equal(DBNull.Value, SQLHelper.CreateParameter("p", OleDbType.Integer, (string)null).Value);
            Assert.Equal(DBNull.Value, SQLHelper.CreateParameter("p", OleDbType.Integer, "").Value);
            Assert.Equal(DBNull.Value, SQLHelper.CreateParameter("p", OleDbType.Integer, 4, null).Value);
            Assert.Throws<FormatException>(() => SQLHelper.CreateParameter("p", OleDbType.Integer, "abc"));
            // Boolean text accepts "1" and "false" but rejects "2", and Char needs exactly one
            // character.
            Assert.Throws<FormatException>(() => SQLHelper.CreateParameter("p", OleDbType.Boolean, "2"));
            Assert.Throws<FormatException>(() => SQLHelper.CreateParameter("p", OleDbType.Char, "cc"));
        }

        [Fact]
        public void NoParametersGiveNoStatement()
        {
            // With null or no parameters there is nothing to bind, so the statement is empty and
            // the field array is null.
            Assert.Equal("", SQLHelper.CreateInsertSQL("Tbl", null));
            Assert.Equal("", SQLHelper.CreateUpdateSQL("Tbl"));
            Assert.Null(SQLHelper.GenerateFieldArray(null));
        }
    }
}
