/*
 * Looks up units in the UserApply table for the statistics pages and sends a DataTable as an .xls
 * download. GetUnitIds and GetUnitName work in opposite directions: the first turns a unit type
 * into a comma list of PkIds, and the second turns such a list back into names. ToExcel writes
 * through cExcelFile to a temp file, reads the bytes into memory, deletes the file, and sends the
 * bytes as the whole response.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using COM.Excel;
using DataAccess;

namespace Common
{
    /// <summary>
    /// BrineRia 统计页（AsseStat、UnitStat、eduStat）用的单位查询和 Excel 导出。
    /// 单位即 UserApply 表的一行：PkId、UnitName、UnitType。
    /// </summary>
    public class BrineRia
    {
        /// <summary>
        /// 某一类单位的编号，以逗号分隔；没有时为 "0"
        /// </summary>
        public static string GetUnitIds(string unitType)
        {
            // Casting the column to varchar lets it compare as text against the varchar parameter.
            DataSet ds = Database.ExecuteDataset(CommandType.Text, "select PkId from UserApply where cast(UnitType as varchar(20))=@UnitType order by PkId",
                Database.MakeInParam("@UnitType", SqlDbType.VarChar, 20, unitType));
            StringBuilder ids = new StringBuilder();
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                ids.Append(ids.Length == 0 ? "" : ",").Append(dr["PkId"]);
            }
            // Returns "0" when nothing matches. GetUnitName skips 0, so that result maps back to
            // the unit type.
            return ids.Length == 0 ? "0" : ids.ToString();
        }

        /// <summary>
        /// 单位编号（逗号分隔）对应的单位名称，以顿号分隔；没有单位时为单位类型
        /// </summary>
        public static string GetUnitName(string ids, string unitType)
        {
            StringBuilder names = new StringBuilder();
            foreach (string id in ids.Split(','))
            {
                int pkId;
                // Blank entries, non-numbers and 0 are skipped. For example, "3, x,0,5" looks up
                // only 3 and 5.
                if (!int.TryParse(id.Trim(), out pkId) || pkId == 0)
                {
                    continue;
                }
                DataSet ds = Database.ExecuteDataset(CommandType.Text, "select UnitName from UserApply where PkId=@PkId",
                    Database.MakeInParam("@PkId", SqlDbType.Int, 4, pkId));
                // An id with no matching row adds nothing to the result.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    names.Append(names.Length == 0 ? "" : "、").Append(ds.Tables[0].Rows[0]["UnitName"]);
                }
            }
            return names.Length == 0 ? unitType : names.ToString();
        }

        /// <summary>
        /// 把表格（首行为列名）写成 .xls 文件，作为 fileName.xls 下载
        /// </summary>
        public static void ToExcel(DataTable dt, string fileName)
        {
            string path = Path.GetTempFileName();
            cExcelFile excel = new cExcelFile();
            excel.CreateFile(path);
            cExcelFile.ValueTypes vt = cExcelFile.ValueTypes.xlsText;
            cExcelFile.CellFont f = cExcelFile.CellFont.xlsFont0;
            cExcelFile.CellAlignment a = cExcelFile.CellAlignment.xlsLeftAlign;
            cExcelFile.CellHiddenLocked cf = cExcelFile.CellHiddenLocked.xlsNormal;
            int border = 0;
            // Cells are addressed from 1. Row 1 holds the column names and data rows start at 2.
            int row = 1;
            object val;
            for (int column = 1; column <= dt.Columns.Count; column++)
            {
                val = dt.Columns[column - 1].ColumnName;
                // WriteValue takes every argument by ref, so all its inputs are held in locals.
                excel.WriteValue(ref vt, ref f, ref a, ref cf, ref row, ref column, ref val, ref border);
            }
            foreach (DataRow dr in dt.Rows)
            {
                row++;
                for (int column = 1; column <= dt.Columns.Count; column++)
                {
                    // Every value is written as text through ToString, so DBNull becomes an empty
                    // cell.
                    val = dr[column - 1].ToString();
                    excel.WriteValue(ref vt, ref f, ref a, ref cf, ref row, ref column, ref val, ref border);
                }
            }
            excel.CloseFile();
            byte[] data = File.ReadAllBytes(path);
            File.Delete(path);

            HttpResponse resp = HttpContext.Current.Response;
            resp.Clear();
            resp.HeaderEncoding = Encoding.UTF8;
            // The name is URL-encoded in UTF-8 so that non-ASCII file names survive in the header.
            resp.AppendHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(fileName + ".xls", Encoding.UTF8));
            resp.ContentType = "application/ms-excel";
            resp.BinaryWrite(data);
            // End stops the request here, so nothing more is appended to the file bytes.
            resp.End();
        }
    }
}
