/*
 * Exports a database table to an Excel file through COM.Excel's cExcelFile. Export runs
 * ExcelFormat, which creates the file and sets margins, font, column width, header and footer. It
 * then runs WriteExcel, which writes a title row and then the data rows fetched 500 at a time by
 * GetNextData. currentPage and recordCount are shared instance state that is never reset, so a
 * second Export on the same instance starts from the page where the first one stopped.
 */
using System.Data;

using COM.Excel;

namespace Web.User
{
    /// <summary>
    /// Excel 的摘要说明
    /// </summary>
    public class Excel
    {
        private string _excelPath = "";
        private string _tableName = "";
        /// <summary>
        /// currentPage is 1-based and only WriteExcel increases it; recordCount is refreshed by ref
        /// on every GetNextData call.
        /// </summary>
        private int currentPage = 1;
        private int pageSize = 500;
        private int recordCount;
        private cExcelFile excel;
        public Excel(string excelPath, string tableName)
        {
            _excelPath = excelPath;
            _tableName = tableName;
            excel = new cExcelFile();
        }
        /// <summary>
        /// Returns true only when both steps succeed; if formatting fails, WriteExcel is never
        /// called.
        /// </summary>
        public bool Export()
        {
            bool flag=false;
            if (!ExcelFormat())
            {
                flag = false;
            }
            else if (WriteExcel())
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
            return flag;
        }
        private bool ExcelFormat()
        {
            bool flag = false;
            try
            {
                excel.CreateFile(_excelPath);
                excel.PrintGridLines = false;
                cExcelFile.MarginTypes lf = cExcelFile.MarginTypes.xlsTopMargin;
                cExcelFile.MarginTypes rf = cExcelFile.MarginTypes.xlsLeftMargin;
                cExcelFile.MarginTypes tf = cExcelFile.MarginTypes.xlsRightMargin;
                cExcelFile.MarginTypes bf = cExcelFile.MarginTypes.xlsBottomMargin;
                double i = 1.5;
                // All four margins receive the same 1.5 value, so which variable holds which
                // margin type does not change the result.
                excel.SetMargin(ref lf, ref i);
                excel.SetMargin(ref rf, ref i);
                excel.SetMargin(ref tf, ref i);
                excel.SetMargin(ref bf, ref i);

                //设定excel文件的默认字体
                cExcelFile.FontFormatting f=cExcelFile.FontFormatting.xlsNoFormat;
                string text="宋体";
                short fontsize = 12;
                excel.SetFont(ref text,ref fontsize,ref f);

                //设定excel文件的默认列宽
                byte cp = (byte)1;
                byte ct=(byte)12;
                short rs=18;
                excel.SetColumnWidth(ref cp,ref ct,ref rs);

                //设定excel文件的页头和页脚
                string head="头";
                string bottom="角";
                excel.SetHeader(ref head);
                excel.SetFooter(ref bottom);
                flag = true;
            }
            catch
            {
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// Every cell is written as left-aligned text with 1-based row and column indexes. Row 1 is
        /// the title row. Exceptions are not caught here, so they escape Export.
        /// </summary>
        private bool WriteExcel()
        {
            bool flag = false;
            cExcelFile.ValueTypes vt = cExcelFile.ValueTypes.xlsText;
            cExcelFile.CellFont f = cExcelFile.CellFont.xlsFont0;
            cExcelFile.CellAlignment a = cExcelFile.CellAlignment.xlsLeftAlign;
            cExcelFile.CellHiddenLocked cf = cExcelFile.CellHiddenLocked.xlsNormal;
            int border = 0;
            DataSet ds = (new DataAccess.GetData()).SignUpBuildFieldByTableName(_tableName);

            int row=1;
            int column = 1;
            object val = "PkId";
            excel.WriteValue(ref vt,ref f,ref a,ref cf,ref row,ref column,ref val,ref border);

            // Field titles go to columns 2 onward after "PkId" in column 1. They line up with the
            // data only when each data row's first column is the key and its other columns follow
            // the ShowName order.
            foreach(DataRow dr in ds.Tables[0].Rows)
            {
                column++;
                val = dr["ShowName"].ToString();
                excel.WriteValue(ref vt, ref f, ref a, ref cf, ref row, ref column, ref val, ref border);                
            }
          
            // With recordCount 1200 and pageSize 500, pages 1 to 3 are written, and the call at
            // currentPage 4 returns null and ends the loop.
            while(true)
            {
                DataSet newData = GetNextData();
                if (newData == null)
                {
                    break;
                }
                else
                {
                    foreach (DataRow dr in newData.Tables[0].Rows)
                    {
                        row++;
                        column = 1;
                        // The column index runs from 1 to Columns.Count while the DataRow index is
                        // 0-based, hence dr[column - 1]. DBNull values become empty text.
                        for (; column <= dr.Table.Columns.Count; column++)
                        {
                            val = dr[column - 1].ToString();
                            excel.WriteValue(ref vt, ref f, ref a, ref cf, ref row, ref column, ref val, ref border);
                        }
                    }
                }
                currentPage++;
            }

            //关闭excel文件
            int i = excel.CloseFile();
            // A CloseFile result of 0 counts as success; any other value makes the export report
            // failure.
            if (i != 0)
            {
                flag = false;
            }
            else
            {
                flag = true;
            }
            return flag;
        }
        private DataSet GetNextData()
        {
            // The page is queried before the range check, so the final call fetches a page past
            // the end and discards it. With recordCount 0, pageCount is 0 and the first call
            // returns null, which leaves only the title row in the file.
            DataSet ds = (new DataAccess.GetData()).SignUpTableByAll(currentPage, pageSize, _tableName, ref recordCount);
            int pageCount = 0;
            if (recordCount % pageSize == 0)
            {
                pageCount = recordCount / pageSize;
            }
            else
            {
                pageCount = recordCount / pageSize + 1;
            }
            if (currentPage > pageCount)
            {
                return null;
            }
            else
            {
                return ds;
            }
        }

    }
}
