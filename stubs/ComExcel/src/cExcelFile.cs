// Stand-in for the outside library COM.Excel.dll (not to be had): only the members and enum values that
// 011_Web/src/User/Excel.cs calls, written from those callers. The workbook is written as BIFF .xls by NPOI.
using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace COM.Excel
{
    public class cExcelFile
    {
        public enum MarginTypes { xlsLeftMargin, xlsRightMargin, xlsTopMargin, xlsBottomMargin }
        public enum FontFormatting { xlsNoFormat }
        public enum ValueTypes { xlsText }
        public enum CellFont { xlsFont0 }
        public enum CellAlignment { xlsLeftAlign }
        public enum CellHiddenLocked { xlsNormal }

        private string fileName;
        private HSSFWorkbook book;
        private ISheet sheet;
        private ICellStyle leftStyle;

        public bool PrintGridLines
        {
            get { return sheet.IsPrintGridlines; }
            set { sheet.IsPrintGridlines = value; }
        }

        public int CreateFile(string path)
        {
            fileName = path;
            book = new HSSFWorkbook();
            sheet = book.CreateSheet("Sheet1");
            leftStyle = book.CreateCellStyle();
            leftStyle.Alignment = HorizontalAlignment.Left;
            return 0;
        }

        public void SetMargin(ref MarginTypes margin, ref double inches)
        {
            MarginType t = margin == MarginTypes.xlsLeftMargin ? MarginType.LeftMargin
                : margin == MarginTypes.xlsRightMargin ? MarginType.RightMargin
                : margin == MarginTypes.xlsTopMargin ? MarginType.TopMargin : MarginType.BottomMargin;
            sheet.SetMargin(t, inches);
        }

        /// <summary>Sets the workbook's default font (font 0).</summary>
        public void SetFont(ref string name, ref short points, ref FontFormatting format)
        {
            IFont font = book.GetFontAt(0);
            font.FontName = name;
            font.FontHeightInPoints = points;
        }

        /// <summary>Width in characters of the 1-based columns first..last.</summary>
        public void SetColumnWidth(ref byte first, ref byte last, ref short width)
        {
            for (int c = first; c <= last; c++)
            {
                sheet.SetColumnWidth(c - 1, width * 256);
            }
        }

        public void SetHeader(ref string text)
        {
            sheet.Header.Center = text;
        }

        public void SetFooter(ref string text)
        {
            sheet.Footer.Center = text;
        }

        /// <summary>Writes a value at the 1-based row and column.</summary>
        public void WriteValue(ref ValueTypes type, ref CellFont font, ref CellAlignment align, ref CellHiddenLocked locked, ref int row, ref int col, ref object value, ref int cellFormat)
        {
            IRow r = sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1);
            ICell cell = r.CreateCell(col - 1, CellType.String);
            cell.SetCellValue(value == null ? "" : value.ToString());
            cell.CellStyle = leftStyle;
        }

        /// <summary>Writes the workbook to the file given to CreateFile; 0 when written.</summary>
        public int CloseFile()
        {
            try
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    book.Write(fs);
                }
                return 0;
            }
            catch (IOException)
            {
                return 1;
            }
            catch (UnauthorizedAccessException)
            {
                return 1;
            }
        }
    }
}
