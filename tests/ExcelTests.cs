/*
 * Round-trips workbooks through files in a temporary folder and checks what the Excel wrapper
 * reads back. It covers typed values written by chained row calls or by row-and-column setters,
 * enumeration of sheets and rows, the extension Save adds, and row value arrays taken from a start
 * column. It also covers how each NPOI cell type reads as text or as a bool, and how merged cells
 * are detected. Some tests write their file with NPOI's XSSFWorkbook directly, so the loader also
 * meets formulas, blanks, errors and merged regions.
 */
using System;
using System.IO;
using System.Linq;
using GallaVia.Excel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using Xunit;

namespace GallaVia.Tests
{
    public class ExcelTests : TemporaryFolderTests
    {
        [Fact]
        public void SavedValuesLoadBack()
        {
            var when = new DateTime(2024, 5, 17, 8, 30, 0);
            var workbook = new Workbook();
            var sheet = workbook.CreateSheet("Data");
            // Each SetNext fills the next column, so the four values land in columns 0 to 3 of row
            // 0, and GetNext later reads them back in the same order.
            sheet.Get(0).SetNext("pear").SetNext(2.5).SetNext(true).SetNext(when);
            // Only column 3 is set, so columns 0 to 2 of row 1 hold no values.
            sheet.Get(1).Set(3, "last");
            sheet.Set(2, 0, "cell");
            sheet.Set(2, 1, 7.25);
            sheet.Set(2, 2, true);
            sheet.Set(2, 3, when);
            workbook.Save(PathOf("data.xlsx"));

            // The same path given to Save is used, and it already ends in .xlsx; the string
            // indexer returns the sheet by name.
            var loaded = Workbook.Load(PathOf("data.xlsx"))["Data"];

            loaded.Get(0).GetNext(out string text).GetNext(out double number).GetNext(out bool flag).GetNext(out DateTime date);
            Assert.Equal(("pear", 2.5, true, when), (text, number, flag, date));
            // Row 1 is reached through the indexer here and row 0 through Get above, so both
            // lookups are exercised.
            loaded[1].Get(3, out string last);
            Assert.Equal("last", last);

            loaded.Get(2, 0, out string cellText);
            loaded.Get(2, 1, out double cellNumber);
            loaded.Get(2, 2, out bool cellFlag);
            loaded.Get(2, 3, out DateTime cellDate);
            Assert.Equal(("cell", 7.25, true, when), (cellText, cellNumber, cellFlag, cellDate));
        }

        [Fact]
        public void EnumeratesEverySheetAndRow()
        {
            var workbook = new Workbook();
            var first = workbook.CreateSheet("S");
            foreach (var (row, value) in new[] { (0, "a"), (1, "b"), (2, "c") })
                first.Get(row).SetNext(value);
            workbook.CreateSheet("T").Get(0).SetNext("t");
            // The path has no extension here or in the load below; Save appends .xlsx, as the next
            // test checks, and Load still finds the file.
            workbook.Save(PathOf("rows"));

            var loaded = Workbook.Load(PathOf("rows"));

            Assert.Equal(new[] { "S", "T" }, loaded.Select(s => s.Name));
            Assert.Equal(new[] { "a", "b", "c" }, loaded.GetSheet("S").Select(r => { r.Get(0, out string v); return v; }));
            // Sheet T has only row 0, so its enumeration yields the single index 0.
            Assert.Equal(new[] { 0 }, loaded.GetSheetAt(1).Select(r => r.Index));
        }

        [Fact]
        public void SaveAddsTheExtensionAndLoadOfAMissingFileThrows()
        {
            var file = new Workbook().Save(PathOf("book"));
            file.Dispose();

            // Filepath reports the path with the extension that Save added.
            Assert.Equal(PathOf("book.xlsx"), file.Filepath);
            Assert.True(File.Exists(PathOf("book.xlsx")));
            // Loading a path with no file behind it throws ArgumentException.
            Assert.Throws<ArgumentException>(() => Workbook.Load(PathOf("missing")));
        }

        [Fact]
        public void RowValuesFromAStartIndex()
        {
            var sheet = new Workbook().CreateSheet("S");
            // Values start at column 2, so columns 0 and 1 stay empty and read back as null.
            sheet.SetRowValues(0, 2, "x", "y");

            Assert.Equal(new[] { null, null, "x", "y" }, sheet.GetRowValues(0, 4));
            // The third argument is the start column: one value from column 3 gives "y".
            Assert.Equal(new[] { "y" }, sheet.GetRowValues(0, 1, 3));
            // Row 5 was never created, so the whole result is null rather than an array of nulls.
            Assert.Null(sheet.GetRowValues(5, 1));
            // A count of zero and a negative start column are both rejected.
            Assert.Throws<ArgumentOutOfRangeException>(() => sheet.GetRowValues(0, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => sheet.GetRowValues(0, 1, -1));
        }

        [Fact]
        public void CellsOfEachTypeReadAsText()
        {
            var npoi = new XSSFWorkbook();
            var row = npoi.CreateSheet("S").CreateRow(0);
            row.CreateCell(0).SetCellValue(1.5);
            row.CreateCell(1).SetCellValue("text");
            // The formula cell reads back as its formula text, not as its computed value.
            row.CreateCell(2).SetCellFormula("A1*2");
            row.CreateCell(3, CellType.Blank);
            row.CreateCell(4).SetCellValue(false);
            row.CreateCell(5).SetCellErrorValue(FormulaError.DIV0.Code);
            using (var fs = File.Create(PathOf("types.xlsx")))
                npoi.Write(fs);

            var sheet = Workbook.Load(PathOf("types.xlsx")).GetSheet("S");
            var loaded = sheet.Get(0);
            // Column 6 was never created, so the seventh value is null; a blank cell reads as "",
            // a boolean as "False", and an error cell as its numeric code.
            var texts = Enumerable.Range(0, 7).Select(col => { loaded.Get(col, out string v); return v; });

            // 1.5.ToString() keeps the expected text in the current culture's number format.
            Assert.Equal(new[] { 1.5.ToString(), "text", "A1*2", "", "False", FormulaError.DIV0.Code.ToString(), null }, texts);
            Assert.Equal(texts, sheet.GetRowValues(0, 7));

            // Reading a bool gives true for the number 1.5 and false for the text "text" without
            // throwing, while the formula cell throws InvalidCastException.
            loaded.Get(0, out bool positive);
            loaded.Get(1, out bool unparsed);
            Assert.True(positive);
            Assert.False(unparsed);
            Assert.Throws<InvalidCastException>(() => loaded.Get(2, out bool _));
        }

        [Fact]
        public void MergedCellsAreToldFromEmptyOnes()
        {
            var npoi = new XSSFWorkbook();
            var sheet = npoi.CreateSheet("S");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("merged");
            // The merged region spans rows 0 and 1 of column 0; only row 0 is read, where column 0
            // is merged and column 1 has no cell.
            sheet.AddMergedRegion(new CellRangeAddress(0, 1, 0, 0));
            using (var fs = File.Create(PathOf("merged.xlsx")))
                npoi.Write(fs);

            var row = Workbook.Load(PathOf("merged.xlsx")).GetSheet("S").Get(0);
            Assert.True(row.GetIsMergedCell(0));
            Assert.False(row.GetIsMergedCell(1));
        }
    }
}
