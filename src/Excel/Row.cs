/*
 * Gives typed, index-based access to one worksheet row on top of NPOI. The Extensions helpers
 * return an existing NPOI row or cell, or create one, and pass null through when the sheet or row
 * is null. Row keeps only a Sheet and a row index. Reads look the NPOI row up lazily and never
 * create anything, while writes create the row and cell on demand. GetNext and SetNext share one
 * column cursor, so chained calls walk across consecutive columns.
 */
using System;
using System.Linq;
using NPOI.SS.UserModel;

namespace GallaVia.Excel
{
    internal static class Extensions
    {
        /// <summary>
        /// NPOI's GetRow returns null for a row that was never defined, so CreateRow runs only in
        /// that case; a null sheet makes the result null.
        /// </summary>
        internal static IRow GetOrCreateRow(this ISheet isheet, int row)
        {
            IRow irow = isheet?.GetRow(row);
            if (irow == null)
            {
                irow = isheet?.CreateRow(row);
            }

            return irow;
        }

        internal static ICell GetOrCreateCell(this IRow irow, int cell)
        {
            ICell icell = irow?.GetCell(cell);
            if (icell == null)
            {
                icell = irow?.CreateCell(cell);
            }

            return icell;
        }
    }

    public class Row
    {
        #region Variables
        private Sheet sheet;
        /// <summary>
        /// Cached NPOI row; a lookup that finds nothing leaves it null, so the next access looks
        /// again, while a write fills it for later reads.
        /// </summary>
        private IRow irow;
        #endregion

        #region Properties
        public int Index { get; }
        /// <summary>
        /// Column cursor for GetNext and SetNext; it starts at 0 on each new Row and advances by
        /// one per call, even when no cell exists at that column.
        /// </summary>
        private int ColIndex { get; set; } = 0;
        #endregion

        #region Constructor
        public Row(Sheet sheet, int row)
        {
            this.sheet = sheet;
            Index = row;
        }
        #endregion

        #region Data Row
        /// <summary>
        /// Returns RowData if it exists or tries to get RowData in Sheet
        /// </summary>
        /// <returns>IRow or null if unable to set or find RowData in Sheet.</returns>
        private IRow GetRow => irow ?? (irow = sheet.GetRow(Index));

        /// <summary>
        /// Returns RowData if it exists or creates new RowData in Sheet
        /// </summary>
        /// <returns>IRow or null if unable to set or find RowData in Sheet.</returns>
        private IRow GetOrCreateRow => irow ?? (irow = sheet.GetOrCreateRow(Index));
        #endregion

        #region ICell Accessor
        private ICell GetCell(int col) => GetRow?.GetCell(col);
        private ICell GetOrCreateCell(int col) => GetOrCreateRow?.GetOrCreateCell(col);
        #endregion

        #region Indexers
        /// <summary>
        /// Gets if the row contains any cell values
        /// </summary>
        public bool HasAnyCells => (GetRow?.PhysicalNumberOfCells ?? 0) > 0;

        /// <summary>
        /// Enumerates only the cells that exist, so a row with cells at columns 0 and 5 gives 2; a
        /// missing row gives 0.
        /// </summary>
        public int GetColCount() => GetRow?.Count() ?? 0;
        #endregion

        #region Accessor Methods

        #region String
        public void Get(int col, out string value)
        {
            // Null means the cell does not exist, while a blank cell yields an empty string, so
            // callers can tell the two apart.
            value = null;

            var icell = GetCell(col);
            if (icell == null) return;

            switch (icell.CellType)
            {
                case CellType.Unknown: throw new InvalidCastException($"Cannot convert from {icell.CellType} to {typeof(string)}.");
                // Numbers are formatted with the current culture, so 1.5 can come out as "1,5";
                // formula cells give the formula text, not its result.
                case CellType.Numeric: value = icell.NumericCellValue.ToString(); break;
                case CellType.String: value = icell.StringCellValue; break;
                case CellType.Formula: value = icell.CellFormula; break;
                case CellType.Blank: value = ""; break;
                case CellType.Boolean: value = icell.BooleanCellValue.ToString(); break;
                case CellType.Error: value = icell.ErrorCellValue.ToString(); break;
                default: throw new InvalidCastException($"Cannot convert from {icell.CellType} to {typeof(string)}.");
            }
        }
        public void Set(int col, string value) => GetOrCreateCell(col)?.SetCellValue(value);
        #endregion

        #region Bool
        public void Get(int col, out bool value)
        {
            // Missing or blank cells, and strings that bool.TryParse rejects such as "yes", all
            // yield false; a number is true only when above zero, so -1 gives false.
            value = false;

            var icell = GetCell(col);
            if (icell == null) return;

            switch (icell.CellType)
            {
                case CellType.Unknown: throw new InvalidCastException($"Cannot convert from {icell.CellType} to {value.GetType()}.");
                case CellType.Numeric: value = icell.NumericCellValue > 0; break;
                case CellType.String: bool.TryParse(icell.StringCellValue, out value); break;
                case CellType.Formula: throw new InvalidCastException($"Cannot convert from {icell.CellType} to {value.GetType()}.");
                case CellType.Blank: break;
                case CellType.Boolean: value = icell.BooleanCellValue; break;
                case CellType.Error: throw new InvalidCastException($"Cannot convert from {icell.CellType} to {value.GetType()}.");
                default: throw new InvalidCastException($"Cannot convert from {icell.CellType} to {value.GetType()}.");
            }
        }
        public void Set(int col, bool value) => GetOrCreateCell(col).SetCellValue(value);
        #endregion

        #region DateTime
        /// <summary>
        /// A missing row or cell gives default(DateTime).
        /// </summary>
        public void Get(int col, out DateTime value) => value = GetCell(col)?.DateCellValue ?? new DateTime();
        public void Set(int col, DateTime value) => GetOrCreateCell(col).SetCellValue(value);
        #endregion

        #region Double
        /// <summary>
        /// A missing row or cell reads as 0, so a 0 alone does not prove the cell exists.
        /// </summary>
        public void Get(int col, out double value) => value = GetCell(col)?.NumericCellValue ?? 0;
        public void Set(int col, double value) => GetOrCreateCell(col).SetCellValue(value);
        #endregion
        #endregion

        #region Accessor Methods (Recursive)
        #region String
        /// <summary>
        /// Reads column ColIndex, then advances it; on a fresh Row, GetNext(out string
        /// a).GetNext(out double b) reads columns 0 and 1.
        /// </summary>
        public Row GetNext(out string value) { Get(ColIndex++, out value); return this; }
        public Row SetNext(string value) { GetOrCreateCell(ColIndex++)?.SetCellValue(value); return this; }
        #endregion

        #region Bool
        public Row GetNext(out bool value) { Get(ColIndex++, out value); return this; }
        public Row SetNext(bool value) { GetOrCreateCell(ColIndex++).SetCellValue(value); return this; }
        #endregion

        #region DateTime
        public Row GetNext(out DateTime value) { value = GetCell(ColIndex++)?.DateCellValue ?? new DateTime(); return this; }
        public Row SetNext(DateTime value) { GetOrCreateCell(ColIndex++).SetCellValue(value); return this; }
        #endregion

        #region Double
        public Row GetNext(out double value) { value = GetCell(ColIndex++)?.NumericCellValue ?? 0; return this; }
        public Row SetNext(double value) { GetOrCreateCell(ColIndex++).SetCellValue(value); return this; }
        #endregion
        #endregion

        /// <summary>
        /// False when the row or the cell does not exist.
        /// </summary>
        public bool GetIsMergedCell(int col) => GetRow?.GetCell(col)?.IsMergedCell ?? false;
    }
}
