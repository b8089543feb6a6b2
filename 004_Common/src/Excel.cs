/*
 * Writes the first table of a DataSet to an Excel file at the constructor's path through a COM
 * cExcelFile object. Export first runs ExcelFormat, which creates the file and sets margins, font,
 * column width, header and footer. It then runs WriteExcel, which fills the cells and closes the
 * file. The COM calls take every argument by ref, hence the local variable for each setting, and
 * Export returns true only when both steps succeed.
 */
using System;
using System.Data;

namespace Common
{
    /// <summary>
    ///               此类主要用于导入导出Excel单据        
    /// </summary>
    public class Excel
    {
        private COM.Excel.cExcelFile excel;
        private string _excelPath = "";
        public Excel(string excelPath)
        {
            _excelPath = excelPath;
            excel = new COM.Excel.cExcelFile();
        }
        /// <summary>
        /// 导出
        /// </summary>
        public bool Export(DataSet ds)
        {
            bool r = false;
            if (!ExcelFormat())
                r = false;
            else
            {
                if (WriteExcel(ds))
                    r = true;
                else
                    r = false;
            }
            return r;
        }
        /// <summary>
        /// 向excel中写入数据
        /// </summary>
        private bool WriteExcel(DataSet ds)
        {
            // Every cell is written as a left-aligned, unlocked string in normal font on worksheet
            // 0. Row 1 holds the column names and each DataRow takes the next row, with 1-based
            // column numbers mapped to 0-based row indexes. For example, columns Name and Qty with
            // two rows fill cells 1,1 through 3,2.
            bool r = false;
            COM.Excel.cExcelFile.ValueTypes i_ValueType = COM.Excel.cExcelFile.ValueTypes.ValueType_Str;
            COM.Excel.cExcelFile.CellFont i_CellFont = COM.Excel.cExcelFile.CellFont.CFont_Normal;
            COM.Excel.cExcelFile.CellAlignment i_Alignment = COM.Excel.cExcelFile.CellAlignment.Align_Left;
            COM.Excel.cExcelFile.CellHiddenLocked i_Locked = COM.Excel.cExcelFile.CellHiddenLocked.Unlocked;
            int Row = 1;
            int Column = 1;
            int i_worksheet = 0;
            object cellVal;
            for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
            {
                cellVal = ds.Tables[0].Columns[i].ColumnName;
                excel.WriteValue(ref i_ValueType, ref i_CellFont, ref i_Alignment, ref i_Locked, ref Row, ref Column, ref cellVal, ref i_worksheet);
                Column++;
            }
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                Row++;
                // Column is left at count+1 after the header loop or the previous row, so it must
                // be reset for each row.
                Column = 1;
                for (; Column <= dr.Table.Columns.Count; Column++)
                {
                    cellVal = dr[Column - 1].ToString();
                    excel.WriteValue(ref i_ValueType, ref i_CellFont, ref i_Alignment, ref i_Locked, ref Row, ref Column, ref cellVal, ref i_worksheet);
                }
            }
            // Success is judged only by CloseFile returning 0; exceptions from WriteValue are not
            // caught here and reach the caller of Export.
            int e = excel.CloseFile();
            if (e != 0)
            {
                r = false;
            }
            else { r = true; }
            return r;
        }
        /// <summary>
        /// Excel初始化
        /// </summary>
        private bool ExcelFormat()
        {
            bool r = false;
            // Any exception from CreateFile or the formatting calls becomes a false result, so
            // Export then skips writing.
            try
            {
                excel.CreateFile(_excelPath);
                excel.PrintGridLines = false;
                COM.Excel.cExcelFile.MarginTypes mtBottom = COM.Excel.cExcelFile.MarginTypes.mtMarginBottom;
                COM.Excel.cExcelFile.MarginTypes mtTop = COM.Excel.cExcelFile.MarginTypes.mtMarginHeader;
                COM.Excel.cExcelFile.MarginTypes mtLeft = COM.Excel.cExcelFile.MarginTypes.mtMarginLeft;
                COM.Excel.cExcelFile.MarginTypes mtRight = COM.Excel.cExcelFile.MarginTypes.mtMarginRight;
                double Margin = 1.5;
                excel.SetMargin(ref mtBottom, ref Margin);
                excel.SetMargin(ref mtTop, ref Margin);
                excel.SetMargin(ref mtLeft, ref Margin);
                excel.SetMargin(ref mtRight, ref Margin);
                COM.Excel.cExcelFile.FontFormatting fTypeface = COM.Excel.cExcelFile.FontFormatting.fNormal;
                string Tfont = "宋体";
                short Tsize = 12;
                excel.SetFont(ref Tfont, ref Tsize, ref fTypeface);
                byte Index = 1;
                byte Cols = 12;
                short Width = 18;
                excel.SetColumnWidth(ref Index, ref Cols, ref Width);
                string header = "头";
                string foot = "角";
                excel.SetHeader(ref header);
                excel.SetFooter(ref foot);
                r = true;
            }
            catch
            {
                r = false;
            }
            return r;
        }
    }
}
