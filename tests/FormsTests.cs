using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // Sign-up forms (an editor builds a column's form, a visitor fills it in on the column's page, the records are
    // listed and exported) and information query tables (a column's own table, its conditions and result format, a
    // visitor's query), through the site's own pages.
    [Collection("Site")]
    public class FormsTests
    {
        readonly SiteHost site;

        public FormsTests(Site s) { site = s.Host; }

        // A column of the given module type shown on its more-page (moreInfo.aspx?menuId=), with a menu the administrator
        // (user 1) holds every right on; returns bigClassId and menuId.
        internal static int[] Column(string code, string name)
        {
            int template = Convert.ToInt32(SiteDb.Scalar("SELECT pkId FROM template WHERE code = @p0", code));
            int bigClass = SiteDb.Insert("bigClass", "name, templateId, adminId, updateTime, cssName, morePageSize, isSystemItem",
                name, template, 1, DateTime.Now, "", 10, 0);
            int more = SiteDb.Insert("layoutTemplate", "name, template, itemNum, itemName, isArtDesign, layoutTemplateType, adminId, bgpic",
                name + "-more", "<div id=\"more\"><button class=\"DRATAVEL2005\">list</button></div>", 1,
                "201?isArtDesign=0@width=500@artDesignTemplateId=0", 0, 1, 1, "");
            int menu = SiteDb.Insert("menu", "parentId, name, ordering, bigClassId, modeId, gradeId, gate, recorderNum, itemId, layoutTemplateId, "
                + "newsTemplateId, artDesignTemplateId, userIntercept, interceptNums, columnNum, displayRoot",
                0, name, 0, bigClass, 1, 1, 0, 10, "1", more, 0, 0, 0, 0, 1, 0);
            SiteDb.Insert("ModuleAssign", "usersId, moduleId, privilegeSet, menuId", 1, template,
                "canAuditNews=1|canSetRecommand=1|canSetTop=1|canAdd=1|canEdit=1|canDelete=1|manageAll=1", menu);
            return new[] { bigClass, menu };
        }

        T Licensed<T>(Func<T> call)
        {
            site.Get("Error.aspx", "", false);
            string state = site.GetApplication("SNstate");
            site.SetApplication("SNstate", "Bingle");
            try { return call(); }
            finally { site.SetApplication("SNstate", state); }
        }

        // Opens a page and posts it back with its hidden fields and the given ones.
        Response PostBack(string page, string query, Dictionary<string, string> fields)
        {
            var post = site.Get(page, query, false).Hidden();
            foreach (var f in fields) post[f.Key] = f.Value;
            return site.Post(page, query, post);
        }

        static string NameOf(Response r, string id)
        {
            Match m = Regex.Match(r.Body, "name=\"([^\"]*\\$" + id + ")\"");
            Assert.True(m.Success, id + " is not on the page: " + r.Body);
            return m.Groups[1].Value;
        }

        // The visitor's post of the sign-up form on the column's page: the identity card number, the files (field → file
        // name, bytes; none: a résumé in Attachment), and the code (null: the one drawn).
        Response SignUp(int menu, string idCard, string code, Dictionary<string, KeyValuePair<string, byte[]>> files = null)
        {
            Response form = site.Get("moreInfo.aspx", "menuId=" + menu, false);
            site.Get("User/verifyImg.aspx", "", false);
            var fields = form.Hidden();
            fields[NameOf(form, "IdCard")] = idCard;
            fields[NameOf(form, "VerifyCode")] = code ?? site.Session("u_verifycode");
            fields[NameOf(form, "btnSignUp")] = "提交";
            files = files ?? new Dictionary<string, KeyValuePair<string, byte[]>> {
                { "Attachment", new KeyValuePair<string, byte[]>("resume.txt", Encoding.ASCII.GetBytes("resume of " + idCard)) } };
            return site.Post("moreInfo.aspx", "menuId=" + menu, fields, files.ToDictionary(f => NameOf(form, f.Key), f => f.Value));
        }

        // The editor (signed in as the administrator) picks the form's fields from the list and generates its table.
        void BuildForm(int[] c, string showNames, string names)
        {
            string query = "bigClassId=" + c[0] + "&menuId=" + c[1], table = "SignUp_" + c[0];
            site.NewBrowser();
            site.Get("index.aspx", "", true);
            Assert.Contains("生成表单", site.Get("User/ManageSignUp.aspx", query, false).Body);
            PostBack("User/SelectSignUpField.aspx", "tableName=" + table + "&menuId=" + c[1] + "&bigClassId=" + c[0],
                new Dictionary<string, string> { { "d_name", showNames }, { "d_value", names }, { "btnSave", "保 存" } });
            Response built = PostBack("User/ManageSignUp.aspx", query, new Dictionary<string, string> { { "btnGenerate", "生成表单" } });
            Assert.Contains("自定义表单生成成功", built.Body);
            Assert.Contains("IdCard", built.Body);
            Assert.Equal(0, Convert.ToInt32(SiteDb.Scalar("SELECT COUNT(*) FROM " + table)));
        }

        // Removes what the site wrote under 011_Web/src for a form: its uploads and exports, and the backup list that
        // SignUpBuild keeps (Wpdcc/Wpbak/resumeTable.xml) when the test made it.
        static void RemoveFiles(string table, bool resumeExisted)
        {
            string uploads = Path.Combine(Site.Root, "images", "SignUpUploadFiles"), resume = Path.Combine(Site.Root, "Wpdcc");
            if (Directory.Exists(Path.Combine(uploads, table))) Directory.Delete(Path.Combine(uploads, table), true);
            foreach (string f in Directory.Exists(uploads) ? Directory.GetFiles(uploads, table + "*") : new string[0]) File.Delete(f);
            if (Directory.Exists(uploads) && !Directory.EnumerateFileSystemEntries(uploads).Any()) Directory.Delete(uploads);
            if (!resumeExisted && Directory.Exists(resume)) Directory.Delete(resume, true);
        }

        [Fact]
        public void ASignUpFormIsBuiltFilledInListedAndExported()
        {
            int[] c = Column("SignUp", "报名" + Guid.NewGuid().ToString("N").Substring(0, 6));
            string query = "bigClassId=" + c[0] + "&menuId=" + c[1], table = "SignUp_" + c[0];
            string uploads = Path.Combine(Site.Root, "images", "SignUpUploadFiles");
            bool resumeExisted = Directory.Exists(Path.Combine(Site.Root, "Wpdcc"));
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                // the editor picks a text field, an upload field and a remark for the column's form, and generates its table
                BuildForm(c, "身份证号,附件,备注", "IdCard,Attachment,Remark");

                // a visitor fills it in with a file
                site.NewBrowser();
                string idCard = Guid.NewGuid().ToString("N").Substring(0, 16);   // the field holds 18 characters
                Response done = Licensed(() => SignUp(c[1], idCard, null));
                Assert.Contains("submitok()", done.Body);
                Assert.Equal(idCard, SiteDb.Scalar("SELECT IdCard FROM " + table));
                string file = (string)SiteDb.Scalar("SELECT Attachment FROM " + table);
                Assert.StartsWith("resume_", file);
                Assert.Equal("resume of " + idCard, File.ReadAllText(Path.Combine(uploads, table, file)));

                // the same identity card number again, and a wrong code: both refused
                Assert.Contains("身份证号输入已经存在！", Licensed(() => SignUp(c[1], idCard, null)).Body);
                Assert.Contains("验证码错误。", Licensed(() => SignUp(c[1], idCard.Substring(1), "wrong")).Body);
                Assert.Equal(1, Convert.ToInt32(SiteDb.Scalar("SELECT COUNT(*) FROM " + table)));

                // the editor reads it back in the record list and its detail page, and exports it (Excel, then a zip of the files)
                site.NewBrowser();
                site.Get("index.aspx", "", true);
                Response list = site.Get("User/ManageSignUpTable.aspx", query, false);
                Assert.Contains(idCard, list.Body);
                Assert.Contains("身份证号", list.Body);
                int pkId = Convert.ToInt32(SiteDb.Scalar("SELECT PkId FROM " + table));
                Assert.Contains(idCard, site.Get("User/SignUpTableRecordDetail.aspx", "pkId=" + pkId + "&tableName=" + table + "&bigClassId=" + c[0], false).Body);

                // and adds a remark to it
                string record = query + "&pkId=" + pkId;
                Response editor = site.Get("User/ModifySignUpTable.aspx", record, false);
                var edit = editor.Hidden();
                edit[NameOf(editor, "Remark")] = "checked";
                edit["ok"] = "保 存";
                Assert.Contains("修改成功", site.Post("User/ModifySignUpTable.aspx", record, edit).Body);
                Assert.Equal("checked", SiteDb.Scalar("SELECT Remark FROM " + table + " WHERE IdCard = @p0", idCard));

                PostBack("User/ManageSignUpTable.aspx", query, new Dictionary<string, string> { { "btnExport", "导出Excel" } });
                byte[] xls = File.ReadAllBytes(Path.Combine(uploads, table + "自定义表数据.xls"));
                Assert.Contains(idCard, Encoding.ASCII.GetString(xls));

                PostBack("User/ManageSignUpTable.aspx", query, new Dictionary<string, string> { { "btnZipFile", "下载上传文件" } });
                byte[] zip = File.ReadAllBytes(Path.Combine(uploads, table + "自定义表上传文件压缩包.zip"));
                Assert.Equal("PK", Encoding.ASCII.GetString(zip, 0, 2));
                Assert.Contains(file, Encoding.ASCII.GetString(zip));

                // a visitor who leaves the optional file out is signed up too
                site.NewBrowser();
                string noFile = idCard.Substring(2);
                Assert.Contains("submitok()", Licensed(() => SignUp(c[1], noFile, null, new Dictionary<string, KeyValuePair<string, byte[]>> {
                    { "Attachment", new KeyValuePair<string, byte[]>("", new byte[0]) } })).Body);
                Assert.Equal(1, Convert.ToInt32(SiteDb.Scalar("SELECT COUNT(*) FROM " + table + " WHERE IdCard = @p0", noFile)));
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);   // the zip sets the process's current directory
                RemoveFiles(table, resumeExisted);
            }
        }

        [Fact]
        public void AnUploadedPictureGetsTheWatermarkOfItsField()
        {
            int[] c = Column("SignUp", "水印" + Guid.NewGuid().ToString("N").Substring(0, 6));
            string table = "SignUp_" + c[0];
            bool resumeExisted = Directory.Exists(Path.Combine(Site.Root, "Wpdcc"));
            try
            {
                BuildForm(c, "身份证号,照片", "IdCard,Photo");
                // the editor has the photo marked with the identity card number (User/FieldView, linked from ManageSignUp)
                int photo = Convert.ToInt32(SiteDb.Scalar("SELECT PkId FROM SignUpBuildField WHERE TableName = @p0 AND Name = 'Photo'", table));
                string field = "menuId=" + c[1] + "&bigClassPkId=" + c[0] + "&pkId=" + photo;
                Response view = site.Get("User/FieldView.aspx", field, false);
                var post = Form(view);
                post["ddlIsAddMark"] = "1";
                post["ddlMarkField"] = "IdCard";
                post["add"] = "保存";
                Assert.Contains("保存成功", site.Post("User/FieldView.aspx", field, post).Body);

                site.NewBrowser();
                string idCard = Guid.NewGuid().ToString("N").Substring(0, 16);
                byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAIAAACQkWg2AAAAFElEQVR4nGP4TyJgGNUwqmH4agAAr639H708R/EAAAAASUVORK5CYII=");
                Assert.Contains("submitok()", Licensed(() => SignUp(c[1], idCard, null, new Dictionary<string, KeyValuePair<string, byte[]>> {
                    { "Photo", new KeyValuePair<string, byte[]>("me.png", png) } })).Body);
                // the marked copy replaces the upload
                string saved = (string)SiteDb.Scalar("SELECT Photo FROM " + table + " WHERE IdCard = @p0", idCard);
                Assert.EndsWith("_new.PNG", saved);
                string[] files = Directory.GetFiles(Path.Combine(Site.Root, "images", "SignUpUploadFiles", table));
                Assert.Equal(new[] { saved }, files.Select(Path.GetFileName).ToArray());
            }
            finally
            {
                RemoveFiles(table, resumeExisted);
            }
        }

        // A page's form as a browser posts it: hidden fields, text inputs and text areas, and the chosen option of each list
        // (disabled ones are not sent).
        static Dictionary<string, string> Form(Response r)
        {
            var fields = r.Hidden();
            foreach (Match m in Regex.Matches(r.Body, "<input[^>]*type=\"text\"[^>]*>"))
            {
                Match name = Regex.Match(m.Value, "name=\"([^\"]*)\""), value = Regex.Match(m.Value, "value=\"([^\"]*)\"");
                if (name.Success && !m.Value.Contains("disabled")) fields[name.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(value.Groups[1].Value);
            }
            foreach (Match m in Regex.Matches(r.Body, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                Match name = Regex.Match(m.Groups[1].Value, "name=\"([^\"]*)\"");
                Match option = Regex.Match(m.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"");
                if (!option.Success) option = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                if (name.Success && option.Success && !m.Groups[1].Value.Contains("disabled")) fields[name.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(option.Groups[1].Value);
            }
            return fields;
        }

        static string ValueOf(Response r, string id)
        {
            Match m = Regex.Match(r.Body, "<input[^>]*name=\"[^\"]*\\$" + id + "\"[^>]*>");
            Assert.True(m.Success, id + " is not on the page: " + r.Body);
            return System.Net.WebUtility.HtmlDecode(Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value);
        }

        [Fact]
        public void AVisitorsQueryFindsTheRowsOfAnInformationTable()
        {
            int[] c = Column("infoSearch", "查询" + Guid.NewGuid().ToString("N").Substring(0, 6));
            string query = "type=" + c[0] + "&menuId=" + c[1], table = "Import" + DateTime.Now.Ticks;
            // the column's own table as infoSearchImport makes it from a sheet (its OleDb read has no provider under Mono)
            string create = "CREATE TABLE [dbo].[" + table + "]([pkId] [int] IDENTITY(1,1) NOT NULL,[Name] [nvarchar] (255) NULL,[City] [nvarchar] (255) NULL) ON [PRIMARY]";
            SiteDb.Scalar(create);
            SiteDb.Insert("DynamicTable", "TableName, CreateTable", table, create);
            SiteDb.Scalar("INSERT INTO " + table + " (Name, City) VALUES (@p0, @p1), (@p2, @p3)", "zhang san", "beijing", "li si", "shanghai");
            SiteDb.Insert("InfoSearch", "MenuID, BigClassID, Condition, WhereCondition, fieldList, Result, tableName, Memo, newsId",
                c[1], c[0], "", "", "Name,City", "Name;;wrap;#000;#fff;12;0,City;;wrap;#000;#fff;12;0", table, "", 0);

            // the editor sees both rows, asks for the city, and shows the name only
            site.NewBrowser();
            site.Get("index.aspx", "", true);
            Response list = site.Get("User/manageinfoSearch.aspx", query, false);
            Assert.Contains("zhang san", list.Body);
            Assert.Contains("li si", list.Body);
            Assert.Contains("操作成功！", PostBack("User/conditionBox.aspx", query, new Dictionary<string, string> {
                { "ConditionValueList", "City,=,AND;" }, { "WhereConditionValueList", "[City] = {0}" }, { "ConditionSave", "保 存" } }).Body);
            PostBack("User/resultFormatBox.aspx", query, new Dictionary<string, string> {
                { "TxtResultFormat", "Name;;wrap;#000;#fff;12;0" }, { "ResultFormatSaveButton", "保 存" } });
            Assert.Equal("Name;;wrap;#000;#fff;12;0", SiteDb.Scalar("SELECT Result FROM InfoSearch WHERE tableName = @p0", table));

            // the visitor's query on the column's page: a wrong code is refused, the right one goes on to the result page
            site.NewBrowser();
            Response form = Licensed(() => site.Get("moreInfo.aspx", "menuId=" + c[1], false));
            NameOf(form, "City");
            site.Get("User/verifyImg.aspx", "", false);
            var post = form.Hidden();
            post[NameOf(form, "SubmitInfoSearch")] = "查询";
            post[NameOf(form, "VerifyCode")] = "wrong";
            Assert.Contains("验证码错误。", Licensed(() => site.Post("moreInfo.aspx", "menuId=" + c[1], post)).Body);
            post[NameOf(form, "VerifyCode")] = site.Session("u_verifycode");
            Response go = Licensed(() => site.Post("moreInfo.aspx", "menuId=" + c[1], post));
            Assert.Equal(302, go.Status);
            Assert.EndsWith("newsinfo.aspx?template=infosearch", go.Location);

            // the cookies the module's script (InfoSearch_Click) writes from its fields and the visitor's value, which the
            // WHERE the server gave takes as a parameter
            Assert.Equal("[City] = @p0", new SystemFramework.des().Decrypto(ValueOf(form, "WhereCondition")));
            string cookies = "layouttemplateid=" + ValueOf(form, "LayoutTemplate") + "; menuname=x"
                + "; condition=" + Uri.EscapeDataString(ValueOf(form, "WhereCondition"))
                + "; conditionvalues=" + Uri.EscapeDataString(Uri.EscapeDataString("beijing"))
                + "; result=" + Uri.EscapeDataString(ValueOf(form, "Result"))
                + "; resultformat=" + Uri.EscapeDataString(ValueOf(form, "ResultFormat"));
            string found = Licensed(() => CookieBrowser.Get(site, "newsInfo.aspx", "template=infosearch", cookies));
            Assert.Contains("zhang san", found);
            Assert.DoesNotContain("li si", found);
            Assert.DoesNotContain("beijing", found);
            // without the result's format the rows show unstyled; without the query's cookies, the page finds nothing
            Assert.Contains("zhang san", Licensed(() => CookieBrowser.Get(site, "newsInfo.aspx", "template=infosearch",
                cookies.Substring(0, cookies.IndexOf("; resultformat=")))));
            Assert.Contains("没有找到符合条件的信息", Licensed(() => CookieBrowser.Get(site, "newsInfo.aspx", "template=infosearch",
                cookies.Substring(0, cookies.IndexOf("; menuname=")))));
        }

        [Fact]
        public void TheImportTakesExcelFilesOnly()
        {
            int[] c = Column("infoSearch", "导入" + Guid.NewGuid().ToString("N").Substring(0, 6));
            string query = "type=" + c[0] + "&menuId=" + c[1];
            site.NewBrowser();
            site.Get("index.aspx", "", true);
            var fields = site.Get("User/infoSearchImport.aspx", query, false).Hidden();
            fields["ImportSaveButton"] = "导 入";
            // (an .xls goes on to OleDb, which Mono lacks: its OleDbConnection's finalizer throws and ends the process)
            Response r = site.Post("User/infoSearchImport.aspx", query, fields,
                new Dictionary<string, KeyValuePair<string, byte[]>> { { "ExcelFile", new KeyValuePair<string, byte[]>("data.csv", Encoding.ASCII.GetBytes("Name,City")) } });
            Assert.Contains("导入的文件格式只接受.xls或.xlsx格式！", r.Body);
            Assert.Null(SiteDb.Scalar("SELECT pkId FROM InfoSearch WHERE BigClassID = @p0", c[0]));
        }
    }

    /// <summary>A request with the cookies a page's script writes (SiteHost sends only those the server sets), run in the
    /// site's application domain through SiteHost.Call: page, query and cookies are taken from, and the answer is left
    /// in, the process's environment (FORMS_PAGE, FORMS_QUERY, FORMS_COOKIE; FORMS_BODY).</summary>
    public static class CookieBrowser
    {
        public static string Get(SiteHost site, string page, string query, string cookie)
        {
            try
            {
                Environment.SetEnvironmentVariable("FORMS_PAGE", page);
                Environment.SetEnvironmentVariable("FORMS_QUERY", query);
                Environment.SetEnvironmentVariable("FORMS_COOKIE", cookie);
                site.Call("Tests.CookieBrowser", "Run");
                return Environment.GetEnvironmentVariable("FORMS_BODY");
            }
            finally
            {
                foreach (string name in new[] { "FORMS_PAGE", "FORMS_QUERY", "FORMS_COOKIE", "FORMS_BODY" }) Environment.SetEnvironmentVariable(name, null);
            }
        }

        public static void Run()
        {
            var output = new StringWriter();
            System.Web.HttpRuntime.ProcessRequest(new Request(Environment.GetEnvironmentVariable("FORMS_PAGE"),
                Environment.GetEnvironmentVariable("FORMS_QUERY"), output, Environment.GetEnvironmentVariable("FORMS_COOKIE")));
            Environment.SetEnvironmentVariable("FORMS_BODY", output.ToString());
        }

        class Request : System.Web.Hosting.SimpleWorkerRequest
        {
            readonly string cookie;

            public Request(string page, string query, TextWriter output, string cookie) : base(page, query, output) { this.cookie = cookie; }

            public override string GetKnownRequestHeader(int index)
            {
                return index == HeaderCookie ? cookie : base.GetKnownRequestHeader(index);
            }
        }
    }
}
