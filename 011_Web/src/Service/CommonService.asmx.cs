/*
 * Lets outside systems get a ticket, register for a site section, read that section's categories,
 * and post or update articles in it. It also returns forwarded-message summaries and the ids of
 * online accounts. The usual call order is GetTicket, then RegisterService, then
 * GetServiceClassList, then PostArticle or PostArticleForOffice; each call after GetTicket sends
 * an encrypted ticket that Auth checks against the static table ht. Results are new or existing
 * ids, negative OperateSts codes, or strings whose records are joined with '@' and whose fields
 * are joined with ',' or '&'. Data is read and written through GetData and ModifyData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using DataAccess;
using SystemFramework;

namespace Web.Service
{
    /// <summary>
    /// CommonService 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://www.galdaza.example/WebService")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class CommonService : System.Web.Services.WebService
    {
        /// <summary>
        /// Issued tickets shared by every request and service instance. Keys are
        /// "regServiceCode@issueTime" and values are the encrypted ticket text. Entries leave only
        /// through RemoveTicket or when GetTicket is called again with the same key.
        /// </summary>
        static Hashtable ht = new Hashtable();
        /// <summary>
        /// Shared helper whose Encrypto/Decrypto pair builds tickets in GetTicket and reads them
        /// back in Auth and RemoveTicket.
        /// </summary>
        static des desCrypt = new des();
        /// <summary>
        /// The codes are negative so that methods returning a positive record id can return them on
        /// the same int or string channel. Success is -1, not 0.
        /// </summary>
        private enum OperateSts
        {
            //成功
            Sueccess = -1,
            //失败      
            Error = -2,
            //没有用户         
            NoUser = -3,
            //没有权限   
            NoAuth = -4,
            //下载失败
            DownLoadError = -5,
            //栏目已经注册
            ServiceIsReg = -6,
            //栏目不存在
            NoService = -7,
            //没有注册
            NoRegister = -8,
            //注册未通过
            NotPass = -9
        }

        #region 公开方法
        /// <summary>
        /// Issues a ticket for regServiceCode and records it in ht. The caller gets only the
        /// encrypted value, so it must decrypt that value and send it back in the form Auth
        /// expects.
        /// </summary>
        [WebMethod]
        //获取票据
        public string GetTicket(string regServiceCode)
        {
            // The general DateTime format has no fractional seconds. Two calls for the same code
            // within one second therefore build the same key, and the second ticket replaces the
            // first.
            string now = DateTime.Now.ToString();
            string ticketKey = regServiceCode.ToString() + "@" + now;
            //票据的键由regServiceCode+当前时间组成，值由当前时间经过加密产生
            string ticketValue = "CALDERO@" + now;
            ticketValue = desCrypt.Encrypto(ticketValue);
            lock (ht)
            {
                // The key is removed before Add because Hashtable.Add throws on a duplicate key.
                if (ht.Contains(ticketKey))
                {
                    ht.Remove(ticketKey);
                }
                ht.Add(ticketKey, ticketValue);
            }
            // This is the same string stored in ht. Auth decrypts the stored copy and compares it
            // with the first part of the ticket the caller sends.
            return ticketValue;
        }

        /// <summary>
        /// Forgets a ticket. Every entry point calls this when Auth fails, so a bad ticket is
        /// dropped before the caller can retry.
        /// </summary>
        [WebMethod]
        //移除票据
        public void RemoveTicket(string ticket)
        {
            string ticketKey = "";
            string temp = desCrypt.Decrypto(ticket);
            string[] vs = temp.Split(',');
            // The parsing repeats Auth's steps. If the text has the wrong shape, ticketKey stays
            // empty and the Remove below finds nothing to delete.
            if (vs.Length == 2)
            {
                string[] vs2 = vs[1].Split('@');
                if (vs2.Length == 2)
                {
                    string[] vs1 = vs[0].Split('@');
                    if (vs1.Length == 2)
                    {
                        ticketKey = vs2[0] + "@" + vs1[1];
                    }
                }
            }
            lock (ht)
            {
                // Hashtable.Remove does nothing for a key it does not hold, so removing the empty
                // key is harmless.
                ht.Remove(ticketKey);
            }
        }

        /// <summary>
        /// Lists every section defined in ServiceList.xml, with no ticket needed. Example: two rows
        /// give "ServiceCode=a,ServiceName=A@ServiceCode=b,ServiceName=B". A file with no rows
        /// gives "".
        /// </summary>
        [WebMethod]
        //获取栏目列表
        public string GetServiceList()
        {
            string temp = "";
            DataSet ds = new DataSet();
            ds.ReadXml(Server.MapPath("~/Service/ServiceList.xml"));
            // Only the first table read from the XML is used. Each row needs ServiceCode and
            // ServiceName columns, or the indexer throws.
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                if (temp == "")
                {
                    temp = "ServiceCode=" + dr["ServiceCode"].ToString() + ",ServiceName=" + dr["ServiceName"].ToString();
                }
                else
                {
                    temp = temp + "@ServiceCode=" + dr["ServiceCode"].ToString() + ",ServiceName=" + dr["ServiceName"].ToString();
                }
            }
            return temp;
        }

        /// <summary>
        /// Requests access for the ticket's registration code to the section named by serviceCode.
        /// Returns an OperateSts value: -1 on success, -4 for a bad ticket, -7 for an unknown
        /// section, -9 for -1 from GetServiceId, -6 when already registered, and -2 when the insert
        /// throws.
        /// </summary>
        [WebMethod]
        //注册栏目
        public int RegisterService(string serviceCode, string ticket)
        {
            OperateSts status = OperateSts.Sueccess;
            string regServiceCode = "";
            // Auth fills regServiceCode from the ticket. The caller's identity comes from the
            // ticket, not from a parameter.
            if (!Auth(ticket, ref regServiceCode))
            {
                RemoveTicket(ticket);
                status = OperateSts.NoAuth;
            }
            else
            {
                //检查serviceCode是否存在
                int serviceId = GetServiceId(serviceCode);
                // GetServiceId returns 0 when the code is missing from ServiceList.xml or the
                // lookup throws.
                if (serviceId == 0)
                {
                    status = OperateSts.NoService;
                }
                else if (serviceId == -1)
                {
                    status = OperateSts.NotPass;
                }
                else
                {
                    //检查是否已经注册
                    DataSet ds = new GetData().GetRegServiceListByRegServiceCodeAndServiceId(regServiceCode, serviceId);
                    // At most one registration per code and section is created here. A second
                    // request reports -6 and does not add a row.
                    if (ds.Tables[0].Rows.Count != 0)
                    {
                        status = OperateSts.ServiceIsReg;
                    }
                    else
                    {
                        // The new row comes from the lookup's own table, so it has that table's
                        // columns. pkId 0 stands for a new record.
                        DataRow nr = ds.Tables[0].NewRow();
                        nr["pkId"] = 0;
                        nr["serviceId"] = serviceId;
                        nr["regServiceCode"] = regServiceCode;
                        // New registrations start as not allowed. GetRegServiceListId hands back
                        // the pkId only once this column reads "1".
                        nr["isAllowService"] = 0;
                        nr["regTime"] = DateTime.Now;
                        try
                        {
                            new ModifyData().RegServiceList(nr);
                        }
                        catch
                        {
                            // Any exception from the insert is turned into -2 rather than passed
                            // to the caller.
                            status = OperateSts.Error;
                        }
                    }
                }
            }
            return (int)status;
        }

        /// <summary>
        /// Returns the categories of a section the caller is registered for, as "name,bigClassId"
        /// pairs joined with '@'. On failure it returns an OperateSts code as text: "-4" for a bad
        /// ticket, "-8" for no registration, "-2" on a data error. No category rows gives "".
        /// </summary>
        [WebMethod]
        //获取栏目分类列表
        public string GetServiceClassList(string serviceCode, string ticket)
        {
            string result = "";
            string regServiceCode = "";
            if (!Auth(ticket, ref regServiceCode))
            {
                RemoveTicket(ticket);
                result = ((int)OperateSts.NoAuth).ToString();
            }
            else
            {
                int serviceId = GetServiceId(serviceCode);
                // A registration not yet allowed yields -1 here. Only 0 is turned into "-8".
                int regServiceListId = GetRegServiceListId(regServiceCode, serviceId);
                if (regServiceListId == 0)
                {
                    result = ((int)OperateSts.NoRegister).ToString();
                }
                else
                {
                    try
                    {
                        DataSet ds = new GetData().MenuByRegServiceId(regServiceListId);
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            if (result == "")
                            {
                                // Example: rows (News, 12) and (Notice, 15) give
                                // "News,12@Notice,15". IsRightClassId later matches classId
                                // against the number after each comma.
                                result = dr["name"].ToString() + "," + dr["bigClassId"].ToString();
                            }
                            else
                            {
                                result = result + "@" + dr["name"].ToString() + "," + dr["bigClassId"].ToString();
                            }
                        }
                    }
                    catch
                    {
                        result = ((int)OperateSts.Error).ToString();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Creates an article when id is 0, or updates article id otherwise, in category classId of
        /// the caller's section. Returns the article id or a negative OperateSts value. The order
        /// of checks is ticket, category, user, then save, and the first failure decides the code.
        /// </summary>
        [WebMethod]
        //发布文章
        public int PostArticle(string serviceCode, string ticket, string title, string body, string annex, string username, int id, string datetime, int classId)
        {
            //由于IIS安全设置的原因，调用方先将数据进行base64转码，这里再进行解码
            byte[] outBuffer = Convert.FromBase64String(body);
            // The decode runs before the ticket check, so body that is not valid base64 makes
            // Convert.FromBase64String throw before any code can be returned.
            body = System.Text.Encoding.UTF8.GetString(outBuffer);
            int validCondition = 0;
            bool isRightClassId = false;
            int userId = 0;
            string regServiceCode = "";
            if (!Auth(ticket, ref regServiceCode))
            {
                RemoveTicket(ticket);
                validCondition = (int)OperateSts.NoAuth;
            }
            else
            {
                //检查classId是否正确
                string[] serviceClassList = GetServiceClassList(serviceCode, ticket).Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
                // GetServiceClassList checks the same ticket again. If it returns an error code
                // such as "-8", the split gives ["-8"], which has no comma part, so IsRightClassId
                // is false and the result is -2.
                isRightClassId = IsRightClassId(classId, serviceClassList);
                if (!isRightClassId)
                {
                    validCondition = (int)OperateSts.Error;
                }
                else
                {
                    //检查用户是否存在，如果存在，得到用户的信息
                    userId = GetUserByUsername(username);
                    // The poster must already exist. This method never creates users;
                    // PostArticleForOffice does.
                    if (userId == 0)
                    {
                        validCondition = (int)OperateSts.NoUser;
                    }
                    else
                    {
                        // After this the steps are: parse the date, append attachment links to
                        // body through SaveRemoteFile, and save. A failing download never blocks
                        // the save.
                        DateTime newsDateTime;
                        try
                        {
                            // Any text Convert.ToDateTime cannot parse, including null handled by
                            // its rules, falls back to the current time instead of failing the
                            // post.
                            newsDateTime = Convert.ToDateTime(datetime);
                        }
                        catch
                        {
                            newsDateTime = DateTime.Now;
                        }

                        //下载远程文件
                        body = SaveRemoteFile(annex, body);
                        //保存文章
                        validCondition = SaveArticle(id, title, body, newsDateTime, classId, userId, username);
                    }
                }
            }
            // A successful save returns the article id; every failure returns a negative code, so
            // the caller tells them apart by sign.
            return validCondition;
        }

        /// <summary>
        /// Same flow as PostArticle, with three differences: a missing user is created from
        /// userpwd, realname and sex; attachments are not downloaded; and unit, department and
        /// list-title settings are saved with the article.
        /// </summary>
        [WebMethod]
        //发布文章，提供给office部分接口使用
        public int PostArticleForOffice(string serviceCode, string ticket, string title, string body, string annex, string username, int id, string datetime, int classId, string userpwd, string realname, int sex, string unitName, string departmentName, int isListTitle)
        {
            //由于IIS安全设置的原因，调用方先将数据进行base64转码，这里再进行解码
            byte[] outBuffer = Convert.FromBase64String(body);
            body = System.Text.Encoding.UTF8.GetString(outBuffer);
            int validCondition = 0;
            bool isRightClassId = false;
            int userId = 0;
            string regServiceCode = "";
            if (!Auth(ticket, ref regServiceCode))
            {
                RemoveTicket(ticket);
                validCondition = (int)OperateSts.NoAuth;
            }
            else
            {
                //检查classId是否正确
                string[] serviceClassList = GetServiceClassList(serviceCode, ticket).Split(new string[] { "@" }, StringSplitOptions.RemoveEmptyEntries);
                isRightClassId = IsRightClassId(classId, serviceClassList);
                if (!isRightClassId)
                {
                    validCondition = (int)OperateSts.Error;
                }
                else
                {
                    //检查用户是否存在，如果存在，得到用户的信息
                    userId = GetUserByUsername(username);
                    if (userId == 0)
                    {
                        // AddUser's result is used as the user id without a check, and the save
                        // goes ahead.
                        userId = AddUser(username, userpwd, realname, sex);
                    }

                    DateTime newsDateTime;
                    try
                    {
                        newsDateTime = Convert.ToDateTime(datetime);
                    }
                    catch
                    {
                        newsDateTime = DateTime.Now;
                    }
                    // realname becomes the article's author, and unitName and departmentName form
                    // its CopyFrom field.
                    validCondition = SaveArticleForOffice(id, title, body, newsDateTime, classId, userId, username, unitName, departmentName, isListTitle, realname);
                }
            }
            return validCondition;
        }
        #endregion 公开方法

        #region 私有方法

        /// <summary>
        /// Summarises forwarded messages for an account as records joined with '@', each
        /// "name&amp;bigClassId&amp;count&amp;encodedUrl". Every record, including the last, ends
        /// with '@'. messagesCount is filled by the query and not used here.
        /// </summary>
        [WebMethod]
        //通过这个webservice方法返回最新的需要转发的消息
        //这个方法主要供在Windows平台下使用
        public string GetForwardMessagesByAccountId(string AccountName, int Status)
        {
            int messagesCount = 0;
            int MenuId = 0;
            int BigClassId = 0;
            string Name = "";
            int Count = 0;
            string Url = "";
            //返回值
            StringBuilder messages = new StringBuilder();
            GetData gd = new GetData();
            DataSet objds = new DataSet();
            objds = gd.MessageForwardByUserName(AccountName, Status, ref messagesCount);
            foreach (DataRow dr in objds.Tables[0].Rows)
            {
                // Each row needs menuId, bigClassId, name and count columns holding values
                // Convert.ToInt32 can read. A bad value throws and ends the whole call.
                MenuId = Convert.ToInt32(dr["menuId"].ToString());
                BigClassId = Convert.ToInt32(dr["bigClassId"].ToString());
                Name = dr["name"].ToString();
                Count = Convert.ToInt32(dr["count"].ToString());
                //MD5加密
                string Authority = FormsAuthentication.HashPasswordForStoringInConfigFile("hasEditRights", "MD5");
                // The authority value is the upper-case hex MD5 of a fixed string, so it is the
                // same for every row. The whole URL is URL-encoded so that its own '&' separators
                // cannot be confused with the record's '&' field separators.
                Url = System.Web.HttpUtility.UrlEncode("http://localhost/user/managemessageBoard.aspx?type=" + BigClassId + "&menuId=" + MenuId + "&authority=" + Authority);
                messages.Append(Name + "&" + BigClassId + "&" + Count + "&" + Url + "@");
            }
            return messages.ToString();
        }

        /// <summary>
        /// Inserts a new user with the given name, password, full name and sex, and fills every
        /// other column with a fixed default. Returns what ModifyData.users returns, which
        /// PostArticleForOffice then uses as the user id.
        /// </summary>
        private int AddUser(string username, string pwd, string realname, int sex)
        {
            GetData gd = new GetData();
            DataSet ds = new DataSet();
            // The result of UsersByPkId(0) is used only for its "table" table, whose columns give
            // NewRow its schema. pkId 0 in the new row stands for a new record.
            ds = gd.UsersByPkId(0);

            ModifyData md = new ModifyData();

            DataRow dr = ds.Tables["table"].NewRow();
            dr["pkId"] = 0;
            dr["userName"] = username;
            dr["fullName"] = realname;
            dr["password"] = pwd;

            dr["question"] = "galvador";
            dr["answer"] = "galvador";
            // Only sex 1 maps to "男". Every other value, including 0 and 2, is stored as "女".
            dr["sex"] = (sex == 1 ? "男" : "女");

            dr["QQ"] = "";
            dr["email"] = "";
            dr["intro"] = "";
            dr["loginIp"] = null;

            dr["loginNum"] = 0;
            dr["loginTime"] = DBNull.Value;
            dr["logIp"] = "";
            dr["logTime"] = DateTime.Now;
            dr["tel"] = "";

            dr["photo"] = "";
            dr["departmentId"] = 1;
            dr["company"] = "";
            dr["appear"] = 0;
            dr["networkTest"] = 0;

            dr["Auditing"] = 0;
            dr["manageAll"] = 0;
            dr["born"] = Convert.ToDateTime("7/1/2005");
            dr["isCalderoUser"] = 1;
            dr["isDel"] = 0;

            dr["gradeId"] = 0;
            dr["TopRight"] = 0;
            dr["RecommandRight"] = 0;
            dr["ReadInfoType"] = 0;
            dr["usersGroupId"] = 1;
            dr["pwdlevel"] = 0;

            return md.users(dr);
        }

        /// <summary>
        /// Downloads each attachment listed in RemoteFileUrls into the upload folder and appends a
        /// right-aligned link to it at the end of body. Each entry has the form "url,fileName", and
        /// entries are joined with '@'. Returns body with any links appended, or unchanged when
        /// nothing is saved.
        /// </summary>
        private string SaveRemoteFile(string RemoteFileUrls, string body)
        {
            string localFullName;
            string[] vs = RemoteFileUrls.Split('@');
            try
            {
                // Each entry has its own try, so a bad entry is skipped and the rest still run.
                // Example: an empty RemoteFileUrls splits into [""], so rfInfo[1] throws, the
                // exception is caught, and body comes back unchanged.
                for (int i = 0; i < vs.Length; i++)
                {
                    try
                    {
                        string[] rfInfo = vs[i].Split(',');
                        // an attachment is kept only as a kind of file the site's uploads take
                        if (Array.IndexOf((Common.Config.picType + "|" + Common.Config.flashType + "|" + Common.Config.mediaType + "|" + Common.Config.pdfType + "|" + Common.Config.otherType).Split('|'), Path.GetExtension(rfInfo[1]).TrimStart('.').ToLower()) < 0)
                            continue;
                        //remote file information
                        string localFileName = DateTime.Now.ToString("yyyyMMddHHmmss") + DateTime.Now.Millisecond.ToString() + Path.GetExtension(rfInfo[1]);
                        // The stored file name is the current time down to the second, then the
                        // millisecond, then the original extension, so the remote file name is not
                        // used on disk. The extension test just above compares a lower-cased
                        // extension with the configured lists exactly, so those lists need
                        // lower-case entries.
                        localFullName = Server.MapPath("..\\Images\\uploadfiles\\") + localFileName;
                        string bodyPath;
                        // The link is absolute, built from PathPrefix, so it still resolves when
                        // the article is shown under another path.
                        bodyPath = CommonService.PathPrefix + "images/uploadfiles/" + localFileName;
                        WebClient webClient = new WebClient();
                        webClient.DownloadFile(rfInfo[0], localFullName);

                        // The markup is appended only after DownloadFile returns. A failed
                        // download throws first and adds no broken link. Only .doc and .xls get an
                        // icon.
                        body = body + "<br><div align=\"right\">";
                        if (Path.GetExtension(rfInfo[1]).ToLower() == ".doc")
                        {
                            body = body + "<img src=\"/images/resfile/file/doc.gif\" >";
                        }
                        if (Path.GetExtension(rfInfo[1]).ToLower() == ".xls")
                        {
                            body = body + "<img src=\"/images/resfile/file/xls.gif\" >";
                        }
                        body = body + "<a href=\"" + bodyPath + "\" target=\"_blank\">" + rfInfo[1] + "</a></div>";
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            return body;
        }
        /// <summary>
        /// Inserts a new article when id is 0, or updates row id otherwise, and returns the
        /// resulting id. Any exception, including GetSpecial returning -1 or an update id with no
        /// row, is caught and returned as -2.
        /// </summary>
        private int SaveArticleForOffice(int id, string title, string body, DateTime datetime, int classId, int userId, string username, string unitName, string departmentName, int isListTitle,string realName)
        {
            try
            {
                // The lazy pattern removes each tag on its own. Example: "<b>Hi</b> there" becomes
                // "Hi there". The stripped text is used only as intactTitle on insert.
                string txtSubject1 = System.Text.RegularExpressions.Regex.Replace(title, "<.*?>", String.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                GetData gd = new GetData();
                DataSet ds = new DataSet();
                ModifyData md = new ModifyData();

                // The same lookup serves both paths. For an insert it supplies the "table" schema;
                // for an update it supplies the existing row.
                ds = gd.NewsByPkId(id, Int32.MaxValue, Int32.MaxValue);
                if (id == 0)
                {
                    int special = GetSpecial();
                    if (special == -1)
                    {
                        // A new article needs a special record. The exception is caught below and
                        // becomes -2.
                        throw new Exception("");
                    }

                    DataRow dr = ds.Tables["table"].NewRow();

                    dr["pkId"] = 0;
                    dr["isReview"] = 0;
                    dr["click"] = 0;
                    dr["passed"] = 0;
                    dr["MenuId"] = MenuID(classId);
                    dr["bigClassId"] = classId;
                    dr["usersId"] = userId;
                    // When isListTitle is 1, the list title is the raw title with any tags still
                    // in it, and useListTitle is set to match.
                    if (isListTitle == 1)
                    {
                        dr["listTitle"] = title;
                    }
                    else
                    {
                        dr["listTitle"] = "";
                    }
                    dr["intactTitle"] = txtSubject1;
                    dr["subheading"] = "";
                    dr["isRecommand"] = 0;
                    dr["isTop"] = 0;
                    if (isListTitle == 1)
                    {
                        dr["useListTitle"] = 1;
                    }
                    else
                    {
                        dr["useListTitle"] = 0;
                    }

                    dr["showReviewLink"] = 0;
                    dr["author"] = realName;
                    dr["AuthorMail"] = "";
                    // Example: unit "Finance" and department "Audit" give "Finance,Audit". Empty
                    // values still leave the comma.
                    dr["CopyFrom"] = unitName + "," + departmentName;

                    dr["copyFromLink"] = "";
                    dr["about"] = "";
                    dr["pageType"] = 0;
                    dr["autoPageCharNum"] = 0;
                    dr["readPoint"] = 0;

                    dr["itemType"] = ItemType(); ;
                    dr["content"] = body;
                    dr["descript"] = "";
                    dr["editor"] = username;
                    dr["specialId"] = special;

                    dr["GradeId"] = 1;//未考虑
                    dr["isTop"] = 0;
                    dr["isImageNews"] = 0;

                    dr["updateTime"] = datetime;
                    dr["updateIp"] = HttpContext.Current.Request.UserHostAddress;
                    dr["gate"] = 0;
                    dr["isImageNews"] = 0;
                    dr["imageName"] = "";

                    dr["departmentId"] = 1;//未考虑
                    dr["useSubHeading"] = 0;
                    dr["click"] = 0;
                    dr["isDuplicated"] = 0;
                    dr["duplicateFrom"] = "";

                    dr["duplicatedPkId"] = 0;
                    dr["validDays"] = -1;
                    dr["AuditUserID"] = 0;
                    dr["albumId"] = 0;

                    // The ref lets news write the new record's id into id, which becomes this
                    // method's return value.
                    md.news(dr, ref id);
                }
                else
                {
                    // Updates touch only category, user, editor, title, time and content, and
                    // every other column keeps its stored value. The title here is saved as sent,
                    // without stripping tags.
                    DataRow dr = ds.Tables[0].Rows[0];

                    dr["bigClassId"] = classId;
                    dr["usersId"] = userId;
                    dr["editor"] = username;
                    dr["intactTitle"] = title;

                    dr["updateTime"] = datetime;
                    dr["content"] = body;

                    md.news(dr);
                }
            }
            catch
            {
                return (int)OperateSts.Error;
            }
            return id;
        }

        /// <summary>
        /// Same insert-or-update logic as SaveArticleForOffice, with author, source and list title
        /// left empty, and the title stored as sent on both paths. Returns the article id, or -2 on
        /// any exception.
        /// </summary>
        private int SaveArticle(int id, string title, string body, DateTime datetime, int classId, int userId, string username)
        {
            try
            {
                GetData gd = new GetData();
                DataSet ds = new DataSet();
                ModifyData md = new ModifyData();

                // A nonzero id with no matching row makes Rows[0] throw in the update branch. The
                // catch turns that into -2.
                ds = gd.NewsByPkId(id, Int32.MaxValue, Int32.MaxValue);
                if (id == 0)
                {
                    int special = GetSpecial();
                    if (special == -1)
                    {
                        throw new Exception("");
                    }

                    DataRow dr = ds.Tables["table"].NewRow();

                    dr["pkId"] = 0;
                    dr["isReview"] = 0;
                    dr["click"] = 0;
                    dr["passed"] = 0;
                    dr["MenuId"] = MenuID(classId);
                    dr["bigClassId"] = classId;
                    dr["usersId"] = userId;
                    dr["listTitle"] = "";
                    dr["intactTitle"] = title;
                    dr["subheading"] = "";
                    dr["isRecommand"] = 0;
                    dr["isTop"] = 0;
                    dr["useListTitle"] = 0;

                    dr["showReviewLink"] = 0;
                    dr["author"] = "";
                    dr["AuthorMail"] = "";
                    dr["CopyFrom"] = "";
                    dr["copyFromLink"] = "";
                    dr["about"] = "";
                    dr["pageType"] = 0;
                    dr["autoPageCharNum"] = 0;
                    dr["readPoint"] = 0;

                    dr["itemType"] = ItemType();
                    dr["content"] = body;
                    dr["descript"] = "";
                    dr["editor"] = username;
                    dr["specialId"] = special;

                    dr["GradeId"] = 1;//未考虑
                    dr["isTop"] = 0;
                    dr["isImageNews"] = 0;

                    dr["updateTime"] = datetime;
                    dr["updateIp"] = HttpContext.Current.Request.UserHostAddress;
                    dr["gate"] = 0;
                    dr["isImageNews"] = 0;
                    dr["imageName"] = "";

                    dr["departmentId"] = 1;//未考虑
                    dr["useSubHeading"] = 0;
                    dr["click"] = 0;
                    dr["isDuplicated"] = 0;
                    dr["duplicateFrom"] = "";

                    dr["duplicatedPkId"] = 0;
                    dr["validDays"] = -1;
                    dr["AuditUserID"] = 0;
                    dr["albumId"] = 0;

                    // On insert, id is replaced through the ref with the id that news reports, and
                    // that value is returned.
                    md.news(dr, ref id);
                }
                else
                {
                    DataRow dr = ds.Tables[0].Rows[0];

                    dr["bigClassId"] = classId;
                    dr["usersId"] = userId;
                    dr["editor"] = username;
                    dr["intactTitle"] = title;

                    dr["updateTime"] = datetime;
                    dr["content"] = body;

                    md.news(dr);
                }
            }
            catch
            {
                return (int)OperateSts.Error;
            }
            return id;
        }

        /// <summary>
        /// Picks the layout template for new articles: the first row of type 0 if one exists,
        /// otherwise the fixed id 136.
        /// </summary>
        private int ItemType()
        {
            DataSet ds = new DataSet();
            GetData gd = new GetData();

            ds = gd.LayoutTemplateByType(0);

            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                return Convert.ToInt32(ds.Tables[0].Rows[0]["pkId"]);
            }
            else
            {
                //系统默认的模板id
                return 136;
            }
        }

        /// <summary>
        /// Returns the pkId of the first menu row under category bci, or 0 when there is none. New
        /// articles are filed under that menu.
        /// </summary>
        private int MenuID(int bci)
        {
            GetData gd = new GetData();
            //得到当前栏目所有的子栏目列表
            DataSet ds = gd.MenuByBigClassId(bci);
            if (ds.Tables[0].Rows.Count > 0)
            {
                return Convert.ToInt32(ds.Tables[0].Rows[0]["pkId"]);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Chooses the special record for new articles. It takes a row named '无' if present,
        /// otherwise the lowest pkId, and returns -1 when the table is empty or the lookup throws.
        /// </summary>
        private int GetSpecial()
        {
            try
            {
                GetData gd = new GetData();
                DataSet ds = gd.Special();
                DataView dv = new DataView();
                dv.Table = ds.Tables[0];
                // This branch sets no sort, so if several rows match, the first in table order is
                // used.
                dv.RowFilter = "name='无'";
                if (dv.Count > 0)
                {
                    return Convert.ToInt32(dv[0]["pkId"]);
                }
                else
                {
                    dv.Table = ds.Tables[0];
                    dv.RowFilter = "";
                    // With the filter cleared, sorting by pkId makes dv[0] the lowest id. Example:
                    // rows 7, 3 and 9 give 3.
                    dv.Sort = "pkId asc";
                    if (dv.Count > 0)
                    {
                        return Convert.ToInt32(dv[0]["pkId"]);
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// True only when some entry's second comma field equals classId as text. Example: classId
        /// 15 against ["News,12", "Notice,15"] matches the second entry. Entries without a comma,
        /// such as an error code, never match.
        /// </summary>
        private bool IsRightClassId(int classId, string[] classList)
        {
            bool result = false;
            for (int i = 0; i < classList.Length; i++)
            {
                string[] parts = classList[i].Split(',');
                if (parts.Length > 1 && classId.ToString() == parts[1])
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the pkId of the first user row for the name, or 0 when there is no dataset or no
        /// row. 0 therefore means no such user.
        /// </summary>
        private int GetUserByUsername(string username)
        {
            int userId = 0;
            GetData gd = new GetData();
            DataSet ds = gd.UsersByName(username);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                userId = Convert.ToInt32(ds.Tables[0].Rows[0]["pkId"]);
            }
            return userId;
        }

        /// <summary>
        /// The decrypted ticket must be "P@T,R@X". The part "P@T" must equal, ignoring case, the
        /// decryption of ht["R@T"], which is "CALDERO@" plus the issue time T. R is returned as the
        /// registration code, and X is not checked. A registration code containing '@' can never
        /// pass.
        /// </summary>
        private bool Auth(string ticket, ref string regServiceCode)
        {
            string ticketValue;
            string serviceAuthKey;
            string temp = desCrypt.Decrypto(ticket);
            string[] vs = temp.Split(',');
            if (vs.Length != 2) return false;
            ticketValue = vs[0];
            string[] vs2 = vs[1].Split('@');
            if (vs2.Length != 2) return false;
            // regServiceCode is set before the last shape check, so a false result can still leave
            // it filled in.
            regServiceCode = vs2[0];
            string[] vs1 = vs[0].Split('@');
            if (vs1.Length != 2) return false;
            // The key joins the code from the second part with the time from the first part, which
            // rebuilds the key GetTicket used.
            serviceAuthKey = vs2[0] + "@" + vs1[1];
            if (ht.Contains(serviceAuthKey))
            {
                // The stored value is decrypted before the comparison, so both sides are plain
                // text and letter case does not matter.
                if (ticketValue.ToLower() == desCrypt.Decrypto(ht[serviceAuthKey].ToString()).ToLower())
                {
                    return true;
                }
                else { return false; }
            }
            else { return false; }
        }

        /// <summary>
        /// Returns 0 when there is no registration, -1 when one exists but isAllowService is not
        /// "1", and its pkId otherwise. Callers must treat both 0 and -1 as not usable.
        /// </summary>
        private int GetRegServiceListId(string regServiceCode, int serviceId)
        {
            DataSet ds = new GetData().GetRegServiceListByRegServiceCodeAndServiceId(regServiceCode, serviceId);
            if (ds.Tables[0].Rows.Count == 0)
            {
                return 0;
            }
            else
            {
                // The value is compared as text, so only a value whose string form is exactly "1"
                // counts as allowed.
                if (ds.Tables[0].Rows[0]["isAllowService"].ToString() == "1")
                {
                    return Convert.ToInt32(ds.Tables[0].Rows[0]["pkId"]);
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Looks up the ServiceId of a section code in ServiceList.xml. Returns 0 when the code is
        /// absent or the value cannot be read.
        /// </summary>
        private int GetServiceId(string serviceCode)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(Server.MapPath("~/Service/ServiceList.xml"));
            DataTable dt = ds.Tables[0];
            try
            {
                // Doubling a single quote is how DataTable.Select expressions escape it, so a code
                // such as "o'k" still matches itself. If no row matches, GetValue(0) throws and
                // the catch returns 0.
                DataRow dr = (DataRow)dt.Select("[ServiceCode] = '" + serviceCode.ToString().Replace("'", "''") + "'").GetValue(0);
                if (dr != null)
                {
                    return Convert.ToInt32(dr["ServiceId"]);
                }
                else
                {
                    return 0;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取当前的网站域名+虚拟目录，形式如：http://localhost/backup/.对于动态网站模式（div中涉及的部分）
        /// </summary>
        public static string PathPrefix
        {
            get
            {
                string strVirtualPath = HttpContext.Current.Request.ApplicationPath;
                int port = HttpContext.Current.Request.Url.Port;
                if (strVirtualPath == "/")
                {
                    strVirtualPath = "";
                }
                string strServerName;
                if (port == 80)
                {
                    strServerName = HttpContext.Current.Request.Url.Host + strVirtualPath;
                }
                else
                {
                    strServerName = HttpContext.Current.Request.Url.Host + ":" + port + strVirtualPath;
                }
                string temp2 = strServerName + "/";
                temp2 = temp2.Replace("//", "/");//当存在 “虚拟目录/”的情况，会增大一个//，导致重定向js文件路径错误
                // The scheme is always http, whatever the scheme of the current request.
                temp2 = "http://" + temp2;
                return temp2;
            }
        }

        /// <summary>
        /// Returns the values of the application-wide "OnlineAccountIds" dictionary joined with
        /// ','. Returns "" when that entry is missing or is not a Dictionary&lt;string, string&gt;.
        /// </summary>
        [WebMethod]
        //获取当前在线用户id
        public string GetOnlineAccountIds()
        {
            // The as cast yields null for a missing entry or one of another type, and both cases
            // end in the empty string.
            Dictionary<string, string> dictionary = Application["OnlineAccountIds"] as Dictionary<string, string>;
            if (dictionary == null)
            {
                return string.Empty;
            }
            string[] result = new string[dictionary.Count];
            dictionary.Values.CopyTo(result, 0);

            return string.Join(",", result);
        }

        #endregion 私有方法
    }
}
