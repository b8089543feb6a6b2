/*
 * Lets an administrator view and rewrite the column stylesheet bigClass.css, kept in the
 * images\CSS folder one level above the page. Page_Load calls authorizationAdmin on every request,
 * and only on the first request does ReadCssFile load the file into cssTextBox, creating the
 * folder if needed. Btn_Click serves both buttons by control ID: btnSave deletes the file, writes
 * the trimmed box text back as UTF-8 and logs the change, while btnReload just refills the box
 * from defaultbigClass.css, so nothing on disk changes until a save. GenerateCss separately
 * assembles a stylesheet of default class rules as a string.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;

namespace Web
{
    namespace Alsaren
    {
        /// <summary>
        /// cssTextBox is the state shared by every path: ReadCssFile and ResetCSS fill it, and the
        /// btnSave branch reads it back, so its content at click time is what gets saved.
        /// </summary>
        public class editCss : AdminPageBase
        {
            protected System.Web.UI.HtmlControls.HtmlForm frmEditCss;
            protected System.Web.UI.WebControls.TextBox cssTextBox;
            protected System.Web.UI.WebControls.Button btnReload;
            protected System.Web.UI.WebControls.Button btnSave;

            protected void Page_Load(object sender, EventArgs e)
            {
                // Called before the IsPostBack test, so it runs on button postbacks as well as the
                // first load, ahead of any file access.
                authorizationAdmin();
                // Posted text is restored into cssTextBox before Page_Load runs, so reading the
                // file again on postback would replace the administrator's edits before Btn_Click
                // saves them.
                if (!this.Page.IsPostBack)
                {
                    ReadCssFile();
                }
            }


            private void ReadCssFile()
            {
                string content = null;
                // MapPath resolves a relative path against the requesting page's folder, so both
                // paths point into images\CSS one level up; e.g. a page at /admin/editCss.aspx
                // maps to the physical folder of /images/CSS.
                string path = Server.MapPath("..\\images\\CSS\\bigClass.css");
                string d = Server.MapPath("..\\images\\CSS");
                System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(d);
                // Only the folder is created here, not the file, so a later save finds a directory
                // to write into.
                if (!dir.Exists)
                {
                    dir.Create();
                }
                //如果该文件不存在
                if (!System.IO.File.Exists(path))
                {
                    // With no file, the warning text takes the place of the content in the box and
                    // the method stops; the reset button can then load the default styles into the
                    // box.
                    cssTextBox.Text = "警告：您的网站缺少bigClass.css栏目默认样式文件！你可以尝试【重置】来还原这些样式。";
                    return;
                }
                // File.OpenText decodes as UTF-8, the same encoding the save branch writes with,
                // so Chinese text in the stylesheet round-trips.
                System.IO.StreamReader streamReader = System.IO.File.OpenText(path);
                content = streamReader.ReadToEnd();
                cssTextBox.Text = content;
                streamReader.Close();
            }

            /// <summary>
            /// Fills the box from another file in the same CSS folder, named by the caller, without
            /// checking that it exists; a missing file makes OpenText throw FileNotFoundException,
            /// and bigClass.css on disk is left as it is.
            /// </summary>
            private void ResetCSS(string filename)
            {
                string content = null;
                string path = Server.MapPath("..\\images\\CSS\\" + filename);
                System.IO.StreamReader streamReader = System.IO.File.OpenText(path);
                content = streamReader.ReadToEnd();
                cssTextBox.Text = content;
                streamReader.Close();
            }

            protected void Btn_Click(object sender, System.EventArgs e)
            {
                string path;
                // The switch keys on the sender's ID, so renaming either button's ID means
                // updating these case labels; any other sender matches no case and nothing
                // happens.
                switch (((Control)sender).ID)
                {
                    case "btnSave":

                        // Whitespace-only text counts as empty: the alert shows and the existing
                        // file stays untouched.
                        if (cssTextBox.Text.Trim() == string.Empty || cssTextBox.Text.Trim() == null)
                        {
                            alert("请先编辑栏目CSS样式！");
                            break;
                        }

                        // Built from the same relative path that ReadCssFile uses, so save and
                        // load always hit the same file.
                        path = Server.MapPath("..\\images\\CSS\\bigClass.css");

                        // Any exception from the delete or the write, such as missing write
                        // permission, lands in the catch; the success alert and the log entry are
                        // then skipped.
                        try
                        {
                            //若存在原文件删掉
                            if (System.IO.File.Exists(path))
                            {
                                // AppendAllText adds to an existing file, so deleting first is
                                // what makes the file hold only the new text rather than old
                                // content followed by new.
                                System.IO.File.Delete(path);
                            }

                            // The trimmed text is written, so leading and trailing blank lines
                            // typed in the box are dropped from the saved file.
                            System.IO.File.AppendAllText(path, cssTextBox.Text.Trim(), System.Text.Encoding.GetEncoding("utf-8"));
                            alert("保存成功！");
                            // Reached only after the write returns, so the log records successful
                            // saves alone.
                            SetOperationLog("编辑栏目bigClass.css文件", "操作成功", "", 0);

                        }
                        catch
                        {
                            alert("更新bigClass.css文件失败!请检查该文件的读写权限。");
                        }

                        break;
                    case "btnReload":
                        // Only refills the box from the default file; the administrator must still
                        // click btnSave to overwrite bigClass.css.
                        ResetCSS("defaultbigClass.css");
                        break;
                }
            }


            /// <summary>
            /// Builds the stylesheet text in memory and returns it; lines are joined with \r\n,
            /// groups are separated by blank lines, and nothing is read or written here.
            /// </summary>
            private string GenerateCss()
            {
                System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

                #region 登录栏目的样式设置

                // Login column rules; the font stack of Tahoma then 宋体, at 9pt in black, recurs in
                // many rules that follow.
                strBuilder.Append(".login_font {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt; color: #000000;\r\n");
                strBuilder.Append("  font-weight:normal\r\n");
                strBuilder.Append("}\r\n");

                // An empty rule such as .login{} sets nothing; it only puts the class name into
                // the output, where it can be given properties later.
                strBuilder.Append(".login{}\r\n");

                strBuilder.Append(".login_button {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt; color: #000000;\r\n");
                // Buttons carry a fixed width: 37px here and in the admin login, search and
                // message board buttons, while the login input rule sets no width.
                strBuilder.Append("  width:37px\r\n");
                strBuilder.Append("}\r\n");

                strBuilder.Append(".login_input {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt;\r\n");
                strBuilder.Append("  color: #000000\r\n");
                strBuilder.Append("}\r\n");
                strBuilder.Append("\r\n");

                #endregion

                #region 管理员登录栏目

                // Admin login rules mirror the login ones and add a select rule with font-style
                // normal.
                strBuilder.Append(".AdminLogin{}\r\n");

                strBuilder.Append(".adminLogin_font {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt; color: #000000;\r\n");
                strBuilder.Append("  font-weight:normal\r\n");
                strBuilder.Append("}\r\n");

                strBuilder.Append(".adminLogin_button {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt; color: #000000;\r\n");
                strBuilder.Append("  width:37px\r\n");
                strBuilder.Append("}\r\n");

                strBuilder.Append(".adminLogin_input {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt;\r\n");
                strBuilder.Append("  color: #000000\r\n");
                strBuilder.Append("}\r\n");

                strBuilder.Append(".adminLogin_select {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt;\r\n");
                strBuilder.Append("  color: #000000;\r\n");
                strBuilder.Append("  font-style: normal\r\n");
                strBuilder.Append("}\r\n");
                strBuilder.Append("\r\n");

                #endregion

                #region 搜索栏目(纵向)

                // Search rules: both container classes are empty, and the button, input and select
                // rules below carry the styling.
                strBuilder.Append(".search{}\r\n");
                strBuilder.Append(".searchhorizontal{}\r\n");

                strBuilder.Append(".search_button {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt; color: #000000;\r\n");
                strBuilder.Append("  width:37px\r\n");
                strBuilder.Append("}\r\n");

                strBuilder.Append(".search_input {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt;\r\n");
                strBuilder.Append("  font-style: normal;\r\n");
                strBuilder.Append("  color: #000000\r\n");
                strBuilder.Append("}\r\n");

                strBuilder.Append(".search_select {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt;\r\n");
                strBuilder.Append("  color: #000000;\r\n");
                strBuilder.Append("  font-style: normal\r\n");
                strBuilder.Append("}\r\n");
                strBuilder.Append("\r\n");

                #endregion

                #region linkGroup模板

                // The linkGroup template gets only a select style.
                strBuilder.Append(".linkGroup_select {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt;\r\n");
                strBuilder.Append("  color: #000000;\r\n");
                strBuilder.Append("  font-style: normal\r\n");
                strBuilder.Append("}\r\n");
                strBuilder.Append("\r\n");

                #endregion

                #region 留言搜索

                strBuilder.Append(".resear_button {\r\n");
                strBuilder.Append("  font-family:\"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt; color: #000000;\r\n");
                // CURSOR: hand is the older Internet Explorer cursor name; browsers that do not
                // know it skip only that declaration.
                strBuilder.Append("  CURSOR: hand;\r\n");
                // This button is wider, at 60px, than the 37px buttons above.
                strBuilder.Append("  width:60px;\r\n");
                strBuilder.Append("  font-style: normal\r\n");
                strBuilder.Append("}\r\n");
                strBuilder.Append("\r\n");

                strBuilder.Append(".resear_font {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt; color: #000000;\r\n");
                strBuilder.Append("  font-weight:normal\r\n");
                strBuilder.Append("}\r\n");
                strBuilder.Append(".resear_select {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt;\r\n");
                strBuilder.Append("  color: #000000;\r\n");
                strBuilder.Append("  font-style: normal\r\n");
                strBuilder.Append("}\r\n");
                strBuilder.Append("\r\n");

                #endregion

                #region 留言栏目

                // Link states are written in the order link, visited, hover, active; hover must
                // follow link and visited in the cascade for its #ff6600 to show on links already
                // visited.
                strBuilder.Append("a.messageBoard:link {color: #000000;}\r\n");
                strBuilder.Append("a.messageBoard:visited {color: #000000;}\r\n");
                strBuilder.Append("a.messageBoard:hover{color: #ff6600;}\r\n");
                strBuilder.Append("a.messageBoard:active {color: #000000;}\r\n");

                strBuilder.Append(".messageBoard_font {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                // Unlike the other font rules, this one uses #ff6600, the same orange as the link
                // hover above.
                strBuilder.Append("  font-size: 9pt; color: #ff6600;\r\n");
                strBuilder.Append("  font-weight:normal\r\n");
                strBuilder.Append("}\r\n");

                strBuilder.Append(".messageBoard_button {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\"; \r\n");
                strBuilder.Append("  font-size: 9pt; color: #000000;\r\n");
                strBuilder.Append("  width:37px\r\n");
                strBuilder.Append("}\r\n");

                strBuilder.Append(".messageBoard_input {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt;\r\n");
                strBuilder.Append("  color: #000000\r\n");
                strBuilder.Append("}\r\n");

                strBuilder.Append(".messageBoard_select {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt;\r\n");
                strBuilder.Append("  color: #000000;\r\n");
                strBuilder.Append("  font-style: normal\r\n");
                strBuilder.Append("}\r\n");
                strBuilder.Append("\r\n");

                #endregion

                #region 留言栏目(显示最新留言)

                // Latest-message rules: a class for the text and the same four link states, with
                // #ff6600 on hover.
                strBuilder.Append(".latestMessage_class {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt; color: #000000;\r\n");
                strBuilder.Append("  font-weight:normal\r\n");
                strBuilder.Append("}\r\n");
                strBuilder.Append("a.latestMessage:link {color: #000000;}\r\n");
                strBuilder.Append("a.latestMessage:visited {color: #000000;}\r\n");
                strBuilder.Append("a.latestMessage:hover{color: #ff6600;}\r\n");
                strBuilder.Append("a.latestMessage:active {color: #000000;}\r\n");
                strBuilder.Append("\r\n");

                #endregion

                #region 新闻栏目(最新更新)

                strBuilder.Append("\r\n");
                // Latest-news rules repeat the latest-message pattern under their own names.
                strBuilder.Append(".latestNews_class {\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt; color: #000000;\r\n");
                strBuilder.Append("  font-weight:normal\r\n");
                strBuilder.Append("}\r\n");
                strBuilder.Append("a.latestNews:link {color: #000000;}\r\n");
                strBuilder.Append("a.latestNews:visited {color: #000000;}\r\n");
                strBuilder.Append("a.latestNews:hover{color: #ff6600;}\r\n");
                strBuilder.Append("a.latestNews:active {color: #000000;}\r\n");
                strBuilder.Append("\r\n");

                #endregion

                #region 新闻查询模块

                strBuilder.Append("\r\n");
                // News query links use their own colors: #333333 once visited, #ae0927 on hover
                // and #0000ff while active.
                strBuilder.Append("a.news:link {color: #000000;}\r\n");
                strBuilder.Append("a.news:visited {color: #333333;}\r\n");
                strBuilder.Append("a.news:hover{color: #ae0927;}\r\n");
                strBuilder.Append("a.news:active {color: #0000ff;}\r\n");
                strBuilder.Append("\r\n");

                #endregion

                #region 评论栏目

                strBuilder.Append("\r\n");
                // This CSS comment is appended without a line end; the next Append supplies it, so
                // the comment sits on its own line.
                strBuilder.Append("/*以下是评论样式，请不要修改其名称*/");
                strBuilder.Append("\r\n");
                // Review rules put the opening brace on its own line; the classes differ mainly in
                // that the button is fixed at 56px.
                strBuilder.Append(".review_Title\r\n");
                strBuilder.Append("{\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt;\r\n");
                strBuilder.Append("  font-style: normal;\r\n");
                strBuilder.Append("  color: #000000\r\n");
                strBuilder.Append("}\r\n");
                strBuilder.Append(".review_Content\r\n");
                strBuilder.Append("{\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt;\r\n");
                strBuilder.Append("  font-style: normal;\r\n");
                strBuilder.Append("  color: #000000\r\n");
                strBuilder.Append("}\r\n");
                strBuilder.Append(".review_Input\r\n");
                strBuilder.Append("{\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt;\r\n");
                strBuilder.Append("  font-style: normal;\r\n"); ;
                strBuilder.Append("  color: #000000\r\n");
                strBuilder.Append("}\r\n");
                strBuilder.Append(".review_Button\r\n");
                strBuilder.Append("{\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt; color: #000000;\r\n");
                strBuilder.Append("  width:56px\r\n");
                strBuilder.Append("}\r\n");
                strBuilder.Append(".review_Check\r\n");
                strBuilder.Append("{\r\n");
                strBuilder.Append("  font-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("  font-size: 9pt;\r\n");
                strBuilder.Append("  color: #000000;\r\n");
                strBuilder.Append("  font-style: normal\r\n");
                strBuilder.Append("}\r\n");

                #endregion

                #region 信息查询栏目非搜索结果栏目
                strBuilder.Append("\r\n");
                // Info-search rules indent with tabs instead of spaces and close the brace on the
                // line of the last declaration.
                strBuilder.Append("/*以下是信息查询栏目的样式设置*/\r\n\r\n");
                strBuilder.Append(".infoSearch_Label {\r\n");
                strBuilder.Append("\tfont-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("\tfont-size: 9pt;\r\n");
                strBuilder.Append("\tfont-style: normal;\r\n");
                strBuilder.Append("\tcolor: #000000;\r\n");
                strBuilder.Append("\twidth:65px;\r\n");
                strBuilder.Append("\toverflow: hidden;\r\n");
                // line-height equals height (28px), so one line of text is centered vertically;
                // with width 65px and overflow hidden, longer labels wrap by word-break and any
                // lines past the first are clipped.
                strBuilder.Append("\tline-height: 28px;\r\n");
                strBuilder.Append("\theight: 28px;\r\n");
                strBuilder.Append("\ttext-align: right;\r\n");
                strBuilder.Append("\tword-break: break-all;\r\n");
                strBuilder.Append("\tword-wrap: break-word;}\r\n");
                strBuilder.Append("\r\n");
                strBuilder.Append("\r\n");
                strBuilder.Append(".infoSearch_Input {\r\n");
                strBuilder.Append("\tfont-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("\tfont-size: 9pt;\r\n");
                strBuilder.Append("\theight:20px;\r\n");
                // Text typed into info-search inputs shows in red, #ff0000, in a fixed 20px by
                // 85px box.
                strBuilder.Append("\tcolor: #ff0000;\r\n");
                strBuilder.Append("\twidth:85px;}\r\n");
                strBuilder.Append("\r\n");
                strBuilder.Append("\r\n");
                strBuilder.Append(".infoSearch_button {\r\n");
                strBuilder.Append("\tfont-family: \"Tahoma\", \"宋体\";\r\n");
                strBuilder.Append("\tfont-size: 9pt;\r\n");
                strBuilder.Append("\tcolor: #000000;\r\n");
                strBuilder.Append("\twidth:57px }\r\n");
                strBuilder.Append("\r\n");
                strBuilder.Append("\r\n");
                strBuilder.Append(".infoSearch_Container{\r\n");
                strBuilder.Append("\tpadding-left:0px; }\r\n");
                strBuilder.Append("\r\n");
                strBuilder.Append("\r\n");
                strBuilder.Append(".infoSearch_Condition {\r\n");
                // Each condition floats left with 5px side padding, so conditions line up
                // horizontally inside the container.
                strBuilder.Append("\tfloat:left;\r\n");
                strBuilder.Append("\tpadding-left:5px;\r\n");
                strBuilder.Append("\tpadding-right:5px; }\r\n");
                strBuilder.Append("\r\n");
                strBuilder.Append("\r\n");
                strBuilder.Append(".newsContent {\r\n");
                strBuilder.Append("\tline-height: 30px; }\r\n");
                strBuilder.Append("\r\n");

                #endregion

                #region 问卷调查模板
                strBuilder.Append("\r\n");
                strBuilder.Append("/*以下是问卷调查栏目的样式设置*/\r\n\r\n");
                // The two survey rules hide their elements with display:none; each closing brace
                // follows a blank line produced by the \r\n before it.
                strBuilder.Append(".WebResear_Submit1{\r\n");
                strBuilder.Append("\tdisplay:none;\r\n");
                strBuilder.Append("\r\n}");
                strBuilder.Append("\r\n");
                strBuilder.Append("\r\n");
                strBuilder.Append(".WebResear_VoteView1{\r\n");
                strBuilder.Append("\tdisplay:none;\r\n");
                strBuilder.Append("\r\n}");
                strBuilder.Append("\r\n");

                #endregion

                #region 网站搜索模板
                strBuilder.Append("\r\n");
                strBuilder.Append("/*以下是网站搜索栏目的样式设置*/\r\n\r\n");
                // Header cells in the site search result table keep their text on one line.
                strBuilder.Append(".SearchResult TH{\r\n");
                strBuilder.Append("\twhite-space:nowrap;");
                strBuilder.Append("\r\n}");
                strBuilder.Append("\r\n");

                #endregion

                #region 留言本问答形式模板
                strBuilder.Append("\r\n");
                strBuilder.Append("/*以下是留言本(问答形式)栏目的样式设置*/\r\n\r\n");

                #region 留言本问答形式(提问)
                // The image URL is split across two Append calls but joins into
                // background-image:url(../../Images/newAsk.gif); a relative URL in CSS resolves
                // against the stylesheet's location, so from images/CSS it reaches the Images
                // folder at the site root.
                strBuilder.Append(".askAnswer_Ask{\r\n");
                strBuilder.Append("height:22px;\r\n");
                strBuilder.Append("width:87px;\r\n");
                strBuilder.Append("vertical-align:top;\r\n");
                strBuilder.Append("background-image:url");
                strBuilder.Append("(../../Images/newAsk.gif);");
                strBuilder.Append("\r\n}\r\n\r\n");

                // 留言本问答形式(问)
                strBuilder.Append(".askAnswer_question{\r\n");
                // The question and answer markers share a 20px by 15px box and differ only in
                // their image.
                strBuilder.Append("height:15px;\r\n");
                strBuilder.Append("width:20px;\r\n");
                strBuilder.Append("background-image:url");
                strBuilder.Append("(../../Images/question.gif);");
                strBuilder.Append("\r\n}\r\n\r\n");
                #endregion

                #region 留言本问答形式(答案)
                strBuilder.Append("/*留言本问答形式(答案)*/\r\n");
                strBuilder.Append(".askAnswer_answer{\r\n");
                strBuilder.Append("height:15px;\r\n");
                strBuilder.Append("width:20px;\r\n");
                strBuilder.Append("background-image:url");
                strBuilder.Append("(../../Images/answer.gif);");
                // This block ends with \r\n} and no line end, so the baidu template comment that
                // follows starts on the line of the closing brace.
                strBuilder.Append("\r\n}");
                #endregion


                #endregion

                #region 模版ClassNames
                //Template Class Name Define

                strBuilder.Append("/*百度搜索引擎模板*/\r\n");
                // From here, template classes get empty rules under comments naming the templates,
                // which defines the names without properties.
                strBuilder.Append(".baidu{}\r\n\r\n");

                strBuilder.Append("/*横幅广告*/\r\n");
                strBuilder.Append(".banner{}\r\n\r\n");

                strBuilder.Append("/*站点公告模板*/\r\n");
                strBuilder.Append(".board{}\r\n\r\n");

                strBuilder.Append("/*文字链接模板*/\r\n");
                strBuilder.Append(".letterLink{}\r\n\r\n");

                strBuilder.Append("/*水平登录模板*/\r\n");
                strBuilder.Append(".LoginHorizontal{}\r\n\r\n");

                strBuilder.Append("/*视频新闻模板*/\r\n");
                strBuilder.Append(".mediaNews{}\r\n\r\n");

                strBuilder.Append("/*新闻搜索结果模板*/\r\n");
                strBuilder.Append(".newsSearchResult{}\r\n\r\n");

                strBuilder.Append("/*新闻下载排行模板*/\r\n");
                strBuilder.Append(".newsTop{}\r\n\r\n");

                strBuilder.Append("/*人物或事物介绍(图)模板*/\r\n");
                strBuilder.Append(".people{}\r\n\r\n");

                strBuilder.Append("/*图片链接模板*/\r\n");
                strBuilder.Append(".picLink{}\r\n\r\n");

                strBuilder.Append("/*图文信息模板*/\r\n");
                strBuilder.Append(".picNews{}\r\n\r\n");

                strBuilder.Append("/*图文介绍(上下排列)模板*/\r\n");
                strBuilder.Append(".picNews1{}\r\n\r\n");

                strBuilder.Append("/*图文介绍(左右排列)模板*/\r\n");
                strBuilder.Append(".picNews2{}\r\n\r\n");

                strBuilder.Append("/*滚动图片链接模板*/\r\n");
                strBuilder.Append(".scrollPicLink{}\r\n\r\n");

                strBuilder.Append("/*图文滚动模板*/\r\n");
                strBuilder.Append(".scrollpicnews{}\r\n\r\n");

                strBuilder.Append("/*滚动公告模板*/\r\n");
                strBuilder.Append(".scrollupnews{}\r\n\r\n");

                strBuilder.Append("/*自定义表单模板*/\r\n");
                strBuilder.Append(".SignUp{}\r\n\r\n");

                strBuilder.Append("/*专题文章模板*/\r\n");
                strBuilder.Append(".special{}\r\n\r\n");

                strBuilder.Append("/*专题新闻模板*/\r\n");
                strBuilder.Append(".specialnews{}\r\n\r\n");

                strBuilder.Append("/*stat模板*/\r\n");
                strBuilder.Append(".stat{}\r\n\r\n");

                strBuilder.Append("/*新闻页正文字体设置模板*/\r\n");
                strBuilder.Append(".set_font{}\r\n\r\n");

                strBuilder.Append("/*打印按钮模板*/\r\n");
                strBuilder.Append(".Set_Print{}\r\n\r\n");

                strBuilder.Append("/*关闭页面按钮模板*/\r\n");
                // .Set_Close ends with a single line end, so the column list comment follows
                // without a blank line.
                strBuilder.Append(".Set_Close{}\r\n");

                strBuilder.Append("/*栏目列表相关样式*/\r\n");
                // The column list group is six rules under one comment, including descendant
                // selectors such as .ColumnListContentHead .title that match elements inside the
                // list head.
                strBuilder.Append(".ColumnList{}\r\n");
                strBuilder.Append(".ColumnListMenu{}\r\n");
                strBuilder.Append(".ColumnListContent{}\r\n");
                strBuilder.Append(".ColumnListContentHead{}\r\n");
                strBuilder.Append(".ColumnListContentHead .title{}\r\n");
                strBuilder.Append(".ColumnListContentHead .more{}\r\n");

                #endregion

                // Nothing is cached, so each call rebuilds the whole string.
                return strBuilder.ToString();
            }

        }
    }
}
