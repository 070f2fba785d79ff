/*
 * Unit tests for list, table and general helpers: group sorting, date stamps, value checks,
 * finding a checked radio button, byte conversions, running an external command, building and
 * sorting DataTables from typed column lists or from delimited and CSV lines, the Unit holder, and
 * wildcard matching. Each test pins exact outputs, including edge inputs such as null, empty
 * strings, numbers that overflow and short byte arrays. The ProcessCommand test runs echo and pwd,
 * so it needs a Unix-like environment.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Talnonex.List;
using Talnonex.Utils;
using Xunit;

namespace Talnonex.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void GroupSorterOrdersByHeaderBothWays()
        {
            ListViewGroup[] groups = { new ListViewGroup("b"), new ListViewGroup("c"), new ListViewGroup("a") };
            // Groups are ordered by their Header text, and Descending reverses the order.
            Array.Sort(groups, new ListViewGroupSorter(SortOrder.Ascending));
            Assert.Equal("a b c", groups[0].Header + " " + groups[1].Header + " " + groups[2].Header);
            Array.Sort(groups, new ListViewGroupSorter(SortOrder.Descending));
            Assert.Equal("c b a", groups[0].Header + " " + groups[1].Header + " " + groups[2].Header);
        }

        [Fact]
        public void DateTimeStampPadsEachPart()
        {
            // The format is year, month, day, hour, minute and second with each part zero-padded:
            // March becomes 03 and 9 o'clock becomes 09.
            Assert.Equal("20240305090702", OtherUtils.GetDateTimeStamp(new DateTime(2024, 3, 5, 9, 7, 2)));
            Assert.Equal("20241231235958", OtherUtils.GetDateTimeStamp(new DateTime(2024, 12, 31, 23, 59, 58)));
            // The overload without arguments stamps the current time; only its shape, 14 digits
            // starting with 20, is checked.
            Assert.Matches("^20[0-9]{12}$", OtherUtils.GetDateTimeStamp());
        }

        [Fact]
        public void ValueChecks()
        {
            // IsNumeric accepts digits only: leading zeros pass, while empty text, a sign or a
            // decimal point fail.
            Assert.True(OtherUtils.IsNumeric("0123"));
            Assert.False(OtherUtils.IsNumeric(""));
            Assert.False(OtherUtils.IsNumeric("-1"));
            Assert.False(OtherUtils.IsNumeric("1.5"));

            // IsInt64 tolerates surrounding spaces but rejects long.MaxValue + 1, non-digits and
            // null.
            Assert.True(OtherUtils.IsInt64(" 9223372036854775807 "));
            Assert.False(OtherUtils.IsInt64("9223372036854775808"));
            Assert.False(OtherUtils.IsInt64("abc"));
            Assert.False(OtherUtils.IsInt64(null));

            // IsNull is true for null, DBNull and the empty string, while a space or 0 counts as a
            // value.
            Assert.True(OtherUtils.IsNull(null));
            Assert.True(OtherUtils.IsNull(DBNull.Value));
            Assert.True(OtherUtils.IsNull(""));
            Assert.False(OtherUtils.IsNull(" "));
            Assert.False(OtherUtils.IsNull(0));
        }

        [Fact]
        public void CheckedRadioButtonAndItsChildIndex()
        {
            GroupBox gb = new GroupBox();
            RadioButton first = new RadioButton(), second = new RadioButton();
            // The label comes first, so the index counts all child controls and the second radio
            // button is at index 2, not 1.
            gb.Controls.Add(new Label());
            gb.Controls.Add(first);
            gb.Controls.Add(second);
            // With no radio button checked, the lookups return null and -1.
            Assert.Null(OtherUtils.GetCheckedRadioButton(gb));
            Assert.Equal(-1, OtherUtils.GetIndexOfCheckedRadioButton(gb));

            second.Checked = true;
            Assert.Same(second, OtherUtils.GetCheckedRadioButton(gb));
            Assert.Equal(2, OtherUtils.GetIndexOfCheckedRadioButton(gb));
        }

        [Fact]
        public void ByteConversions()
        {
            // Int32 values are written as 4 little-endian bytes.
            Assert.Equal(new byte[] { 1, 0, 0, 0 }, OtherUtils.Int32ToByteArray(1));
            Assert.Equal(-123456, OtherUtils.ByteArrayToInt32(OtherUtils.Int32ToByteArray(-123456)));
            // Bytes beyond the fourth are ignored, and fewer than 4 bytes throw
            // EndOfStreamException.
            Assert.Equal(7, OtherUtils.ByteArrayToInt32(new byte[] { 7, 0, 0, 0, 9 }));
            Assert.Throws<EndOfStreamException>(() => OtherUtils.ByteArrayToInt32(new byte[] { 1, 2 }));
            Assert.Equal(BitConverter.GetBytes(2.5), OtherUtils.DoubleToByteArray(2.5));
            Assert.Equal(16, OtherUtils.DecimalToByteArray(1.5m).Length);
            // StrToByteArray writes one byte per character and turns the é into '?'.
            // StringToByteArray writes a length byte of 3 followed by the UTF-8 bytes, where é is
            // C3 A9.
            Assert.Equal(new byte[] { (byte)'A', (byte)'?' }, OtherUtils.StrToByteArray("A\u00e9"));
            Assert.Equal(new byte[] { 3, (byte)'A', 0xC3, 0xA9 }, OtherUtils.StringToByteArray("A\u00e9"));
        }

        [Fact]
        public void ProcessCommandReturnsStandardOutputFromTheWorkingDirectory()
        {
            // The trailing slash is removed, so the path matches what pwd prints.
            string dir = Path.GetTempPath().TrimEnd('/');
            Assert.Equal("hello world\n", OtherUtils.ProcessCommand(dir, "echo", "hello world"));
            // pwd prints the working directory, which shows that the command runs in dir.
            Assert.Equal(Path.GetFullPath(dir), OtherUtils.ProcessCommand(dir, "pwd", "").Trim());
        }

        [Fact]
        public void SortTableReturnsSortedCopy()
        {
            DataTable table = TableUtils.CreateDataTable("t", new[] { "Name", "Age" }, new[] { "System.String", "System.Int32" });
            table.Rows.Add("b", 2);
            table.Rows.Add("c", 1);
            table.Rows.Add("a", 3);

            // Sorting by Age descending gives a (3), b (2), c (1), and the source table keeps its
            // original order.
            DataTable sorted = TableUtils.SortTable(table, "Age DESC");
            Assert.Equal(new object[] { "a", "b", "c" }, new[] { sorted.Rows[0][0], sorted.Rows[1][0], sorted.Rows[2][0] });
            Assert.Equal("b", table.Rows[0][0]);

            DataTable byRef = table;
            // The ref overload replaces the variable with a new sorted table that keeps the column
            // types.
            TableUtils.GetSortedTable(ref byRef, "Name");
            Assert.NotSame(table, byRef);
            Assert.Equal(typeof(int), byRef.Columns["Age"].DataType);
            Assert.Equal(new object[] { "a", 3 }, byRef.Rows[0].ItemArray);
        }

        [Fact]
        public void DelimitedLinesToTable()
        {
            // The line "bob" has fewer fields than the header, so its Age cell stays DBNull.
            string[] lines = { "Name;Age", "ann;3", "bob" };
            DataTable withHeaders = TableUtils.ArrayToDataTable(lines, new[] { ';' }, true);
            Assert.Equal("Age", withHeaders.Columns[1].ColumnName);
            Assert.Equal(2, withHeaders.Rows.Count);
            Assert.Equal("3", withHeaders.Rows[0]["Age"]);
            Assert.Equal(DBNull.Value, withHeaders.Rows[1]["Age"]);

            // Without headers, columns are named Column1 and so on, and the header line becomes a
            // data row.
            DataTable noHeaders = TableUtils.ArrayToDataTable(lines, new[] { ';' }, false);
            Assert.Equal("Column1", noHeaders.Columns[0].ColumnName);
            Assert.Equal(3, noHeaders.Rows.Count);
            Assert.Equal("Name", noHeaders.Rows[0][0]);

            // When the first line has fewer fields than a later one, IndexOutOfRangeException is
            // thrown; repeated header names throw DuplicateNameException.
            Assert.Throws<IndexOutOfRangeException>(() => TableUtils.ArrayToDataTable(new[] { "a", "b;c" }, new[] { ';' }, false));
            Assert.Throws<DuplicateNameException>(() => TableUtils.ArrayToDataTable(new[] { "a;a" }, new[] { ';' }, true));
        }

        [Fact]
        public void CsvLinesToTable()
        {
            // Covers a quoted field that contains a comma, a doubled quote standing for one quote,
            // and an empty field.
            string[] lines = { "Id,Text,Note", "1,\"b,c\",\"d\"\"e\"", "2,,x" };
            DataTable withHeaders = TableUtils.ArrayToDataTable(lines, true);
            Assert.Equal("Note", withHeaders.Columns[2].ColumnName);
            Assert.Equal(new object[] { "1", "b,c", "d\"e" }, withHeaders.Rows[0].ItemArray);
            Assert.Equal(new object[] { "2", "", "x" }, withHeaders.Rows[1].ItemArray);

            DataTable noHeaders = TableUtils.ArrayToDataTable(lines, false);
            Assert.Equal(3, noHeaders.Rows.Count);
            Assert.Equal(new object[] { "Id", "Text", "Note" }, noHeaders.Rows[0].ItemArray);

            // As with the delimited form, a later line that is wider than the first throws.
            Assert.Throws<IndexOutOfRangeException>(() => TableUtils.ArrayToDataTable(new[] { "a", "b,c" }, false));
        }

        [Fact]
        public void CreateDataTableForms()
        {
            // The columns are strings, new rows default to "", and the table uses the invariant
            // culture.
            DataTable strings = TableUtils.CreateDataTable("s", new[] { "A", "B" });
            Assert.Equal("s", strings.TableName);
            Assert.Same(System.Globalization.CultureInfo.InvariantCulture, strings.Locale);
            DataRow row = strings.NewRow();
            Assert.Equal(new object[] { "", "" }, row.ItemArray);
            Assert.Equal(typeof(string), strings.Columns["B"].DataType);

            DataTable typed = TableUtils.CreateDataTable("t", new[] { "N", "D" }, new[] { "System.Int32", "System.DateTime" });
            Assert.Equal(typeof(int), typed.Columns["N"].DataType);
            Assert.Equal(typeof(DateTime), typed.Columns["D"].DataType);
            // Fewer type names than column names throws IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => TableUtils.CreateDataTable("t", new[] { "N", "M" }, new[] { "System.Int32" }));
        }

        [Fact]
        public void UnitHoldsItsValues()
        {
            Unit unit = new Unit("Kilometres", "km", 1000.0, 3);
            // The setter replaces the 1000.0 given to the constructor.
            unit.ConversionFactor = 0.001;
            // The factor is formatted with the invariant culture, so it reads "0.001" on any
            // machine.
            Assert.Equal("Kilometres km 0.001 3", string.Join(" ", unit.UnitName, unit.Abbreviation, unit.ConversionFactor.ToString(System.Globalization.CultureInfo.InvariantCulture), unit.Index));
        }

        [Fact]
        public void WildcardMatch()
        {
            // Matching ignores case unless the third argument is true; ? matches one character, *
            // matches any run including an empty one, and the whole string must match.
            Assert.True(Wildcard.Match("*.TXT", "notes.txt"));
            Assert.False(Wildcard.Match("*.TXT", "notes.txt", true));
            Assert.True(Wildcard.Match("a?c*", "abcdef"));
            Assert.True(Wildcard.Match("*b*d", "abcd"));
            Assert.True(Wildcard.Match("a**", "a"));
            Assert.False(Wildcard.Match("a?c", "abcd"));
            Assert.False(Wildcard.Match("*x", "abc"));
            Assert.True(Wildcard.Match("Plain", "plain"));
            Assert.False(Wildcard.Match("plain", "plainer"));
        }
    }
}
