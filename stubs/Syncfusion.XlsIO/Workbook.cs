// Stand-in for Syncfusion.XlsIO's workbook, worksheet and range (see ExcelEngine.cs), over an NPOI workbook.
using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Syncfusion.XlsIO
{
    public interface IWorkbook
    {
        ExcelVersion Version { get; set; }

        IWorksheets Worksheets { get; }

        void SaveAs(string fileName);

        void Close();
    }

    public interface IWorksheets
    {
        IWorksheet this[int index] { get; }
    }

    public interface IWorksheet
    {
        string Name { get; set; }

        IRange Range { get; }
    }

    public interface IRange
    {
        IRange this[int row, int column] { get; }

        IRange this[string name] { get; }

        string Value { get; set; }

        double ColumnWidth { get; set; }

        ExcelHAlign HorizontalAlignment { get; set; }

        IStyle CellStyle { get; }
    }

    public interface IStyle
    {
        ExcelKnownColors ColorIndex { get; set; }

        ExcelHAlign HorizontalAlignment { get; set; }

        IFont Font { get; }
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
        /// Excel97to2003 for an .xls workbook. Setting it on a workbook of the other format copies the sheets' values over.
        /// </summary>
        public ExcelVersion Version
        {
            get { return this.Book is HSSFWorkbook ? ExcelVersion.Excel97to2003 : ExcelVersion.Excel2007; }
            set
            {
                if (value != this.Version)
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
    }

    /// <summary>
    /// One cell; rows and columns count from 1, as in XlsIO.
    /// </summary>
    internal class Range : IRange, IStyle, IFont
    {
        private readonly ISheet _sheet;
        private readonly int _row;
        private readonly int _column;

        public Range(ISheet sheet, int row, int column)
        {
            _sheet = sheet;
            _row = row;
            _column = column;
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
            get { return this.Cell().CellStyle.Alignment == NPOI.SS.UserModel.HorizontalAlignment.Right ? ExcelHAlign.HAlignRight : ExcelHAlign.HAlignLeft; }
            set { this.Style(s => s.Alignment = value == ExcelHAlign.HAlignRight ? NPOI.SS.UserModel.HorizontalAlignment.Right : NPOI.SS.UserModel.HorizontalAlignment.Left); }
        }

        public IStyle CellStyle
        {
            get { return this; }
        }

        public ExcelKnownColors ColorIndex
        {
            get { return ExcelKnownColors.Grey_40_percent; }
            set
            {
                this.Style(s =>
                {
                    s.FillForegroundColor = IndexedColors.Grey40Percent.Index;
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
        /// Gives the cell a style of its own, a copy of its style changed by the action.
        /// </summary>
        private void Style(Action<ICellStyle> change)
        {
            ICell cell = this.Cell();
            ICellStyle style = _sheet.Workbook.CreateCellStyle();
            style.CloneStyleFrom(cell.CellStyle);
            change(style);
            cell.CellStyle = style;
        }
    }
}
