CREATE TABLE [TextRecipeOptions] ([Options] TEXT(50), [Value] LONG);
CREATE TABLE [PREFER-ResultRounding] ([UpperLimit] DOUBLE, [Type] TEXT(50), [Precision] LONG);
CREATE TABLE [TblRangeLibrary] ([RangeTypeID] LONG, [Default] YESNO);
CREATE TABLE [TblCommentLibrary] ([CommentTypeID] LONG, [Default] YESNO);
