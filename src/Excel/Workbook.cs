/*
 * Wraps an NPOI workbook in the .xlsx (XSSF) format and hands out Sheet wrappers, creating a new
 * Sheet around the library's sheet on each call. Files go through FileManager. Load opens a read
 * stream and builds the workbook from it. Save creates or empties the target file and writes the
 * whole workbook into it. Both add the .xlsx extension when the path lacks it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GallaVia.Files;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace GallaVia.Excel
{
    public class Workbook : IEnumerable<Sheet>, IEnumerable
    {
        #region Variables
        private IWorkbook workbook;
        #endregion

        #region Constructors
        public Workbook() => workbook = new XSSFWorkbook();
        protected Workbook(IWorkbook iworkbook) => workbook = iworkbook;
        #endregion

        #region Methods
        public Sheet GetSheetAt(int index) => new Sheet(this, workbook.GetSheetAt(index));
        /// <summary>
        /// NPOI returns null for an unknown name, so the Sheet then wraps null; GetOrCreateSheet
        /// and the string indexer create the sheet instead.
        /// </summary>
        public Sheet GetSheet(string name) => new Sheet(this, workbook.GetSheet(name));
        public Sheet CreateSheet(string name) => new Sheet(this, workbook.CreateSheet(name));
        public Sheet GetOrCreateSheet(string name) => new Sheet(this, workbook.GetSheet(name) ?? workbook.CreateSheet(name));
        public FileManager Save(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException(nameof(filePath));
            // EndsWith is case-sensitive, so "data" becomes "data.xlsx" while "data.XLSX" becomes
            // "data.XLSX.xlsx".
            if (!filePath.EndsWith(GetFileExtension)) filePath += GetFileExtension;
            // Create empties any existing file and makes missing folders, so the OpenOrCreate
            // write stream below starts from an empty file instead of overwriting only its
            // beginning.
            FileManager file = FileManager.Create(filePath);
            using (FileStream fs = file.GetWriteStream())
            {
                this.workbook.Write(fs);
                return file;
            }
        }
        #endregion

        #region Properties
        public Sheet this[string name] => GetOrCreateSheet(name);

        #endregion

        #region Static
        public static Workbook Load(string filePath)
        {
            if (!filePath.EndsWith(GetFileExtension)) filePath += GetFileExtension;
            if (!File.Exists(filePath)) throw new ArgumentException($"File does not exist", nameof(filePath));
            // The workbook is fully built from the stream before both using blocks close it;
            // disposing the FileManager flushes nothing, since nothing was written through it.
            using (var file = new FileManager(filePath))
            using (FileStream fs = file.GetReadStream())
                return new Workbook(new XSSFWorkbook(fs));
        }
        #endregion

        public static string GetFileExtension => ".xlsx";

        #region ExcelProperties
        public int NumberOfSheets => workbook.NumberOfSheets;
        public int SheetCount => workbook.NumberOfSheets;
        #endregion

        #region Enumerator
        public IEnumerator<Sheet> GetEnumerator() => new SheetEnumerator<Sheet>(this);
        IEnumerator IEnumerable.GetEnumerator() => new SheetEnumerator<Sheet>(this);

        public class SheetEnumerator<T> : IEnumerator<T> where T : Sheet
        {
            private Workbook workbook;
            private int index = -1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private T current = default;

            public SheetEnumerator(Workbook workbook) => this.workbook = workbook ?? throw new ArgumentNullException(nameof(workbook));

            public T Current
            {
                get => current;
                private set => current = value;
            }
            object IEnumerator.Current => Current;

            public bool MoveNext()
            {
                // The bound is checked before GetSheetAt, so it never asks for an index past the
                // last sheet; the sheet count is read again on each step.
                if ((++index) < this.workbook.NumberOfSheets)
                {
                    this.Current = (T)workbook.GetSheetAt(index);
                    return true;
                }
                else return false;
            }
            public void Reset() => index = -1;
            public void Dispose() { }
        }
        #endregion
    }
}
