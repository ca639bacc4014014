// Stand-in for Syncfusion.XlsIO's workbook, worksheet and range (see ExcelEngine.cs), over an NPOI workbook.
using System;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Syncfusion.XlsIO
{
    /// <summary>
    /// Maps the XlsIO interfaces onto an NPOI workbook: Workbook gives a Worksheet for each sheet,
    /// and each Worksheet gives Range objects that count rows and columns from 1, read NPOI cells
    /// as their displayed text and create NPOI rows and cells when something is written.
    /// </summary>
    public interface IWorkbook
    {
        ExcelVersion Version { get; set; }

        IWorksheets Worksheets { get; }

        void SaveAs(string fileName);

        void Close();

        void Close(bool saveChanges);
    }

    public interface IWorksheets
    {
        IWorksheet this[int index] { get; }
    }

    public interface IWorksheet
    {
        string Name { get; set; }

        IRange Range { get; }

        /// <summary>
        /// The rectangle of the cells that hold values (an empty range for an empty worksheet).
        /// </summary>
        IRange UsedRange { get; }

        bool UsedRangeIncludesFormatting { get; set; }

        /// <summary>
        /// The rows of the used range.
        /// </summary>
        IRange[] Rows { get; }

        /// <summary>
        /// Removes the row (from 1); the rows below it move up.
        /// </summary>
        void DeleteRow(int index);
    }

    public interface IRange
    {
        IRange this[int row, int column] { get; }

        IRange this[string name] { get; }

        string Value { get; set; }

        double ColumnWidth { get; set; }

        ExcelHAlign HorizontalAlignment { get; set; }

        IStyle CellStyle { get; }

        /// <summary>
        /// The rectangle from this cell (row, column) to that one (lastRow, lastColumn), rows and columns from 1.
        /// </summary>
        IRange this[int row, int column, int lastRow, int lastColumn] { get; }

        /// <summary>
        /// The range's rows, columns and cells (row by row), each a range.
        /// </summary>
        IRange[] Rows { get; }

        IRange[] Columns { get; }

        IRange[] Cells { get; }

        int Count { get; }

        bool IsBlank { get; }

        string NumberFormat { get; set; }
    }

    public interface IInterior
    {
        ExcelKnownColors ColorIndex { get; set; }
    }

    public interface IStyle
    {
        ExcelKnownColors ColorIndex { get; set; }

        ExcelHAlign HorizontalAlignment { get; set; }

        IFont Font { get; }

        IInterior Interior { get; }
    }

    public interface IFont
    {
        bool Bold { get; set; }
    }

    internal class Workbook : IWorkbook, IWorksheets
    {
        public Workbook(NPOI.SS.UserModel.IWorkbook book)
        {
            this.Book = book;
        }

        public NPOI.SS.UserModel.IWorkbook Book { get; private set; }

        /// <summary>
        /// Excel97to2003 for an .xls workbook (Excel2007 and Excel2010 are .xlsx). Setting it on a workbook of the other format copies the
        /// sheets' values over.
        /// </summary>
        public ExcelVersion Version
        {
            get { return this.Book is HSSFWorkbook ? ExcelVersion.Excel97to2003 : ExcelVersion.Excel2007; }
            set
            {
                // Unlike XlsIO, which keeps a workbook's content when its Version changes, this
                // stub copies only each cell's displayed text into a new workbook, so styles,
                // formulas, widths and number types are lost; every .xlsx version also reads back
                // as Excel2007.
                if ((value == ExcelVersion.Excel97to2003) != (this.Version == ExcelVersion.Excel97to2003))
                {
                    NPOI.SS.UserModel.IWorkbook copy = value == ExcelVersion.Excel97to2003 ? (NPOI.SS.UserModel.IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
                    for (int s = 0; s < this.Book.NumberOfSheets; s++)
                    {
                        ISheet from = this.Book.GetSheetAt(s);
                        ISheet to = copy.CreateSheet(from.SheetName);
                        for (int r = from.FirstRowNum; r <= from.LastRowNum; r++)
                        {
                            IRow row = from.GetRow(r);
                            for (int c = 0; row != null && c < row.LastCellNum; c++)
                            {
                                ICell cell = row.GetCell(c);
                                if (cell != null)
                                {
                                    (to.GetRow(r) ?? to.CreateRow(r)).CreateCell(c).SetCellValue(Range.Text(cell));
                                }
                            }
                        }
                    }

                    this.Book = copy;
                }
            }
        }

        public IWorksheets Worksheets
        {
            get { return this; }
        }

        public IWorksheet this[int index]
        {
            get { return new Worksheet(this.Book.GetSheetAt(index)); }
        }

        public void SaveAs(string fileName)
        {
            try
            {
                using (FileStream stream = File.Create(fileName))
                {
                    this.Book.Write(stream);
                }
            }
            catch (IOException ex)
            {
                throw new ExcelWorkbookNotSavedException("The workbook could not be saved to " + fileName, ex);
            }
        }

        public void Close()
        {
            this.Book.Close();
        }

        public void Close(bool saveChanges)
        {
            this.Close();
        }
    }

    internal class Worksheet : IWorksheet
    {
        private readonly ISheet _sheet;

        public Worksheet(ISheet sheet)
        {
            _sheet = sheet;
        }

        public string Name
        {
            get { return _sheet.SheetName; }
            set { _sheet.Workbook.SetSheetName(_sheet.Workbook.GetSheetIndex(_sheet), value); }
        }

        public IRange Range
        {
            get { return new Range(_sheet, 1, 1); }
        }

        public IRange UsedRange
        {
            get
            {
                int firstRow = int.MaxValue, lastRow = 0, firstColumn = int.MaxValue, lastColumn = 0;
                for (int r = _sheet.FirstRowNum; r <= _sheet.LastRowNum; r++)
                {
                    IRow row = _sheet.GetRow(r);
                    for (int c = 0; row != null && c < row.LastCellNum; c++)
                    {
                        ICell cell = row.GetCell(c);
                        if (cell != null && Syncfusion.XlsIO.Range.Text(cell).Length > 0)
                        {
                            firstRow = Math.Min(firstRow, r + 1);
                            lastRow = r + 1;
                            firstColumn = Math.Min(firstColumn, c + 1);
                            lastColumn = Math.Max(lastColumn, c + 1);
                        }
                    }
                }

                return lastRow == 0 ? new Range(_sheet, 1, 1, 0, 0) : new Range(_sheet, firstRow, firstColumn, lastRow, lastColumn);
            }
        }

        /// <summary>
        /// This flag is ignored here: UsedRange counts only cells whose text is not empty, whereas
        /// XlsIO with the flag set also counts cells that carry only formatting.
        /// </summary>
        public bool UsedRangeIncludesFormatting { get; set; }

        public IRange[] Rows
        {
            get { return this.UsedRange.Rows; }
        }

        public void DeleteRow(int index)
        {
            IRow row = _sheet.GetRow(index - 1);
            if (row != null)
            {
                _sheet.RemoveRow(row);
            }

            if (index <= _sheet.LastRowNum)
            {
                _sheet.ShiftRows(index, _sheet.LastRowNum, -1);
            }
        }
    }

    /// <summary>
    /// One cell, or a rectangle of cells from it to (_lastRow, _lastColumn) whose value is its first cell's and whose style is set
    /// on all of them; rows and columns count from 1, as in XlsIO.
    /// </summary>
    internal class Range : IRange, IStyle, IFont, IInterior
    {
        private readonly ISheet _sheet;
        private readonly int _row;
        private readonly int _column;
        private readonly int _lastRow;
        private readonly int _lastColumn;

        public Range(ISheet sheet, int row, int column)
            : this(sheet, row, column, row, column)
        {
        }

        public Range(ISheet sheet, int row, int column, int lastRow, int lastColumn)
        {
            _sheet = sheet;
            _row = row;
            _column = column;
            _lastRow = lastRow;
            _lastColumn = lastColumn;
        }

        public IRange this[int row, int column]
        {
            get { return new Range(_sheet, row, column); }
        }

        /// <summary>
        /// The cell of an A1 address, e.g. "B14".
        /// </summary>
        public IRange this[string name]
        {
            get
            {
                NPOI.SS.Util.CellReference reference = new NPOI.SS.Util.CellReference(name);
                return new Range(_sheet, reference.Row + 1, reference.Col + 1);
            }
        }

        public string Value
        {
            get
            {
                ICell cell = _sheet.GetRow(_row - 1)?.GetCell(_column - 1);
                return cell == null ? string.Empty : Text(cell);
            }

            set { this.Cell().SetCellValue(value); }
        }

        public double ColumnWidth
        {
            get { return _sheet.GetColumnWidth(_column - 1) / 256.0; }
            set { _sheet.SetColumnWidth(_column - 1, (int)(value * 256)); }
        }

        public ExcelHAlign HorizontalAlignment
        {
            // Only right and left exist in this stub: any other alignment reads back and is set as
            // left, unlike XlsIO, which keeps center, justify and the rest.
            get { return this.Cell().CellStyle.Alignment == NPOI.SS.UserModel.HorizontalAlignment.Right ? ExcelHAlign.HAlignRight : ExcelHAlign.HAlignLeft; }
            set { this.Style(s => s.Alignment = value == ExcelHAlign.HAlignRight ? NPOI.SS.UserModel.HorizontalAlignment.Right : NPOI.SS.UserModel.HorizontalAlignment.Left); }
        }

        public IStyle CellStyle
        {
            get { return this; }
        }

        public ExcelKnownColors ColorIndex
        {
            // The getter always gives Grey_40_percent and the setter turns every color but
            // Pale_blue into grey 40 percent, unlike XlsIO, which keeps the color that was set.
            get { return ExcelKnownColors.Grey_40_percent; }
            set
            {
                this.Style(s =>
                {
                    s.FillForegroundColor = value == ExcelKnownColors.Pale_blue ? IndexedColors.PaleBlue.Index : IndexedColors.Grey40Percent.Index;
                    s.FillPattern = FillPattern.SolidForeground;
                });
            }
        }

        public IFont Font
        {
            get { return this; }
        }

        public bool Bold
        {
            get { return this.Cell().CellStyle.GetFont(_sheet.Workbook).IsBold; }
            set
            {
                // Unlike XlsIO, which changes only the bold of the cell's font, this gives each
                // cell a new default font, so its name, size and color are dropped.
                NPOI.SS.UserModel.IFont font = _sheet.Workbook.CreateFont();
                font.IsBold = value;
                this.Style(s => s.SetFont(font));
            }
        }

        internal static string Text(ICell cell)
        {
            return new DataFormatter().FormatCellValue(cell);
        }

        private ICell Cell()
        {
            IRow row = _sheet.GetRow(_row - 1) ?? _sheet.CreateRow(_row - 1);
            return row.GetCell(_column - 1) ?? row.CreateCell(_column - 1);
        }

        /// <summary>
        /// Gives each cell a style of its own, a copy of its style changed by the action.
        /// </summary>
        private void Style(Action<ICellStyle> change)
        {
            foreach (Range range in this.Cells)
            {
                ICell cell = range.Cell();
                ICellStyle style = _sheet.Workbook.CreateCellStyle();
                style.CloneStyleFrom(cell.CellStyle);
                change(style);
                cell.CellStyle = style;
            }
        }

        public IRange this[int row, int column, int lastRow, int lastColumn]
        {
            get { return new Range(_sheet, row, column, lastRow, lastColumn); }
        }

        public IRange[] Rows
        {
            get
            {
                IRange[] rows = new IRange[Math.Max(_lastRow - _row + 1, 0)];
                for (int r = 0; r < rows.Length; r++)
                {
                    rows[r] = new Range(_sheet, _row + r, _column, _row + r, _lastColumn);
                }

                return rows;
            }
        }

        public IRange[] Columns
        {
            get
            {
                IRange[] columns = new IRange[Math.Max(_lastColumn - _column + 1, 0)];
                for (int c = 0; c < columns.Length; c++)
                {
                    columns[c] = new Range(_sheet, _row, _column + c, _lastRow, _column + c);
                }

                return columns;
            }
        }

        public IRange[] Cells
        {
            get
            {
                IRange[] cells = new IRange[this.Count];
                int columns = _lastColumn - _column + 1;
                for (int i = 0; i < cells.Length; i++)
                {
                    cells[i] = new Range(_sheet, _row + (i / columns), _column + (i % columns));
                }

                return cells;
            }
        }

        public int Count
        {
            get { return Math.Max(_lastRow - _row + 1, 0) * Math.Max(_lastColumn - _column + 1, 0); }
        }

        public bool IsBlank
        {
            get { return this.Cells.All(c => string.IsNullOrEmpty(c.Value)); }
        }

        /// <summary>
        /// The cells' number format ("@": text).
        /// </summary>
        public string NumberFormat
        {
            get { return this.Cell().CellStyle.GetDataFormatString(); }
            set
            {
                short format = _sheet.Workbook.CreateDataFormat().GetFormat(value);
                this.Style(s => s.DataFormat = format);
            }
        }

        public IInterior Interior
        {
            get { return this; }
        }
    }
}
