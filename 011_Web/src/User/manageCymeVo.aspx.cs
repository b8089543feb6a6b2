/*
 * Runs a user page for posting a template document (.doc or .xls) together with a roster read from
 * an Excel sheet. From the same page the user can list, open, finish, reopen and delete these
 * postings, and download a zip of the files that were turned in. Page_Load checks login and
 * rights, then sets filePath to the ~/images/CymeVo/ folder. On a first request with a non-zero
 * BigClassID it builds the menu breadcrumb and lets Initialize act on the "ac" query value. The
 * roster users.xml sits at the folder root, and each posting's files go in a subfolder named by
 * its ID. AddSave_Click writes the template and roster at the root first and moves them into that
 * subfolder only after the record gets an ID.
 */
namespace Web.User
{
    using DataAccess;
    using DataAccess.Model;
    using ICSharpCode.SharpZipLib.Zip;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;
    using System.IO;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class manageCymeVo : UserPageBase
    {
        /// <summary>
        /// Filled by reference through authorizationUser, and only when the query gives a non-zero
        /// menu ID.
        /// </summary>
        private bool canManage;
        protected HtmlTableRow AddContainer;
        protected Button AddSave;
        protected TextBox AddTitle;
        protected FileUpload AddUserNames;
        public DataView dv;
        protected HtmlForm form1;
        protected HtmlTableRow ListButtonContainer;
        protected HtmlTableRow ListContainer;
        protected DataList menuNav;
        /// <summary>
        /// Index of the next free slot in menuSet while menuNavBuild recurses; starts at 0 on each
        /// request because the page object is new.
        /// </summary>
        protected int menuNum;
        /// <summary>
        /// Menu names from the current menu up to the root, leaf first; menuNavDataBind gives it 20
        /// slots.
        /// </summary>
        protected string[] menuSet;
        protected CheckBox ReloadUsers;
        protected Label showPage;
        protected HtmlTableRow StatisticsContainer;
        protected GridView userNameList;
        protected FileUpload AddFile;
        protected TextBox AddMemo;
        /// <summary>
        /// These backing fields are overwritten from the query string every time the matching
        /// property getter runs.
        /// </summary>
        private int pageCount;
        private int recordCount;
        private int pageIndex;
        private int bigClassID;
        private int menuID;
        private int id;
        private string filePath;
        public List<CymeVo> list;
        public CymeVo detail;

        /// <summary>
        /// Walks the menu tree upward by recursion: column 1 of the first row is the parent ID and
        /// column 2 the name. For example, menu 5 with parent 3 and root parent 0 leaves menuSet[0]
        /// as the name of 5, menuSet[1] as the name of 3, and menuNum as 1.
        /// </summary>
        private void menuNavBuild(int pkId)
        {
            GetData data = new GetData();
            DataSet menuData = new DataSet();
            menuData = data.MenuByPkIdAndGradeId(pkId, 0xf4240);
            // Reads Rows[0] with no row count check, so the menu ID must exist.
            int parentId = Convert.ToInt32(menuData.Tables["table"].Rows[0][1].ToString());
            this.menuSet[this.menuNum] = menuData.Tables["table"].Rows[0][2].ToString();
            if (parentId != 0)
            {
                this.menuNum++;
                this.menuNavBuild(parentId);
            }
        }

        /// <summary>
        /// Reverses menuSet so the breadcrumb runs from the root down. With menuNum 1, source[0]
        /// takes menuSet[1] (the root) and source[1] takes menuSet[0].
        /// </summary>
        private void menuNavDataBind()
        {
            this.menuSet = new string[20];
            this.menuNavBuild(this.MenuID);
            string[] source = new string[this.menuNum + 1];
            for (int i = 0; i <= this.menuNum; i++)
            {
                source[i] = this.menuSet[this.menuNum - i];
            }
            this.menuNav.DataSource = source;
            this.menuNav.DataBind();
            int index = 0;
            // Each item's "menuName" label is set by position, so item order must match the order
            // of source.
            foreach (DataListItem item in this.menuNav.Items)
            {
                Label label = (Label) item.FindControl("menuName");
                label.Text = source[index];
                index++;
            }
        }

        /// <summary>
        /// Handles the add form, which is a postback. It relies on Page_Load having already set
        /// filePath, because Initialize does not run on postbacks.
        /// </summary>
        protected void AddSave_Click(object sender, EventArgs e)
        {
            string title = this.AddTitle.Text.Trim();
            string memo = this.AddMemo.Text.Trim();
            if (title.Length > 0)
            {
                // Takes the text after the last dot and lower-cases it, so "Form.DOC" gives "doc".
                // A name with no dot makes LastIndexOf return -1, and the whole name is used.
                string fileExtension = this.AddFile.FileName.Substring(this.AddFile.FileName.LastIndexOf('.') + 1).ToLower();
                if ((fileExtension == "doc") || (fileExtension == "xls"))
                {
                    // Saved under a fixed root name because the record ID that names its final
                    // folder does not exist yet.
                    this.AddFile.SaveAs(this.filePath + "template." + fileExtension);
                    bool reloadUsers = this.ReloadUsers.Checked;
                    // The roster is replaced only when the box is checked and the upload ends in
                    // ".xls" (case-insensitive). Otherwise the users.xml already at the root is
                    // reused for this posting.
                    if (reloadUsers && this.AddUserNames.FileName.EndsWith(".xls", true, null))
                    {
                        this.AddUserNames.SaveAs(this.filePath + "users.xls");
                        DataSet users = this.ExcelToDst(this.filePath + "users.xls");
                        if (users != null)
                        {
                            // The schema is written so that the ReadXml calls with ReadSchema get
                            // back the same columns.
                            users.WriteXml(this.filePath + "users.xml", XmlWriteMode.WriteSchema);
                        }
                        else
                        {
                            base.Response.Write("<html><head><script>alert('对不起,学校名单无法读取,请检查后重新提交!'); history.go(-1);</script></head></html>");
                            base.Response.End();
                            return;
                        }
                    }
                    CymeVo sfw = new CymeVo();
                    sfw.ID = 0;
                    // Strips the dot and extension: "Form.doc" has length 8, minus 3+1 gives
                    // "Form".
                    sfw.FileName = this.AddFile.FileName.Substring(0, this.AddFile.FileName.Length - (fileExtension.Length + 1));
                    sfw.FileExtension = fileExtension;
                    sfw.JoinTime = DateTime.Now;
                    sfw.BigClassID = this.BigClassID;
                    sfw.Memo = memo;
                    sfw.Title = title;
                    sfw.UserID = base.UserId;
                    // GetCymeVoUsers reads the root users.xml, so any new roster has to be written
                    // before this line.
                    sfw.Users = this.GetCymeVoUsers();
                    sfw.IsOver = CymeVoIsOver.UnOver;
                    // Add returns the new ID. On 0 no folder is made and the template stays at the
                    // root, yet the user is still sent back to the list.
                    sfw.ID = CymeVo.Add(sfw);
                    if (sfw.ID != 0)
                    {
                        if (!Directory.Exists(this.filePath + sfw.ID.ToString()))
                        {
                            Directory.CreateDirectory(this.filePath + sfw.ID.ToString());
                        }
                        // In the record folder the upload keeps its original name, extension
                        // included.
                        File.Move(this.filePath + "template." + fileExtension, this.filePath + sfw.ID.ToString() + @"/" + this.AddFile.FileName);
                        if (File.Exists(this.filePath + "users.xml"))
                        {
                            File.Copy(this.filePath + "users.xml", this.filePath + sfw.ID.ToString() + @"/users.xml");
                        }
                    }
                    base.Response.Redirect("manageCymeVo.aspx?ac=list&currentPageIndex=" + this.PageIndex.ToString() + "&bigClassID=" + this.BigClassID.ToString() + "&menuID=" + this.MenuID.ToString());
                    base.Response.End();
                    return;
                }
            }
            // Reached when the title is empty or the extension is neither doc nor xls.
            base.Response.Write("<html><head><script>alert('对不起,您提交的信息有误,请完善后重新提交!'); history.go(-1);</script></head></html>");
            base.Response.End();
        }

        /// <summary>
        /// Adds each file to the zip as an entry named by its bare file name and copies it in
        /// chunks of at most 1 MiB. A 2.5 MiB file goes through as 1, 1 and 0.5 MiB, with chunkSize
        /// cut to the remainder on the last pass. The caller has to Finish and Close the stream.
        /// </summary>
        private void Compression(List<string> files, ZipOutputStream stream)
        {
            byte[] buffer = new byte[0x100000];
            foreach (string file in files)
            {
                int chunkSize = 0x100000;
                long written = 0L;
                FileStream input = File.OpenRead(file);
                ZipEntry entry = new ZipEntry(Path.GetFileName(file));
                entry.DateTime = DateTime.Now;
                // The entry size is set from the file length before PutNextEntry writes the entry
                // header.
                entry.Size = input.Length;
                stream.PutNextEntry(entry);
                while (written < input.Length)
                {
                    if ((input.Length - written) < 0x100000L)
                    {
                        chunkSize = (int) (input.Length - written);
                    }
                    input.Read(buffer, 0, chunkSize);
                    stream.Write(buffer, 0, chunkSize);
                    written += chunkSize;
                }
                input.Close();
            }
        }

        /// <summary>
        /// Lets only the record's owner delete it. Every file under the record's folder, subfolders
        /// included, is deleted before the database row is removed.
        /// </summary>
        private void Delete()
        {
            CymeVo sfw = null;
            int pkId = this.PKID;
            if (pkId != 0)
            {
                sfw = CymeVo.Get(pkId);
            }
            if (sfw == null)
            {
                base.Response.Write("<html><head><script>alert('找不到相关数据!');history.go(-1);</script></head></html>");
                base.Response.End();
            }
            else if (sfw.UserID == base.UserId)
            {
                foreach (string file in Directory.GetFiles(this.filePath + sfw.ID.ToString(), "*", SearchOption.AllDirectories))
                {
                    File.Delete(file);
                }
                CymeVo.Delete(sfw);
                // The return link passes type= and menuid=. BigClassID falls back to "type", and
                // QueryString lookups ignore case, so both values are read back.
                base.Response.Write("<html><head><script>alert('删除成功!');location.href = 'manageCymeVo.aspx?type=" + this.BigClassID.ToString() + "&menuid=" + this.MenuID.ToString() + "&ac=list&currentPageIndex=" + this.PageIndex.ToString() + "'; </script></head></html>");
                base.Response.End();
            }
            else
            {
                base.Response.Write("<html><head><script>alert('你没有权限删除!');history.go(-1);</script></head></html>");
                base.Response.End();
            }
        }

        /// <summary>
        /// Collects the files of users marked as submitted, each expected as SchoolName.extension
        /// in the record folder, and zips them into Title.zip in that same folder before streaming
        /// it. A missing record and any exception both end in the same generic alert.
        /// </summary>
        protected void DownloadAllFiles()
        {
            try
            {
                int pkId = this.PKID;
                CymeVo sfw = null;
                if (pkId > 0)
                {
                    sfw = CymeVo.Get(pkId);
                }
                if (sfw != null)
                {
                    List<string> files = new List<string>();
                    string filename = HttpContext.Current.Server.MapPath("~/images/CymeVo/" + sfw.ID.ToString() + "/");
                    string item = null;
                    foreach (CymeVoUsers user in sfw.Users)
                    {
                        if (user.IsSubmit)
                        {
                            item = user.SchoolName + "." + sfw.FileExtension;
                            files.Add(filename + item);
                        }
                    }
                    ZipOutputStream stream = new ZipOutputStream(File.Create(filename + sfw.Title + ".zip"));
                    this.Compression(files, stream);
                    stream.Finish();
                    stream.Close();
                    this.Download(filename + sfw.Title + ".zip");
                    return;
                }
            }
            catch
            {
            }
            base.Response.Write("<html><head><script>alert('发生未知错误!');history.go(-1);</script></head></html>");
            base.Response.End();
        }

        /// <summary>
        /// Sends the file as an attachment with a URL-encoded name and its exact length, then ends
        /// the response so no page markup follows.
        /// </summary>
        private void Download(string filepath)
        {
            FileInfo info = new FileInfo(filepath);
            base.Response.Clear();
            base.Response.AppendHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(info.Name));
            base.Response.AppendHeader("Content-Length", info.Length.ToString());
            base.Response.Charset = "gb2312";
            base.Response.ContentType = "application/octet-stream";
            base.Response.TransmitFile(info.FullName);
            base.Response.End();
        }

        /// <summary>
        /// Opens the workbook through the Jet OLE DB provider and reads every row of the first
        /// table the schema lists. The result is a DataSet whose only table is renamed "Users". It
        /// returns null when there are fewer than 3 columns, because GetCymeVoUsers reads columns 0
        /// to 2, or on any error.
        /// </summary>
        private DataSet ExcelToDst(string Path)
        {
            DataSet result;
            try
            {
                string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path + ";Extended Properties=Excel 8.0;";
                OleDbConnection connection = new OleDbConnection(connectionString);
                connection.Open();
                // The fourth restriction is TABLE_TYPE, so only table entries are listed.
                object[] restrictions = new object[] { null, null, null, "TABLE" };
                DataTable oleDbSchemaTable = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, restrictions);
                string tableName = oleDbSchemaTable.Rows[0]["TABLE_NAME"].ToString();
                string query = "select * from [" + tableName + "]";
                OleDbDataAdapter adapter = new OleDbDataAdapter(query, connectionString);
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet, "table0");
                adapter.Dispose();
                connection.Close();
                dataSet.Tables[0].TableName = "Users";
                if (dataSet.Tables[0].Columns.Count < 3)
                {
                    dataSet = null;
                }
                result = dataSet;
            }
            catch
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Loads one page of records for the current BigClassID and fills recordCount and
        /// pageCount. TurnOverPage then uses those counts to render the pager into showPage, with
        /// links built from currentUrl.
        /// </summary>
        private void Gets()
        {
            this.list = CymeVo.Gets(this.PageIndex, base.pageSize, "BigClassID = " + this.BigClassID.ToString(), "", "", out this.recordCount, out this.pageCount);
            this.TurnOverPage(this.PageIndex, this.recordCount, base.pageSize, this.currentUrl, this.showPage);
        }

        /// <summary>
        /// Builds one roster entry per row of the root users.xml, numbered from 1. Columns 0, 1 and
        /// 2 give user name, school and region. Each entry starts as not submitted with SubmitTime
        /// set to 1 January 2000. It returns an empty list if the file is absent.
        /// </summary>
        private List<CymeVoUsers> GetCymeVoUsers()
        {
            List<CymeVoUsers> list = new List<CymeVoUsers>();
            DataSet dataSet = new DataSet();
            if (!File.Exists(this.filePath + "/users.xml"))
            {
                return list;
            }
            dataSet.ReadXml(this.filePath + "/users.xml", XmlReadMode.ReadSchema);
            if ((dataSet != null) && (dataSet.Tables.Count > 0))
            {
                for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                {
                    CymeVoUsers item = new CymeVoUsers();
                    item.ID = i + 1;
                    item.UserName = dataSet.Tables[0].Rows[i][0].ToString();
                    item.SchoolName = dataSet.Tables[0].Rows[i][1].ToString();
                    item.Region = dataSet.Tables[0].Rows[i][2].ToString();
                    item.IsSubmit = false;
                    item.SubmitTime = new DateTime(0x7d0, 1, 1);
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Acts on the "ac" value, which AC turns into "list" when missing. Any value not matched
        /// here leaves every panel in its default state.
        /// </summary>
        private void Initialize()
        {
            string action;
            if (((action = this.AC) != null) && (action == "list"))
            {
                this.ListContainer.Visible = true;
                this.ListButtonContainer.Visible = true;
                this.Gets();
            }
            else if (action == "add")
            {
                this.AddContainer.Visible = true;
                DataSet dataSet = new DataSet();
                // The add form shows the roster that will be used if no new one is uploaded.
                if (File.Exists(this.filePath + "users.xml"))
                {
                    dataSet.ReadXml(this.filePath + "users.xml", XmlReadMode.ReadSchema);
                    this.userNameList.DataSource = dataSet.Tables[0];
                    this.userNameList.DataBind();
                }
            }
            else if (action == "delete")
            {
                this.Delete();
            }
            else if (action == "unover")
            {
                this.SetOver(CymeVoIsOver.UnOver);
            }
            else if (action == "over")
            {
                this.SetOver(CymeVoIsOver.Over);
            }
            else if (action == "stat")
            {
                this.StatisticsContainer.Visible = true;
                this.Statistics();
            }
            else if (action == "download")
            {
                this.DownloadAllFiles();
            }
        }

        /// <summary>
        /// Compares IsSubmit as 0 or 1, so a sort puts users who have not submitted before those
        /// who have. List.Sort is not stable, so order among equal users may change.
        /// </summary>
        private static int CompareUser(CymeVoUsers user1, CymeVoUsers user2)
        {
            return Convert.ToInt32(user1.IsSubmit).CompareTo(Convert.ToInt32(user2.IsSubmit));
        }

        /// <summary>
        /// The order of checks matters: an anonymous user is redirected first, then menu
        /// authorization and purview are checked. filePath is set only after both pass and before
        /// any handler or event that uses it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (base.UserId == 0)
            {
                base.Response.Redirect("~/User/zmkm.aspx");
                base.Response.End();
            }
            else
            {
                if (this.MenuID != 0)
                {
                    base.authorizationUser(this.MenuID, ref this.canManage);
                }
                // Runs even when MenuID is 0, so a request without menuid is judged by whatever
                // purview that ID returns.
                PurviewData purView = PurviewSet.GetPurView(this.MenuID);
                if (purView.ManageAll == 0)
                {
                    base.Response.Write("<html><head><script>alert('对不起,您无权管理!'); history.go(-1);</script></head></html>");
                    base.Response.End();
                }
                else
                {
                    this.filePath = HttpContext.Current.Server.MapPath("~/images/CymeVo/");
                    // Postbacks skip the dispatch. Their work happens in event handlers such as
                    // AddSave_Click.
                    if (!this.IsPostBack && (this.BigClassID != 0))
                    {
                        this.menuNavDataBind();
                        this.Initialize();
                    }
                }
            }
        }

        /// <summary>
        /// Loads the record by PKID, stores the new finished state and returns to the list on the
        /// same page and class. A missing or non-positive ID gives a not-found alert.
        /// </summary>
        private void SetOver(CymeVoIsOver over)
        {
            this.id = this.PKID;
            CymeVo sfw = null;
            if (this.id > 0)
            {
                sfw = CymeVo.Get(this.id);
            }
            if (sfw != null)
            {
                sfw.IsOver = over;
                CymeVo.Update(sfw);
                base.Response.Redirect("manageCymeVo.aspx?ac=list&currentPageIndex=" + this.PageIndex.ToString() + "&bigClassID=" + this.BigClassID.ToString() + "&menuID=" + this.MenuID.ToString());
                base.Response.End();
            }
            else
            {
                base.Response.Write("<html><head><script>alert('找不到相关数据!');history.go(-1);</script></head></html>");
                base.Response.End();
            }
        }

        /// <summary>
        /// Loads the record into detail for the statistics panel and hides the panel when it cannot
        /// be found. With orderby=issubmit the users are sorted through CompareUser.
        /// </summary>
        private void Statistics()
        {
            this.id = this.PKID;
            if (this.id > 0)
            {
                this.detail = CymeVo.Get(this.id);
            }
            if (this.detail == null)
            {
                this.StatisticsContainer.Visible = false;
            }
            else
            {
                if (Request.QueryString["orderby"] == "issubmit")
                {
                    this.detail.Users.Sort(new Comparison<CymeVoUsers>(manageCymeVo.CompareUser));
                }
            }
        }

        private string AC
        {
            get
            {
                string str = base.Request.QueryString["ac"];
                if (str == null)
                {
                    str = "list";
                }
                return str;
            }
        }

        /// <summary>
        /// Base URL for the pager links; it keeps bigClassId and menuId so the next page shows the
        /// same list.
        /// </summary>
        private string currentUrl
        {
            get
            {
                return (this.PathPrefix + "user/ManageCymeVo.aspx?bigClassId=" + this.BigClassID.ToString() + "&menuId=" + this.MenuID.ToString());
            }
        }

        /// <summary>
        /// Reads "bigclassid" first and uses "type" only when that gives 0. A missing or
        /// non-numeric value gives 0, and Page_Load then does no dispatch.
        /// </summary>
        public int BigClassID
        {
            get
            {
                int.TryParse(base.Request.QueryString["bigclassid"], out this.bigClassID);
                if (this.bigClassID == 0)
                {
                    int.TryParse(base.Request.QueryString["type"], out this.bigClassID);
                }
                return this.bigClassID;
            }
        }

        public int MenuID
        {
            get
            {
                int.TryParse(base.Request.QueryString["menuid"], out this.menuID);
                return this.menuID;
            }
        }

        /// <summary>
        /// A missing, non-numeric or 0 value becomes page 1. Negative numbers are returned as they
        /// are.
        /// </summary>
        public int PageIndex
        {
            get
            {
                int.TryParse(base.Request.QueryString["currentPageIndex"], out this.pageIndex);
                if (this.pageIndex == 0)
                {
                    this.pageIndex = 1;
                }
                return this.pageIndex;
            }
        }

        /// <summary>
        /// Also updates the id field, which SetOver and Statistics then read.
        /// </summary>
        public int PKID
        {
            get
            {
                int.TryParse(base.Request.QueryString["id"], out this.id);
                return this.id;
            }
        }
    }
}
