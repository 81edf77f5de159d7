using Xunit;

namespace BelneLia.BatchPlus.Operations.Configuration.Tests
{
    public class SQLHelperTests
    {
        [Fact]
        public void SelectAndDeleteStatementsJoinTheIDsWithOr()
        {
            Assert.Equal("Select  *  From Tbl", SQLHelper.CreateSelectSQL("Tbl"));
            Assert.Equal("Select A , B From Tbl", SQLHelper.CreateSelectSQL("Tbl", new[] { "A", "B" }));
            Assert.Equal("Select A From Tbl where ID = 3 OR ID = 7", SQLHelper.CreateSelectSQL("Tbl", new[] { "A" }, "ID", 3, 7));
            Assert.Equal("Delete From Tbl where ID = 5", SQLHelper.CreateDeleteSQL("Tbl", "ID", 5));
            Assert.Equal("Delete From Tbl", SQLHelper.CreateDeleteSQL("Tbl", null, 5));
            Assert.Equal("Delete From Tbl", SQLHelper.CreateDeleteSQL("Tbl", "ID"));
        }

        [Fact]
        public void NoParametersGiveNoStatement()
        {
            Assert.Equal("", SQLHelper.CreateInsertSQL("Tbl", null));
            Assert.Equal("", SQLHelper.CreateUpdateSQL("Tbl"));
            Assert.Null(SQLHelper.GenerateFieldArray(null));
        }
    }
}
