/*
 * Sets the Enabled, Visible and ToolTip state of ASP.NET Web Forms controls from a PurviewData
 * permission object, and fills state drop-down and radio lists from a privilege table. The menuId
 * constructor loads the privilege rows for one menu into a shared DataView and records whether the
 * menu is a contribution class. Each list builder re-filters that one view by privilege name and
 * splits its itemChinese column on '|' into items whose values are their positions.
 * InitStateDropDownList picks which builder runs from a type code. The button and link helpers
 * read only PurviewData, so they work with either constructor.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;


namespace Web
{
public class InitControl
{
    /// <summary>
    /// Rows of the privilege set for the constructor's menu; each list builder overwrites its
    /// RowFilter, so the filter from one call is still in place for the next reader of this view.
    /// </summary>
    private DataView privilegeDataView;

    /// <summary>
    /// Decides which audit list type 1 builds in InitStateDropDownList.
    /// </summary>
    private bool isContributeClass;

    public InitControl(int menuId)
    {
        InitStateData(menuId);
    }

    /// <summary>
    /// Leaves privilegeDataView null, so only the helpers that read PurviewData alone can be used
    /// on an instance made this way.
    /// </summary>
    public InitControl()
    {
    }

    /// <summary>
    /// Loads the full template privilege set, narrows it to menuId, then asks PurviewUtility
    /// whether that menu is a contribution class.
    /// </summary>
    private void InitStateData(int menuId)
    {
        TemplatePrivilegeSet templatePrivilege = new TemplatePrivilegeSet();
        DataSet templatePrivilegeSet = templatePrivilege.GetTemplatePrivilegeSet();
        this.privilegeDataView = templatePrivilege.GetNodesPrivilegeSetByMenuId(menuId, templatePrivilegeSet);
        PurviewUtility purview = new PurviewUtility();
        this.isContributeClass = purview.IsContributeClass(menuId);
    }

    /// <summary>
    /// Type 1 builds an audit list (contribution or common, chosen by isContributeClass), 2 a
    /// recommend list, 3 a set-top list; any other value leaves ddl untouched.
    /// </summary>
    public void InitStateDropDownList(DropDownList ddl, int value, int type, PurviewData pdata)
    {
        int num = type;
        switch (num)
        {
            case 1:
            {
                if (this.isContributeClass)
                {
                    this.InitAuditDropDownListInContributeClass(ddl, value, pdata);
                    return;
                }
                this.InitAuditDropDownListInCommonClass(ddl, value, pdata);
                return;
            }

            case 2:
            {
                this.InitSetRecommendDropDownList(ddl, value, pdata);
                return;
            }

            case 3:
            {
                this.InitSetTopDropDownList(ddl, value, pdata);
                return;
            }

            default:
                return;
        }
    }

    //删除
    public void InitDelCheckBox(CheckBox ck, PurviewData pdata)
    {
        // Disables the control when delete is not allowed and explains why in the tooltip; for
        // Role 1 the control is also hidden rather than just greyed out.
        ck.Enabled = pdata.CanDelete;
        if (!pdata.CanDelete)
        {
            ck.ToolTip = "对不起，您没有权限删除信息！";
        }
        if (pdata.Role == 1)
        {
            ck.Visible = pdata.CanDelete;
        }
    }

    public void InitDelButton(Button bt, PurviewData pdata)
    {
        bt.Enabled = pdata.CanDelete;
        if (!pdata.CanDelete)
        {
            bt.ToolTip = "对不起，您没有权限删除信息！";
        }
        if (pdata.Role == 1)
        {
            bt.Visible = pdata.CanDelete;
        }
    }

    public void InitDelLinkButton(LinkButton lb, PurviewData pdata)
    {
        lb.Enabled = pdata.CanDelete;
        if (!pdata.CanDelete)
        {
            lb.ToolTip = "对不起，您没有权限删除信息！";
        }
        if (pdata.Role == 1)
        {
            lb.Visible = pdata.CanDelete;
        }
    }

    //移动
    public void InitMoveButton(Button bt, PurviewData pdata)
    {
        // Moving is gated by the delete permission, the same as the delete helpers.
        bt.Enabled = pdata.CanDelete;
        if (!pdata.CanDelete)
        {
            bt.ToolTip = "对不起，您没有权限移动信息！";
        }
        if (pdata.Role == 1)
        {
            bt.Visible = pdata.CanDelete;
        }
    }

    public void InitMoveLinkButton(LinkButton lb, PurviewData pdata)
    {
        lb.Enabled = pdata.CanDelete;
        if (!pdata.CanDelete)
        {
            lb.ToolTip = "对不起，您没有权限移动信息！";
        }
        if (pdata.Role == 1)
        {
            lb.Visible = pdata.CanDelete;
        }
    }

    /// <summary>
    /// Edit helpers only disable and add a tooltip; unlike delete and move, they never hide the
    /// control for Role 1.
    /// </summary>
    public void InitEditLinkButton(LinkButton lb, PurviewData pdata)
    {
        lb.Enabled = pdata.CanEdit;
        if (!pdata.CanEdit)
        {
            lb.ToolTip = "对不起，您没有权限编辑信息！";
        }
    }

    public void InitEditButton(Button bt, PurviewData pdata)
    {
        bt.Enabled = pdata.CanEdit;
        if (!pdata.CanEdit)
        {
            bt.ToolTip = "对不起，您没有权限编辑信息！";
        }
    }

    public void InitEditHyperLink(HyperLink hl, PurviewData pdata)
    {
        hl.Enabled = pdata.CanEdit;
        if (!pdata.CanEdit)
        {
            hl.ToolTip = "对不起，您没有权限编辑信息！"; 
        }
    }

    public void InitSetEditDropDownList(DropDownList ddl, PurviewData pdata)
    {
        ddl.Enabled = pdata.CanEdit;
        if (!pdata.CanEdit)
        {
            ddl.ToolTip = "对不起，您没有权限编辑信息！";
        }
    }

    public void InitAddButton(Button bt, PurviewData pdata)
    {
        bt.Enabled = pdata.CanAdd;
        if (!pdata.CanAdd)
        {
            bt.ToolTip = "对不起，您没有添加信息的权限！";
            // Only the disabled button gets the pointer cursor style.
            bt.Style.Add("cursor", "pointer");
        }
    }

    /// <summary>
    /// Each button may be null and is then skipped, so a page with only some of the three can still
    /// call this; move again follows CanDelete.
    /// </summary>
    public void InitButton(Button btnAdd, Button btnDel, Button btnMove, PurviewData pdata)
    {
        if (btnAdd != null)
        {
            btnAdd.Enabled = pdata.CanAdd;
            if (!pdata.CanAdd)
            {
                btnAdd.ToolTip = "很抱歉，您没有添加信息的权限！";
                btnAdd.Style.Add("cursor", "pointer");
            }
        }
        if (btnDel != null)
        {
            btnDel.Enabled = pdata.CanDelete;
            if (!pdata.CanDelete)
            {
                btnDel.ToolTip = "很抱歉，您没有删除信息的权限！";
                btnDel.Style.Add("cursor", "pointer");
            }
        }
        if (btnMove != null)
        {
            btnMove.Enabled = pdata.CanDelete;
            if (!pdata.CanDelete)
            {
                btnMove.ToolTip = "很抱歉，您没有移动信息的权限！";
                btnMove.Style.Add("cursor", "pointer");
            }
        }
    }

    public void InitDropDownList(DropDownList isTop, DropDownList passed, DropDownList grade, DropDownList gate, PurviewData pdata)
    {
        if (isTop != null)
        {
            isTop.Enabled = pdata.CanSetTop;
        }
        if (passed != null)
        {
            passed.Enabled = pdata.CanAudit;
        }
        // Grade and gate are enabled outright for users who can audit; otherwise they follow
        // CanEdit. The returns only end the method early after the last control.
        if (pdata.CanAudit)
        {
            if (grade != null)
            {
                grade.Enabled = true;
            }
            if (gate != null)
            {
                gate.Enabled = true;
                return;
            }
        }
        else
        {
            if (grade != null)
            {
                grade.Enabled = pdata.CanEdit;
            }
            if (gate != null)
            {
                gate.Enabled = pdata.CanEdit;
                return;
            }
        }
    }

//-----------------------------------------用于投稿------------------------------------------------------

    private void InitAuditDropDownListInContributeClass(DropDownList ddl, int value, PurviewData pdata)
    {
        ddl.Items.Clear();
        DataView dataView = this.privilegeDataView;
        // Reuses the shared view; dataView[0] throws if the menu has no canAuditContribute row.
        dataView.RowFilter = "privilegeName = 'canAuditContribute'";
        // The itemChinese text is a '|' list whose positions are the state codes, e.g. "x|y|z"
        // gives items with values "0", "1" and "2".
        string[] strs = dataView[0]["itemChinese"].ToString().Split(new char[] { '|' });
        for (int i = 0; i < strs.Length; i++)
        {
            // Role 1 users never see the 未投稿 item. Values keep the original index, so "a|未投稿|b"
            // yields a=0 and b=2 and the codes stay aligned.
            if (pdata.Role != 1 || !(strs[i] == "未投稿"))
            {
                ddl.Items.Add(new ListItem(strs[i], i.ToString()));
            }
        }
        ddl.Enabled = pdata.CanAudit;
        if (!pdata.CanAudit)
        {
            ddl.ToolTip = "对不起，您没有权限审核信息！";
        }
        // Setting SelectedValue to a value that is not among the items throws; the exception is
        // swallowed and the list keeps its default selection.
        try
        {
            ddl.SelectedValue = value.ToString();
       }
        catch
        {
        }
    }

    public void InitAuditRadioButtonListInContributeClass(RadioButtonList rbl, int state, PurviewData pdata)
    {
        rbl.Items.Clear();
        DataView dataView = this.privilegeDataView;
        dataView.RowFilter = "privilegeName = 'canAuditContribute'";
        string[] strs = dataView[0]["itemChinese"].ToString().Split(new char[] { '|' });
        for (int i = 0; i < strs.Length; i++)
        {
            // By precedence this reads Role != 1 || (not 未投稿 && (state == 2 || not 未审)). Role 1
            // never gets 未投稿, and gets 未审 only while the current state is 2.
            if (pdata.Role != 1 || !(strs[i] == "未投稿") && (state == 2 || !(strs[i] == "未审")))
            {
                rbl.Items.Add(new ListItem(strs[i], i.ToString()));
            }
        }
        rbl.Enabled = pdata.CanAudit;
        if (!pdata.CanAudit)
        {
            rbl.ToolTip = "对不起，您没有权限审核信息！";
        }
        try
        {
            rbl.SelectedValue = state.ToString();
        }
        catch
        {
        }
    }

    public void InitViewLinkButtonInContributeClass(LinkButton lb, int state, PurviewData pdata, int pkId)
    {
        // Role 1 gets no view link at all.
        if (pdata.Role == 1)
        {
            lb.Visible = false;
            return;
        }
        lb.Visible = true;
        // Only states 3 and 4 open the viewer. The onclick calls openViewWin with the record key
        // and returns false to stop the postback, e.g. pkId 42 gives
        // "javascript:openViewWin(42);return false;".
        if (state == 3 || state == 4)
        {
            lb.Enabled = true;
            lb.Attributes["onclick"] = string.Concat("javascript:openViewWin(", pkId, ");return false;");
            return;
        }
        // Any other state shows the link disabled.
        lb.Enabled = false;
    }

//---------------------------------文章审核--------------------------------------------------------------

    private void InitAuditDropDownListInCommonClass(DropDownList ddl, int value, PurviewData pdata)
    {
        ddl.Items.Clear();
        DataView dataView = this.privilegeDataView;
        dataView.RowFilter = "privilegeName = 'canAuditNews'";
        string[] strs = dataView[0]["itemChinese"].ToString().Split(new char[] { '|' });
        for (int i = 0; i < strs.Length; i++)
        {
            ddl.Items.Add(new ListItem(strs[i], i.ToString()));
        }
        // Unlike the contribution builder, pdata may be null here; then Enabled and ToolTip keep
        // their current values.
        if (pdata != null)
        {
            ddl.Enabled = pdata.CanAudit;
        }
        if (pdata != null && !pdata.CanAudit)
        {
            ddl.ToolTip = "对不起，您没有权限审核信息！";
        }
        try
        {
            ddl.SelectedValue = value.ToString();
       }
        catch
        {
        }
    }

    /// <summary>
    /// Same scheme as the common audit list, but keyed on the canSetRecommand row and
    /// CanSetRecommand.
    /// </summary>
    private void InitSetRecommendDropDownList(DropDownList ddl, int value, PurviewData pdata)
    {
        ddl.Items.Clear();
        DataView dataView = this.privilegeDataView;
        dataView.RowFilter = "privilegeName = 'canSetRecommand'";
        string[] strs = dataView[0]["itemChinese"].ToString().Split(new char[] { '|' });
        for (int i = 0; i < strs.Length; i++)
        {
            ddl.Items.Add(new ListItem(strs[i], i.ToString()));
        }
        if (pdata != null)
        {
            ddl.Enabled = pdata.CanSetRecommand;
        }
        if (pdata != null && !pdata.CanSetRecommand)
        {
            ddl.ToolTip = "对不起，您没有权限推荐信息！";
        }
        try
        {
            ddl.SelectedValue = value.ToString();
         }
        catch
        {
        }
    }

    /// <summary>
    /// Same scheme, keyed on the canSetTop row and CanSetTop.
    /// </summary>
    private void InitSetTopDropDownList(DropDownList ddl, int value, PurviewData pdata)
    {
        ddl.Items.Clear();
        DataView dataView = this.privilegeDataView;
        dataView.RowFilter = "privilegeName = 'canSetTop'";
        string[] strs = dataView[0]["itemChinese"].ToString().Split(new char[] { '|' });
        for (int i = 0; i < strs.Length; i++)
        {
            ddl.Items.Add(new ListItem(strs[i], i.ToString()));
        }
        if (pdata != null)
        {
            ddl.Enabled = pdata.CanSetTop;
        }
        if (pdata != null && !pdata.CanSetTop)
        {
            ddl.ToolTip = "对不起，您没有权限固顶信息！";
        }
        try
        {
            ddl.SelectedValue = value.ToString();
         }
        catch
        {
        }
    }

    /// <summary>
    /// Public builder for reply audit lists from the canAuditReply row; none of
    /// InitStateDropDownList's type codes reach it.
    /// </summary>
    public void InitSetMessageAuditDropDownList(DropDownList ddl, int value, PurviewData pdata)
    {
        ddl.Items.Clear();
        DataView dataView = this.privilegeDataView;
        dataView.RowFilter = "privilegeName = 'canAuditReply'";
        string[] strs = dataView[0]["itemChinese"].ToString().Split(new char[] { '|' });
        for (int i = 0; i < strs.Length; i++)
        {
            ddl.Items.Add(new ListItem(strs[i], i.ToString()));
        }
        if (pdata != null)
        {
            ddl.Enabled = pdata.CanAuditReply;
        }
        if (pdata != null && !pdata.CanAuditReply)
        {
            ddl.ToolTip = "对不起，您没有权限审核信息！";
        }
        try
        {
            ddl.SelectedValue = value.ToString();
        }
        catch
        {
        }
    }
}
}
