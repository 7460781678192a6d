// Stand-in for DevExpress (not available here): DevExpress.Spreadsheet and
// DevExpress.XtraSpreadsheet. It only covers the members LapMonitor calls: loading a workbook and
// saving it as .xlsx, which NPOI does (an .xls is read with HSSFWorkbook and written with
// XSSFWorkbook, sheet by sheet: cell values and types, formulas, number formats, fonts,
// alignment, column widths, row heights and merged regions; then the defined names).
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace DevExpress.Spreadsheet
{
    /// <summary>
    /// DevExpress's DocumentFormat has more members than these three, such as Csv and Xlsm, which
    /// this stub does not declare.
    /// </summary>
    public enum DocumentFormat
    {
        Undefined,
        Xls,
        Xlsx
    }

    public interface ISpreadsheetComponent
    {
        bool LoadDocument(string fileName);
    }

    public interface IWorkbook : ISpreadsheetComponent
    {
        void SaveDocument(string fileName, DocumentFormat format);
    }

    /// <summary>A workbook read and written by NPOI.</summary>
    internal sealed class NpoiWorkbook : IWorkbook
    {
        private NPOI.SS.UserModel.IWorkbook m_workbook;

        public bool LoadDocument(string fileName)
        {
            using var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            m_workbook = WorkbookFactory.Create(stream);
            return m_workbook != null;
        }

        public void SaveDocument(string fileName, DocumentFormat format)
        {
            // A DevExpress workbook already holds an empty document before anything is loaded, so
            // it can be saved at once; this stub throws InvalidOperationException if LoadDocument
            // has not run.
            if (m_workbook == null)
            {
                throw new InvalidOperationException("No document is loaded.");
            }
            // DevExpress can also save as Xls and other formats, but this stub writes only Xlsx
            // and throws NotSupportedException for any other value.
            if (format != DocumentFormat.Xlsx)
            {
                throw new NotSupportedException($"Saving as {format} is not supported.");
            }
            // An .xls goes through XlsxCopier. That copy keeps only cell values, formulas, cell
            // styles, fonts, column widths, hidden columns, row heights, merged regions and
            // defined names. Pictures, comments, hyperlinks, conditional formats and data
            // validation, which DevExpress would keep when converting, are lost.
            NPOI.SS.UserModel.IWorkbook target = m_workbook is XSSFWorkbook ? m_workbook : XlsxCopier.Copy(m_workbook);
            using var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            target.Write(stream, false);
        }
    }

    /// <summary>Copies any NPOI workbook into a new XSSFWorkbook.</summary>
    internal static class XlsxCopier
    {
        internal static XSSFWorkbook Copy(NPOI.SS.UserModel.IWorkbook source)
        {
            var target = new XSSFWorkbook();
            var styles = new Dictionary<short, ICellStyle>();
            var fonts = new Dictionary<short, IFont>();
            for (int s = 0; s < source.NumberOfSheets; s++)
            {
                ISheet from = source.GetSheetAt(s);
                ISheet to = target.CreateSheet(from.SheetName);
                CopySheet(source, target, from, to, styles, fonts);
            }
            if (source.NumberOfSheets > 0)
            {
                target.SetActiveSheet(Math.Min(source.ActiveSheetIndex, source.NumberOfSheets - 1));
            }
            // Defined names (the zones the workbooks name) go across with the cells.
            foreach (IName name in source.GetAllNames())
            {
                if (name.IsFunctionName || name.IsDeleted || string.IsNullOrEmpty(name.RefersToFormula))
                {
                    continue;
                }
                IName copy = target.CreateName();
                copy.NameName = name.NameName;
                if (name.SheetIndex >= 0)
                {
                    copy.SheetIndex = name.SheetIndex;
                }
                copy.RefersToFormula = name.RefersToFormula;
            }
            return target;
        }

        private static void CopySheet(NPOI.SS.UserModel.IWorkbook source, XSSFWorkbook target, ISheet from, ISheet to, Dictionary<short, ICellStyle> styles, Dictionary<short, IFont> fonts)
        {
            int maxColumn = 0;
            for (int r = from.FirstRowNum; r <= from.LastRowNum; r++)
            {
                IRow row = from.GetRow(r);
                if (row == null)
                {
                    continue;
                }
                IRow newRow = to.CreateRow(r);
                if (row.Height != from.DefaultRowHeight)
                {
                    newRow.Height = row.Height;
                }
                if (row.FirstCellNum < 0)
                {
                    continue;
                }
                for (int c = row.FirstCellNum; c < row.LastCellNum; c++)
                {
                    ICell cell = row.GetCell(c);
                    if (cell == null)
                    {
                        continue;
                    }
                    maxColumn = Math.Max(maxColumn, c);
                    ICell newCell = newRow.CreateCell(c);
                    newCell.CellStyle = GetStyle(source, target, cell.CellStyle, styles, fonts);
                    CopyValue(cell, newCell);
                }
            }
            for (int c = 0; c <= maxColumn; c++)
            {
                to.SetColumnWidth(c, from.GetColumnWidth(c));
                if (from.IsColumnHidden(c))
                {
                    to.SetColumnHidden(c, true);
                }
            }
            for (int m = 0; m < from.NumMergedRegions; m++)
            {
                CellRangeAddress region = from.GetMergedRegion(m);
                to.AddMergedRegion(new CellRangeAddress(region.FirstRow, region.LastRow, region.FirstColumn, region.LastColumn));
            }
        }

        private static void CopyValue(ICell cell, ICell newCell)
        {
            switch (cell.CellType)
            {
                case CellType.Numeric:
                    newCell.SetCellValue(cell.NumericCellValue);
                    break;
                case CellType.String:
                    newCell.SetCellValue(cell.StringCellValue);
                    break;
                case CellType.Boolean:
                    newCell.SetCellValue(cell.BooleanCellValue);
                    break;
                case CellType.Error:
                    newCell.SetCellErrorValue(cell.ErrorCellValue);
                    break;
                case CellType.Formula:
                    try
                    {
                        newCell.SetCellFormula(cell.CellFormula);
                    }
                    catch (Exception)
                    {
                        CopyCachedValue(cell, newCell);
                    }
                    break;
                default:
                    newCell.SetBlank();
                    break;
            }
        }

        /// <summary>A formula that XSSF cannot take keeps its last computed value.</summary>
        private static void CopyCachedValue(ICell cell, ICell newCell)
        {
            switch (cell.CachedFormulaResultType)
            {
                case CellType.Numeric:
                    newCell.SetCellValue(cell.NumericCellValue);
                    break;
                case CellType.String:
                    newCell.SetCellValue(cell.StringCellValue);
                    break;
                case CellType.Boolean:
                    newCell.SetCellValue(cell.BooleanCellValue);
                    break;
                case CellType.Error:
                    newCell.SetCellErrorValue(cell.ErrorCellValue);
                    break;
                default:
                    newCell.SetBlank();
                    break;
            }
        }

        private static ICellStyle GetStyle(NPOI.SS.UserModel.IWorkbook source, XSSFWorkbook target, ICellStyle style, Dictionary<short, ICellStyle> styles, Dictionary<short, IFont> fonts)
        {
            if (styles.TryGetValue(style.Index, out ICellStyle copy))
            {
                return copy;
            }
            copy = target.CreateCellStyle();
            copy.DataFormat = target.CreateDataFormat().GetFormat(style.GetDataFormatString() ?? "General");
            copy.Alignment = style.Alignment;
            copy.VerticalAlignment = style.VerticalAlignment;
            copy.WrapText = style.WrapText;
            copy.Indention = style.Indention;
            copy.Rotation = style.Rotation;
            copy.BorderTop = style.BorderTop;
            copy.BorderBottom = style.BorderBottom;
            copy.BorderLeft = style.BorderLeft;
            copy.BorderRight = style.BorderRight;
            copy.FillPattern = style.FillPattern;
            copy.FillForegroundColor = style.FillForegroundColor;
            copy.FillBackgroundColor = style.FillBackgroundColor;
            copy.SetFont(GetFont(source, target, style.GetFont(source), fonts));
            styles[style.Index] = copy;
            return copy;
        }

        private static IFont GetFont(NPOI.SS.UserModel.IWorkbook source, XSSFWorkbook target, IFont font, Dictionary<short, IFont> fonts)
        {
            if (fonts.TryGetValue(font.Index, out IFont copy))
            {
                return copy;
            }
            copy = target.CreateFont();
            copy.FontName = font.FontName;
            copy.FontHeight = font.FontHeight;
            copy.IsBold = font.IsBold;
            copy.IsItalic = font.IsItalic;
            copy.IsStrikeout = font.IsStrikeout;
            copy.Underline = font.Underline;
            copy.Color = font.Color;
            copy.TypeOffset = font.TypeOffset;
            fonts[font.Index] = copy;
            return copy;
        }
    }
}

namespace DevExpress.XtraSpreadsheet
{
    using DevExpress.Spreadsheet;

    /// <summary>
    /// Holds a workbook; nothing is shown. A Component rather than a Control, so that a
    /// conversion needs no display.
    /// </summary>
    public class SpreadsheetControl : System.ComponentModel.Component
    {
        public IWorkbook Document { get; } = new NpoiWorkbook();
    }
}
