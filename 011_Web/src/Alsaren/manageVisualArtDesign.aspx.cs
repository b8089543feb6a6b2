/*
 * Lists the visual art design templates in a grid and lets an administrator delete non-system
 * templates or rebuild the shared stylesheet. Page_Load checks admin authorization and, on the
 * first request, calls init, which binds the grid and then hides or guards each row's delete and
 * edit links. A delete runs from GridView1_RowCommand to deleVAD, which refuses templates still
 * referenced by a menu, then deletes, logs and rebinds through init. The CSS button reaches
 * CreateCss through Btn_Click; it marks templates whose IDs appear in layout templates but not in
 * the state query, then writes every enabled template's style into one file.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.Sql;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using DataAccess;

using System.Text.RegularExpressions;

using System.IO;
using System.Text;

namespace Web.Alsaren
{
    public partial class manageVisualArtDesign : AdminPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Authorization runs on every request, postbacks included, before any grid work.
            authorizationAdmin();

            if (!IsPostBack)
            {
                // When IsEqualAdmin is 1, the add and regenerate-CSS buttons are disabled, so
                // neither action is offered from this page.
                if (IsEqualAdmin == 1)
                {
                    btnAdd.Enabled = false;
                    btnCss.Enabled = false;
                }
                // Binding happens only on the first request, so postbacks keep the rows the user
                // saw; after a delete or CSS build, init is called again explicitly.
                init();
            }
        }


        private void init()
        {
            DataSet ds = new DataSet();
            GetData objGetData = new GetData();
            ds = objGetData.ArtDesignTemplate();
            GridView1.DataSource = ds;
            GridView1.DataBind();


            // Row controls can only be adjusted after DataBind has created the rows, which is why
            // the other methods rebind by calling init rather than DataBind alone.
            foreach (GridViewRow gvr in GridView1.Rows)
            {

                // Rows whose isSystemItem label reads "是" are system templates: both their delete
                // and edit links are disabled and hidden. Every other row gets a browser
                // confirmation on its delete link.
                if (((Label)gvr.FindControl("isSystemItem")).Text.Trim() == "是")
                {
                    ((LinkButton)gvr.FindControl("dell")).Enabled = false;
                    ((LinkButton)gvr.FindControl("dell")).Visible = false;

                    ((LinkButton)gvr.FindControl("editt")).Enabled = false;
                    ((LinkButton)gvr.FindControl("editt")).Visible = false;
                }
                else
                {
                    confirm((LinkButton)gvr.FindControl("dell"), "您确定要删除此模板吗？");
                }

            }
        }

        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            GridViewRow row = null;
            System.Web.UI.Control ctl = e.CommandSource as System.Web.UI.Control;
            // The NamingContainer of the control that raised the command is the grid row holding
            // it, so this works for any link in the row.
            row = ctl.NamingContainer as GridViewRow;

            // The first cell holds the template's primary key as text; an empty cell becomes "1"
            // before conversion, and non-numeric text makes Convert.ToInt32 throw.
            string adId = row.Cells[0].Text.ToString();
            if (adId.Length == 0)
            {
                adId = "1";
            }
            int vpkid = Convert.ToInt32(adId);

            // Only the "del1" command is handled; any other command name does nothing.
            switch (e.CommandName)
            {
                case "del1":
                    {
                        this.deleVAD(vpkid);
                        break;
                    }
            }
        }

        /// <summary>
        /// 删除美工版
        /// </summary>
        /// <param name="vpkid"></param>
        private void deleVAD(int vpkid)
        {
            try
            {
                #region 从布局调用，不能删除

                // A template linked to any menu is stopped here, before any delete is attempted.
                if (checkIsArtDesign(vpkid))
                {
                    this.alert("此项数据已在布局设置中调用不能删除！");
                    return;
                }

                #endregion

                #region 删除栏目模板
                // An id of 0 skips the delete but still rebinds the grid.
                if (vpkid != 0)
                {
                    DataSet ds = new DataSet();
                    GetData objGetData = new GetData();
                    ds = objGetData.ArtDesignTemplateByPkId(vpkid);


                    // The row is read before deleting so that its name can still go into the
                    // operation log afterwards.
                    DataRow dr = ds.Tables["table"].Rows[0];
                    DeleteData objDeleteData = new DeleteData();
                    objDeleteData.artDesignTemplate(vpkid);
                    this.SetOperationLog("栏目模板管理：删除栏目美工模板", "操作成功", "删除栏目模板：" + dr["name"].ToString(), 0);
                    ds.Dispose();
                }
                init();
                #endregion
            }
            catch
            {
                // Any exception from the lookup, delete or logging shows the same "linked to other
                // data" message, and the grid is not rebound.
                this.alert("此项数据已与其它数据相关联不能删除！");
            }
        }

        /// <summary>
        /// 检测该模板是否已在菜单操作中使用
        /// </summary>
        /// <param name="vpkid"></param>
        /// <returns></returns>
        private bool checkIsArtDesign(int vpkid)
        {
            GetData objGetData = new GetData();
            // Any returned row counts as use, so the result is true as soon as one menu references
            // the template.
            DataTable dt = objGetData.MenuIDByArtDesignTemplateID(vpkid).Tables[0];
            if (dt.Rows.Count == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 创建css文件
        /// </summary>
        private void CreateCss()
        {
            DataSet ds = new DataSet();
         
            // ds holds the templates returned by ArtDesignByState; IDs found in layouts are
            // checked against this set.
            ds = new GetData().ArtDesignByState();
           
            DataSet layoutTemplate = new GetData().LayoutTemplate();
            DataView dv = layoutTemplate.Tables[0].DefaultView;
            // Only layout templates of type 0 or 1 are scanned for template references.
            dv.RowFilter = "layoutTemplateType=0 or layoutTemplateType=1";
            DataTable dtTable = dv.ToTable();
            List<String> removeIdList = new List<string>();

            foreach (DataRow lt in dtTable.Rows)
            {
                //通过正则表达式获取模板字段中的ArtDesignTemplateId
                Regex reg = new Regex("@artDesignTemplateId=(?<Id>[0-9]*)@");

                //匹配所有符合reg的值
                MatchCollection matches = reg.Matches(lt["itemName"].ToString());


                // For example, itemName "@artDesignTemplateId=5@ … @artDesignTemplateId=9@" yields
                // 5 and 9; if only 5 is in ds, 9 is collected. The Contains check adds each ID at
                // most once.
                foreach (Match match in matches)
                {
                    if (!removeIdList.Contains(match.Groups["Id"].Value))
                    {
                        DataView dataView = ds.Tables[0].DefaultView;
                        dataView.RowFilter = "pkId=" + match.Groups["Id"].Value;
                        if (dataView.ToTable().Rows.Count == 0)
                        {
                            removeIdList.Add(match.Groups["Id"].Value);
                        }
                    }
                }

            }


            DataSet getds = new DataSet();
            string pkids = "";
            // Joins the collected IDs with commas and no trailing comma, so ["9","12"] becomes
            // "9,12".
            for (int i = 0; i < removeIdList.Count; i++)
            {
                if (i == removeIdList.Count - 1)
                {
                    pkids += removeIdList[i].ToString();
                }
                else
                {
                    pkids = pkids + removeIdList[i].ToString() + ",";
                }
            }
            #region 设置状态
            ModifyData objModifyData = new ModifyData();
            // SetArtState is called only when at least one ID was collected.
            if (pkids != "")
            {
                objModifyData.SetArtState(pkids);
            }
            #endregion
            #region   取出启用的模板

            GetData objGetData = new GetData();
            // Enabled templates are read after SetArtState, so the stylesheet reflects the state
            // change just made.
            getds = objGetData.GetArtDesignByState();

            #endregion
            #region 生成css文件
            try
            {
                // FileMode.Create truncates any existing artDesignStyle.css, so the file is
                // rebuilt in full on each run.
                FileStream a = new FileStream(Server.MapPath("../Images/CSS/artDesignStyle.css"), FileMode.Create);
                
                StreamWriter b = new StreamWriter(a, System.Text.Encoding.GetEncoding("utf-8"));
                b.WriteLine("/*此文件由系统自动生成*/");
                foreach (DataRow dr in getds.Tables[0].Rows)
                {
                    if (dr["artStyle"].ToString() != "")
                    {
                        // Templates with an empty artStyle are skipped; stored "<br>" markers
                        // become CRLF line breaks in the file.
                        b.WriteLine(dr["artStyle"].ToString().Replace("<br>", "\r\n"));
                    }
                }

                b.Flush();
                b.Close();
                alert("文件生成成功！");
                init();
            }
            catch
            {
                // Any failure while opening or writing the file lands here and is reported as a
                // permissions problem.
                this.alert("文件生成失败！请检查artDesignStyle.css的读写权限");
            }
            #endregion
        }


        /// <summary>
        /// 按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Btn_Click(object sender, System.EventArgs e)
        {
            {
                string Fname;
                // The action is chosen by the clicked control's ID, so several buttons can share
                // this handler; only "btnCss" does anything.
                Fname = ((Control)sender).ID;
                switch (Fname)
                {
                case "btnCss":
                    {
                        this.CreateCss();
                        break;
                    }


                }
            }
        }
    }
}
