/*
 * Imports users in bulk from an uploaded Excel workbook on an admin page. Page_Load runs
 * authorizationAdmin and enables the import button only when calderoFunctionControle.IsEditUser
 * allows it. BtnImport_Click saves the upload to a temp file and reads Sheet1 through OLE DB,
 * trying ACE first and then Jet. It deletes the file, then checks every row against column rules
 * and against snapshots of existing users, departments and user groups. Checking stops at the
 * first bad row and nothing is written; only when every row passes are rows handed one by one to
 * ModifyData.users and an operation log entry recorded.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DataAccess;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text.RegularExpressions;

namespace Web.Alsaren
{
    public class userImport : AdminPageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected FileUpload FileUpload1;
        protected Button BtnImport;
        protected Label lbmessage;

        /// <summary>
        /// Runs authorizationAdmin before anything else, and recomputes the button state on every
        /// request, postbacks included.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            authorizationAdmin();
            BtnImport.Enabled = calderoFunctionControle.IsEditUser();
            if (!calderoFunctionControle.IsEditUser())
            {
                BtnImport.ToolTip = "当前受基础服务平台控制或序列号限制不可注册用户信息";
            }
        }
        // 用户导入Excel
        protected void BtnImport_Click(object sender, EventArgs e)
        {
            // Every early return leaves the database untouched; lbmessage is the only feedback
            // shown to the user.
            if (!FileUpload1.HasFile)
            {
                lbmessage.Text = "请您选择Excel文件！";
                return;
            }
            // The extension is lower-cased, so ".XLSX" passes. Only the name is checked here: a
            // file that OLE DB cannot open makes both readers return null, which is caught below.
            string filetype = System.IO.Path.GetExtension(FileUpload1.FileName).ToString().ToLower();
            if (filetype != ".xls" && filetype != ".et" && filetype != ".xlsx")
            {
                lbmessage.Text = "上传文件格式不正确，只接受.xls或.et或.xlsx格式！";
                return;
            }

            if (!System.IO.Directory.Exists(Server.MapPath("~/Images/uploadfiles/")))
            {
                System.IO.Directory.CreateDirectory(Server.MapPath("~/Images/uploadfiles/"));
            }
            string filename = FileUpload1.FileName;
            // The upload is saved under a fresh GUID name in the system temp folder, so concurrent
            // imports never share a path. The client's file name goes on only as the DataSet table
            // name.
            string filepath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + filetype);
            FileUpload1.SaveAs(filepath);

            DataSet ds = new DataSet();
            try
            {
            // The ACE (Excel 12.0) reader is tried first. When it returns null, or a first table
            // with no columns, the Jet (Excel 8.0) reader is tried on the same file.
            ds = ExcelSqlConnection(filepath, filename);
            if (ds== null || ds.Tables[0].Columns .Count <1)
            {
                ds = ExcelSqlConnection2003(filepath, filename);
            }
            }
            finally
            {
                // ReleaseObjectPool lets pooled OLE DB connections drop their hold on the file so
                // Delete can succeed. An IOException from Delete is swallowed so a leftover temp
                // file never fails the import.
                try
                {
                    OleDbConnection.ReleaseObjectPool();
                    File.Delete(filepath);
                }
                catch (IOException) { }
            }
            // Both readers return null on any exception, including a workbook without Sheet1, so
            // this one check covers every unreadable file.
            if (ds == null || ds.Tables.Count == 0)
            {
                lbmessage.Text = "无法读取Excel文件，请确认工作表名称为Sheet1！";
                return;
            }

            // The dr array feeds both the validation loop and the insert loop, so a row's index
            // means the same row in both.
            System.Data.DataRow[] dr = ds.Tables[0].Select();// 读取出表中的所有行数据
            

            int rownum = ds.Tables[0].Rows.Count;
            if (rownum == 0)
            {
                lbmessage.Text = "Excel表为空表，无数据！";
                return;
            }

            // IsOk and errstr carry the first failure out of the loop. Every check sets both and
            // breaks, so at most one error message is ever shown.
            bool IsOk = true;
            string errstr = "";
            // dataView over the sheet finds duplicates inside the file. dv, dvdept and dvusergroup
            // are loaded once before the loop, so rows from this import are never in them.
            DataView dataView = new DataView();
            dataView.Table = ds.Tables[0];
            DataView dv = new DataView();
            dv.Table = new DataAccess.GetData().Users().Tables[0];
            DataView dvdept = new DataView();
            dvdept.Table = new DataAccess.GetData().Department().Tables[0];
            DataView dvusergroup = new DataView();
            dvusergroup.Table = new DataAccess.GetData().usersGroup().Tables[0];

            // Reported row numbers are i + 2 because sheet row 1 is the header consumed by
            // HDR=YES; the first data row (i = 0) is reported as row 2.
            for (int i = 0; i < dr.Length; i++)
            {
                // Indexing a column the sheet lacks throws, so every header read below must exist
                // in Sheet1.
                string uname = dr[i]["用户帐号"].ToString();
                if (uname.Trim() =="")
                {
                    errstr = "用户帐号不能为空！错误位于第[" + (i + 2) + "]行。";
                    IsOk = false;
                    break;
                }
                else
                {
                    // An account is accepted when its trimmed length is 4 to 16. Single quotes are
                    // doubled so a name like o'neil filters literally instead of breaking the
                    // RowFilter expression.
                    if (uname.Trim().Length >=4 && uname.Trim().Length <=16)
                    { 
                    dv.RowFilter = "userName = '" + uname.Replace("'", "''") + "'";
                    if (dv.Count >= 1)
                    {
                        errstr = "用户帐号已存在！错误位于第[" + (i + 2) + "]行。";
                        IsOk = false;
                        break;
                    }

                    dataView.RowFilter = "用户帐号 =  '" + uname.Replace("'", "''") + "'";
                    // The check is Count > 1 because the current row always matches its own
                    // filter. Two rows holding "abcd" give Count 2, so the error is reported at
                    // the first of them.
                    if (dataView.Count > 1)
                    {
                        errstr = "用户帐号在excel中已存在！错误位于第[" + (i + 2) + "]行。";
                        IsOk = false;
                        break;
                    }
                    } 
                    else { errstr = "用户帐号长度应在4到16位之间！错误位于第[" + (i + 2) + "]行。"; IsOk = false; break; }
                }

                string fullName = dr[i]["用户名称"].ToString();
                if (fullName.Trim() == "")
                {
                    errstr = "用户名称不能为空！错误位于第[" + (i + 2) + "]行。";
                    IsOk = false;
                    break;
                }
                else
                {
                    // After the empty check this accepts names of up to 16 characters after
                    // trimming.
                    if (fullName.Trim().Length < 1 || fullName.Trim().Length > 16 )
                    {
                        errstr = "用户名称长度不能小于1位且不能大于16位！错误位于第[" + (i + 2) + "]行。";
                        IsOk = false;
                        break;
                    }
                }

                string password = dr[i]["密码"].ToString();
                if (password.Trim() == "")
                {
                    errstr = "密码不能为空！错误位于第[" + (i + 2) + "]行。";
                    IsOk = false;
                    break;
                }
                else 
                {
                    // Length is measured after trimming; the stored value is the raw cell text.
                    if (password.Trim().Length < 4 || password.Trim().Length > 16 )
                    {
                        errstr = "密码长度不能小于4位且不能大于16位！错误位于第[" + (i + 2) + "]行。";
                        IsOk = false;
                        break;
                    }
                }

                string question = dr[i]["密码提示问题"].ToString();
                if (question.Trim() == "")
                {
                    errstr = "密码提示问题不能为空！错误位于第[" + (i + 2) + "]行。";
                    IsOk = false;
                    break;
                }
                else 
                {
                    if (question.Trim().Length < 1 || question.Trim().Length > 30)
                    {
                        errstr = "密码提示问题长度不能小于1位且不能大于30位！错误位于第[" + (i + 2) + "]行。";
                        IsOk = false;
                        break;
                    }
                }

                string answer = dr[i]["密码问题答案"].ToString();
                if (answer.Trim() == "")
                {
                    errstr = "密码问题答案不能为空！错误位于第[" + (i + 2) + "]行。";
                    IsOk = false;
                    break;
                }
                else 
                {
                    if (answer.Trim().Length < 1 || answer.Trim().Length > 30)
                    {
                        errstr = "密码问题答案长度不能小于1位且不能大于30位！错误位于第[" + (i + 2) + "]行。";
                        IsOk = false;
                        break;
                    }
                }

                string sex = dr[i]["性别"].ToString();
                // Sex may be empty or one of the two allowed values; an empty value is stored as
                // an empty string.
                if (sex.Trim() != "男" && sex.Trim() != "女" && sex.Trim() !="")
                {
                    errstr = "性别只能为“男”或者“女”！错误位于第[" + (i + 2) + "]行。";
                    IsOk = false;
                    break;
                }

                string born = dr[i]["出生日期"].ToString();
                if (born.Trim() !="")
                {
                    try {
                        // The result is discarded: this only proves the text parses in the current
                        // culture. It is parsed again during insert.
                        Convert.ToDateTime(born);
                    }
                    catch
                    {
                        errstr = "出生日期填写格式不正确！错误位于第[" + (i + 2) + "]行。";
                        IsOk = false;
                        break;
                    }
                }

                string QQ = dr[i]["QQ号码"].ToString();
                if (QQ.Trim() != "")
                {
                    // The raw value is matched, not the trimmed one, so surrounding spaces fail
                    // the digits-only pattern.
                    System.Text.RegularExpressions.Regex regXT = new System.Text.RegularExpressions.Regex(@"^[0-9]*$");
                    if (!regXT.IsMatch(QQ))
                    {
                        errstr = "QQ号码格式填写不正确！错误位于第[" + (i + 2) + "]行。";
                        IsOk = false;
                        break;
                    }
                }

                string email = dr[i]["电子邮箱"].ToString();
                if (email.Trim() == "")
                {
                    errstr = "电子邮箱不能为空！错误位于第[" + (i + 2) + "]行。";
                    IsOk = false;
                    break;
                }
                System.Text.RegularExpressions.Regex regXE = new System.Text.RegularExpressions.Regex(@"^\w+((-\w+)|(\.\w+))*\@\w+((\.|-)\w+)*\.\w+$");
                if (!regXE.IsMatch(email))
                {
                    errstr = "电子邮箱格式填写不正确！错误位于第[" + (i + 2) + "]行。";
                    IsOk = false;
                    break;
                }

                string intro = dr[i]["个人简介"].ToString();
                if (intro.Trim() != "" && intro.Trim().Length > 50)
                {
                    errstr = "个人简介长度不能大于50位！错误位于第[" + (i + 2) + "]行。";
                    IsOk = false;
                    break;
                }

                string tel = dr[i]["联系电话"].ToString();
                // Unlike the other fields, the limit applies to the untrimmed length.
                if (tel.Trim() != "" && tel.Length > 30)
                {
                    errstr = "联系电话格式位数太长！错误位于第[" + (i + 2) + "]行。";
                    IsOk = false;
                    break;
                }

                string departmentId = dr[i]["所在部门ID"].ToString();
                if (departmentId.Trim() == "")
                {
                    errstr = "所在部门ID不能为空！错误位于第[" + (i + 2) + "]行。";
                    IsOk = false;
                    break;
                }
                else
                {
                    // The digits-only check runs before the filter, so the id can be put into the
                    // RowFilter without escaping. It must then match exactly one pkId in the
                    // department snapshot.
                    System.Text.RegularExpressions.Regex regXD = new System.Text.RegularExpressions.Regex(@"^[0-9]*$");
                    if (!regXD.IsMatch(departmentId))
                    {
                        errstr = "所在部门ID格式填写不正确！错误位于第[" + (i + 2) + "]行。";
                        IsOk = false;
                        break;
                    }
                    else 
                    {
                        dvdept.RowFilter = "pkId = '" + departmentId + "'";
                        if (dvdept.Count != 1)
                        {
                            errstr = "所在部门ID不存在！请参考部门管理中的ID填写。错误位于第[" + (i + 2) + "]行。";
                            IsOk = false;
                            break;
                        }
                    }
                }

                string usersGroupId = dr[i]["用户组ID"].ToString();
                // An empty value or "1" skips the lookup. Empty becomes group 1 at insert.
                if (usersGroupId.Trim() != "" && usersGroupId.Trim() != "1")                    
                {

                    System.Text.RegularExpressions.Regex regXU = new System.Text.RegularExpressions.Regex(@"^[0-9]*$");
                    if (!regXU.IsMatch(usersGroupId))
                    {
                        errstr = "用户组ID格式填写不正确！错误位于第[" + (i + 2) + "]行。";
                        IsOk = false;
                        break;
                    }
                    else
                    {
                        dvusergroup.RowFilter = "pkId = '" + usersGroupId + "'";
                        if (dvusergroup.Count != 1)
                        {
                            errstr = "用户组ID不存在！请参考普通用户分组管理中的用户组编号填写。错误位于第[" + (i + 2) + "]行。";
                            IsOk = false;
                            break;
                        }
                    }
                }

                string company = dr[i]["工作单位"].ToString();
                if (company.Trim() != "" && company.Trim().Length > 50)
                {
                    errstr = "工作单位长度不能大于50位！错误位于第[" + (i + 2) + "]行。";
                    IsOk = false;
                    break;
                }
            }
            if (IsOk)
            {
                GetData gd = new GetData();
                DataSet ds1 = new DataSet();
                // The DataSet from UsersByPkId(0) is used for the users schema of its table named
                // "table", from which rows are built with NewRow.
                ds1 = gd.UsersByPkId(0);

                ModifyData md = new ModifyData();
                // One DataRow is built once and refilled on every pass. Each column is assigned in
                // every pass, born included in both branches, so no value carries over from the
                // previous row.
                DataRow newrow = ds1.Tables["table"].NewRow();

                for (int i = 0; i < dr.Length ; i++)
                { 
                    // Besides the sheet values, each row gets fixed defaults: pkId 0; examine,
                    // Auditing and isCalderoUser set to 1; counters and flags set to 0; and the
                    // default photo. logIp and logTime record the importing request's address and
                    // the server time.
                    newrow["pkId"] = 0;
                    newrow["userName"] = dr[i]["用户帐号"].ToString();
                    newrow["fullName"] = dr[i]["用户名称"].ToString();
                    newrow["password"] = dr[i]["密码"].ToString();
                    newrow["question"] = dr[i]["密码提示问题"].ToString();
                    newrow["answer"] = dr[i]["密码问题答案"].ToString();
                    if (dr[i]["性别"].ToString() =="")
                    { newrow["sex"] = ""; }
                    else
                    {
                        newrow["sex"] = dr[i]["性别"].ToString();
                    }
                    newrow["QQ"] = dr[i]["QQ号码"].ToString();
                    newrow["email"] = dr[i]["电子邮箱"].ToString();
                    newrow["intro"] = dr[i]["个人简介"].ToString();
                    newrow["loginIp"] = null;
                    newrow["loginNum"] = 0;
                    newrow["loginTime"] = DBNull.Value;
                    newrow["logIp"] = Request.UserHostAddress ;
                    newrow["logTime"] = System.DateTime.Now;
                    newrow["tel"] = dr[i]["联系电话"].ToString();
                    newrow["photo"] = "/images/userphoto/noUserPhoto.jpg";
                    newrow["examine"] = 1;
                    newrow["departmentId"] = dr[i]["所在部门ID"].ToString();
                    newrow["company"] = dr[i]["工作单位"].ToString();
                    newrow["appear"] = 0;
                    newrow["networkTest"] = 0;
                    newrow["Auditing"] = 1;
                    newrow["manageAll"] = 0;
                    newrow["readInfoType"] = 0;
                    // An empty group becomes 1, matching the skip in validation.
                    if (dr[i]["用户组ID"].ToString() =="")
                    {newrow["usersGroupId"] = 1;}
                    else
                    { newrow["usersGroupId"] = dr[i]["用户组ID"].ToString(); }
                    newrow["isCalderoUser"] = 1;
                    if (dr[i]["出生日期"].ToString() != "")
                    {
                        try
                        {
                            // Rows reach this point only after the same parse succeeded during
                            // validation. The catch substitutes the current time.
                            newrow["born"] = Convert.ToDateTime(dr[i]["出生日期"].ToString());
                        }
                        catch
                        { newrow["born"] = System.DateTime.Now; }
                    }
                    else
                    { newrow["born"] = DBNull.Value; }
                    newrow["isDel"] = 0;
                    newrow["pwdlevel"] = 0;
                        
                    md.users(newrow);
                }

                // Reached only after every row has been passed to md.users.
                SetOperationLog("用户添加", "操作成功", "批量导入普通用户Excel列表", 0);
                lbmessage.Text = "导入成功！";
                
            }
            else { lbmessage.Text = "数据填写不正确！请检查！" + errstr; }
        }

        /// <summary>  
        /// Excel低版本连接字符串(.xls)
        /// </summary>  
        /// <param name="filepath">Excel文件路径</param> 
        /// <param name="tableName">数据集中的表名称</param> 
        /// <returns>数据集</returns>  
        private DataSet ExcelSqlConnection2003(string filepath, string tableName)
        {
            // HDR=YES takes the first sheet row as column names, and IMEX=1 reads mixed-type
            // columns as text. The query always reads Sheet1; tableName only names the table
            // inside the DataSet. Any exception closes the connection and yields null.
            string strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filepath + ";Extended Properties='Excel 8.0;HDR=YES;IMEX=1'";
            OleDbConnection conn = new OleDbConnection(strConn);
            try
            {
                string strExcel = string.Format("SELECT * FROM [Sheet1$]");
                conn.Open();
                OleDbDataAdapter adapter = new OleDbDataAdapter(strExcel, conn);
                DataSet ds = new DataSet();
                adapter.Fill(ds, "[" + tableName + "$]");
                conn.Close();
                return ds;
            }
            catch
            {
                conn.Close();
                return null;    
            }
        }    

        /// <summary>  
        /// Excel高版本连接字符串(.xlsx)
        /// </summary>  
        /// <param name="filepath">Excel文件路径</param> 
        /// <param name="tableName">数据集中的表名称</param>  
        /// <returns>数据集</returns>  
        private DataSet ExcelSqlConnection(string filepath, string tableName)
        {

            // Same read as ExcelSqlConnection2003 but through the ACE provider, which also opens
            // .xlsx. It is tried first by the import.
            string strConn = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + filepath + ";Extended Properties='Excel 12.0;HDR=YES;IMEX=1'";
            OleDbConnection conn = new OleDbConnection(strConn);
            try
            {
                string strExcel = string.Format("SELECT * FROM [Sheet1$]");
                conn.Open();
                OleDbDataAdapter adapter = new OleDbDataAdapter(strExcel, conn);
                DataSet ds = new DataSet();
                adapter.Fill(ds, "[" + tableName + "$]");
                conn.Close();
                return ds;
            }
            catch
            {
                conn.Close();
                return null;
            }
        }  //使用OleDbDataAdapter.Fill 方法填充数据集
    }
}
