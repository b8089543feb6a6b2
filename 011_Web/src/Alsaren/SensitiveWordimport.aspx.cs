/*
 * Imports sensitive words from an uploaded Excel sheet into the word store. The click handler
 * saves the upload under images/uploadfiles and reads Sheet1 through the ACE provider. If that
 * fails or yields no columns, it reads the sheet again through the Jet provider. It then checks
 * every row against the stored words, the rest of the sheet and the level column. Rows are
 * inserted, the operation logged and the page closed only when every row passes, so one bad row
 * stops the whole batch before anything is written.
 */
namespace Web.Alsaren
{
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.IO;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using DataAccess;
    using DataAccess.Model;

    public class SensitiveWordimport : AdminPageBase
    {
        protected HtmlForm form1;

        protected FileUpload FileUpload1;

        protected Button BtnImport;
        protected Label lbmessage;
        /// <summary>
        /// Authorization runs on every request; only on the first load is the import button hidden
        /// for accounts whose IsEqualAdmin is 1.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            authorizationAdmin();
            if (!IsPostBack)
            {
                if (IsEqualAdmin == 1)
                {
                    BtnImport.Visible = false;
                }
            }
        }

        protected void BtnImport_Click(object sender, EventArgs e)
        {

            if (!FileUpload1.HasFile)
            {
                lbmessage.Text = "请您选择Excel文件！";
                return;
            }
            // The extension is lowercased first, so "Words.XLSX" passes the check below.
            string fileExtension = Path.GetExtension(FileUpload1.FileName).ToString().ToLower();
            if (fileExtension != ".xls" && fileExtension != ".et" && fileExtension != ".xlsx")
            {
                lbmessage.Text = "上传文件格式不正确，只接受.xls或.et或.xlsx格式！";
                return;
            }
            if (!Directory.Exists(Server.MapPath("~/images/uploadfiles/")))
            {
                Directory.CreateDirectory(Server.MapPath("~/images/uploadfiles/"));
            }
            string savefileName = FileUpload1.FileName;
            string excelPath = Server.MapPath("~/images/uploadfiles/" + savefileName);
            FileUpload1.SaveAs(excelPath);
            DataSet ds = new DataSet();
            // If the ACE read returns null, the || short-circuits before Tables[0] is touched, and
            // the Jet reader gets a second try.
            ds = ExcelSqlConnection(excelPath, savefileName);
            if (ds == null || ds.Tables[0].Columns.Count < 1)
            {
                ds = ExcelSqlConnection2003(excelPath, savefileName);
            }
            // Both readers return null only after an exception, such as a missing provider, no
            // Sheet1 or a corrupt file.
            if (ds == null)
            {
                this.lbmessage.Text = "Excel文件读取失败，请检查文件内容！";
                return;
            }
            DataRow[] drS = ds.Tables[0].Select();
            int sheetCount = ds.Tables[0].Rows.Count;
            if (sheetCount == 0)
            {
                this.lbmessage.Text = "Excel表为空表，无数据！";
                return;
            }

            bool import = true;
            string errMessage = "";

            // view covers the uploaded sheet, to find repeats inside the file, and nameView covers
            // the words already stored; both are refiltered for each row.
            DataView view = new DataView();
            view.Table = ds.Tables[0];
            DataView nameView = new DataView();
            nameView.Table = ( new GetData( )).GetSensitiveWords().Tables[0];
            // Reported row numbers are i + 2 because HDR=YES turns the sheet's first row into
            // column names: i = 0 is sheet row 2. The loop stops at the first bad row, so only one
            // error is ever shown.
            for (int i = 0; i < drS.Length; i++)
            {
                string word = drS[i]["敏感词"].ToString();
                if (word.Trim() == "")
                {
                    errMessage = "敏感词不能为空！错误位于第[" + (i + 2) + "]行。";
                    import = false;
                    break;
                }
                // Single quotes are doubled so that a word like O'Neil becomes 'O''Neil' and the
                // filter expression still parses; any stored match rejects the row.
                nameView.RowFilter="Word = '" + word.Replace("'", "''") +"'";
                if (nameView.Count >= 1)
                {
                    errMessage = "敏感词已存在！错误位于第[" + (i + 2) + "]行。";
                    import = false;
                    break;
                }
                view.RowFilter = "敏感词 =  '" + word.Replace("'", "''") + "'";
                // The count is above 1, not 0, because the filter always matches the current row
                // itself.
                if (view.Count > 1)
                {
                    errMessage = "敏感词在excel中已存在！错误位于第[" + (i + 2) + "]行。";
                    import = false;
                    break;
                }
                string level = drS[i]["敏感等级"].ToString();
                if (level.Trim() == "")
                {
                    errMessage = "敏感等级不能为空！错误位于第[" + (i + 2) + "]行。";
                    import = false;
                    break;
                }
                int levelValue;
                // "3" passes, while "3.5" or "high" fail; this check is what lets int.Parse in the
                // insert loop run without throwing.
                if (!int.TryParse(level, out levelValue))
                {
                    errMessage = "敏感等级必须为数字！错误位于第[" + (i + 2) + "]行。";
                    import = false;
                    break;
                }

            }
            if (import)//执行导入
            {
                GetData GetData1 = new GetData();
                DataSet dsArticle = new DataSet();
                dsArticle = GetData1.GetSensitiveWords();
                ModifyData ModifyData1 = new ModifyData();
                DataRow drArticle = dsArticle.Tables["table"].NewRow();
                // Validation has already passed for every row, so this loop only builds and
                // inserts records, each with a fresh 32-hex-digit id from the "N" format.
                for (int i = 0; i < drS.Length; i++)
                {

                    SensitiveWord sensitiveWord = new SensitiveWord
                    {
                        ID = Guid.NewGuid().ToString("N"),
                        Level = int.Parse(drS[i]["敏感等级"].ToString()),
                        Word = drS[i]["敏感词"].ToString()
                    };
                    SensitiveWords.Insert(sensitiveWord);
                }
                SetOperationLog("敏感词添加", "操作成功", "批量导入敏感词Excel列表", 0);
                lbmessage.Text = "导入成功(...1秒后自动关闭)！";
                // The startup script runs delayClose() in the browser once the postback response
                // loads.
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "", "delayClose();", true);
            }
            else
            {
                lbmessage.Text = "数据填写不正确！请检查！" + errMessage;
            }
        }

        /// <summary>
        /// Jet reader for older .xls files. HDR=YES takes column names from the first row, and
        /// IMEX=1 reads mixed columns as text, so levels arrive as strings. It always selects
        /// Sheet1; tableName only names the filled DataTable. Any failure closes the connection and
        /// returns null.
        /// </summary>
        private DataSet ExcelSqlConnection2003(string filepath, string tableName)
        {
            string strCon = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filepath + ";Extended Properties='Excel 8.0;HDR=YES;IMEX=1'";
            OleDbConnection Conn = new OleDbConnection(strCon);
            try
            {
                string strCom = string.Format("SELECT * FROM [Sheet1$]");


                Conn.Open();
                OleDbDataAdapter myCommand = new OleDbDataAdapter(strCom, Conn);

                DataSet ds = new DataSet();
                myCommand.Fill(ds, "[" + tableName + "$]");
                Conn.Close();
                return ds;
            }
            catch
            {
              
                Conn.Close();
               
                return null;
            }

        }

        /// <summary>
        /// ACE counterpart of the Jet reader, tried first because it also opens .xlsx; same Sheet1
        /// query, same null-on-failure contract.
        /// </summary>
        private DataSet ExcelSqlConnection(string filepath, string tableName)
        {
            string strCon = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + filepath + ";Extended Properties='Excel 12.0;HDR=YES;IMEX=1'";
            OleDbConnection Conn = new OleDbConnection(strCon);
            try
            {
                string strCom = string.Format("SELECT * FROM [Sheet1$]");

                Conn.Open();
                OleDbDataAdapter myCommand = new OleDbDataAdapter(strCom, Conn);

                DataSet ds = new DataSet();
                myCommand.Fill(ds, "[" + tableName + "$]");
                Conn.Close();
                return ds;
            }
            catch
            {
                Conn.Close();
                return null;
            }

        }

       
    }
}
