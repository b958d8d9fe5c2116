/*
 * Wraps one NPOI sheet and hands out Row views by zero-based index. Each access through the
 * indexer or Get builds a new Row, so Rows are not cached and each starts with its column cursor
 * at 0. Cell getters and setters by row and column reach the NPOI sheet directly, creating rows
 * and cells only for writes. Enumeration yields a Row for every index from 0 through LastRowNum.
 */
using NPOI.SS.UserModel;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace GallaVia.Excel
{
    /// <summary>
    /// Get data as list
    /// List = 1 Row
    /// Row = List of cell values
    /// 
    /// Column and row index starts at 0.
    /// </summary>
    public class Sheet : IEnumerable<Row>, IEnumerable
    {
        #region Variables

        /// <summary>
        /// Null when the Workbook was asked by GetSheet for a name that does not exist; the
        /// ?.-guarded members then return null or defaults.
        /// </summary>
        private ISheet sheet;
        #endregion

        #region Properties
        public Row this[int row] => Get(row);

        /// <summary>
        /// Row uses these for its lazy lookups; the get variants never create anything, and the
        /// create variants go through the Extensions helpers.
        /// </summary>
        internal IRow GetRow(int row) => sheet?.GetRow(row);
        internal IRow GetOrCreateRow(int row) => sheet?.GetOrCreateRow(row);
        internal ICell GetCell(int row, int column) => sheet?.GetRow(row)?.GetCell(column);
        internal ICell GetOrCreateCell(int row, int column) => sheet?.GetOrCreateRow(row)?.GetOrCreateCell(column);
        #endregion

        #region Methods
        /// <returns>List of cell values</returns>
        public Row Get(int row) => new Row(this, row);
        /// <summary>
        /// String and bool reads go through a temporary Row to reuse its cell-type conversion,
        /// while the DateTime and double reads below go straight to the cell.
        /// </summary>
        public void Get(int row, int column, out string value) => Get(row).Get(column, out value);
        public void Set(int row, int column, string value) => GetOrCreateCell(row, column)?.SetCellValue(value);
        public void Get(int row, int column, out bool value) => Get(row).Get(column, out value);
        public void Set(int row, int column, bool value) => GetOrCreateCell(row, column).SetCellValue(value);
        public void Get(int row, int column, out System.DateTime value) => value = GetCell(row, column)?.DateCellValue ?? new System.DateTime();
        public void Set(int row, int column, System.DateTime value) => GetOrCreateCell(row, column).SetCellValue(value);
        public void Get(int row, int column, out double value) => value = GetCell(row, column)?.NumericCellValue ?? 0;
        public void Set(int row, int column, double value) => GetOrCreateCell(row, column).SetCellValue(value);
        #endregion

        #region Properties

        /// <summary>
        /// Last row with values
        /// </summary>
        public int LastRowNum => sheet.LastRowNum;
        public Workbook Workbook { get; private set; }
        public string Name => sheet.SheetName;
        #endregion

        #region Constructor
        internal Sheet(Workbook workbook, ISheet sheet)
        {
            this.Workbook = workbook;
            this.sheet = sheet;
        }
        #endregion

        #region Row Access
        /// <summary>
        /// Set all cells in a row
        /// </summary>
        /// <param name="row"></param>
        /// <param name="startIndex"></param>
        /// <param name="cells"></param>
        public void SetRowValues(int row, int startIndex = 0, params string[] cells)
        {
            // Value i goes to column startIndex + i, so row 2, startIndex 1 and values "a", "b"
            // fill columns 1 and 2; an empty array still creates the row.
            var irow = sheet.GetOrCreateRow(row);
            for (var i = 0; i < cells.Length; i++) irow.GetOrCreateCell(i + startIndex).SetCellValue(cells[i]);
        }
        /// <summary>
        /// Get all cells in a row
        /// </summary>
        /// <param name="row"></param>
        /// <param name="length"></param>
        /// <param name="startIndex"></param>
        public string[] GetRowValues(int row, int length, int startIndex = 0)
        {
            var irow = sheet.GetRow(row);
            // A missing row returns null before length and startIndex are validated, so invalid
            // arguments throw only for rows that exist.
            if (irow == null) return null;

            if (!(length > 0)) throw new System.ArgumentOutOfRangeException(nameof(length), $"{nameof(length)} must be greater than zero.");
            if (startIndex < 0) throw new System.ArgumentOutOfRangeException(nameof(startIndex), $"{nameof(startIndex)} must be greater than or equal to zero.");

            // Entries follow Row.Get for strings: null for a missing cell and empty for a blank
            // one; length 3 with startIndex 2 reads columns 2, 3 and 4.
            var values = new string[length];
            var cells = Get(row);
            for (var i = 0; i < length; i++)
            {
                cells.Get(i + startIndex, out values[i]);
            }

            return values;
        }
        #endregion

        #region Enumerator
        public IEnumerator<Row> GetEnumerator() => new RowEnumerator<Row>(this);
        IEnumerator IEnumerable.GetEnumerator() => new RowEnumerator<Row>(this);

        public class RowEnumerator<T> : IEnumerator<T> where T : Row
        {
            private Sheet sheet;
            private int index = -1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private T current = default(T);

            public RowEnumerator(Sheet sheet) => this.sheet = sheet ?? throw new System.ArgumentNullException(nameof(sheet));

            public T Current
            {
                get => current;
                private set => current = value;
            }
            object IEnumerator.Current => Current;

            /// <summary>
            /// Yields a Row for each index from 0 through LastRowNum, including rows never defined,
            /// whose getters return defaults; LastRowNum is read again on every step.
            /// </summary>
            public bool MoveNext() { Current = (T)sheet.Get(++index); return index <= sheet.LastRowNum; }
            public void Reset() => index = -1;
            public void Dispose() { }
        }
        #endregion
    }
}
