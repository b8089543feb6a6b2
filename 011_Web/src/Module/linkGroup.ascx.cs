/*
 * Shows each visible link group of a category as a drop-down list inside a DataList. Page_Load
 * reads the settings, then Initialize binds the groups filtered to isShow=1. As each group item
 * binds, its handler fills that item's drop-down with the group's passed links. The maxLength
 * field is shared state across those item events, and it switches the list to horizontal columns
 * once any link name is found.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;

namespace Web.Module
{
	public class linkGroup :ModuleBase
	{
		#region 变量
		protected DataList LinkGroupDataList;
		protected TextBox itemParameters;
		protected int layoutTemplateId;
		protected int bigClassPkId;
		protected int width;
		protected int currentPage;
		protected int pageSize;
		protected int num;
		protected string linkGroupCss;
		protected string nsyName;
        /// <summary>
        /// Holds the longest trimmed link name seen so far across all groups bound in this request.
        /// </summary>
        protected int maxLength=0;
		#endregion

		#region 页面载入
		protected void Page_Load(object sender, System.EventArgs e)
		{
			GetParams();
			Initialize();
		}
		#endregion

		#region 函数
		//获取封装信息
		private void GetCssName()
		{
			GetData oData=new GetData();
			DataSet ds=new DataSet();
			
			ds=oData.BigClassByPkId(bigClassPkId);
            // Reads the first row of the category lookup; nsyName comes from the name column and
            // linkGroupCss from the eighth column.
            nsyName = ds.Tables[0].Rows[0]["name"].ToString();
            linkGroupCss = ds.Tables[0].Rows[0][7].ToString();
		}

		//获取URL组件参数
		private void GetParams()
		{
			Hashtable htAparams=getAparamsBase(itemParameters.Text.Trim());
			
			// "auto" maps to a fixed 200 pixels, and any other value must parse as an integer.
			if(htAparams["width"].ToString()=="auto")
				width=200;
			else
				width=Convert.ToInt32(htAparams["width"]);

			bigClassPkId=Convert.ToInt32(htAparams["bigClassId"]);
			num=Convert.ToInt32(htAparams["recorderNum"]);
			layoutTemplateId=Convert.ToInt32(htAparams["layoutTemplateId"]);
			currentPage=Convert.ToInt32(htAparams["currentPage"].ToString());
			pageSize=Convert.ToInt32(htAparams["pageSize"].ToString());
			nsyName=htAparams["name"].ToString();
        linkGroupCss=htAparams["cssname"].ToString();
		}

		//初始化
		private void Initialize()
		{
			GetData oData=new GetData();
			DataSet ds=new DataSet();
			
			string sql=oData.LinkGroupByBigClassId(GradeId,GateId,bigClassPkId,0,-1);
			ds=oData.FillDataSet(sql,CommandType.Text,null);
			DataView dv=new DataView();
			dv.Table=ds.Tables["table"];
			dv.RowFilter="isShow=1";
			LinkGroupDataList.Width=width;
			LinkGroupDataList.DataSource=dv;
			LinkGroupDataList.DataBind();
		}

		private void AddLinkItemsToLinkGroup(DropDownList linkGangDropDownList, string linkGroupId, string  linkGroupName)
		{
			linkGangDropDownList.Items.Add(new ListItem(linkGroupName, null));
			DataSet ds;
			GetData oData=new GetData();

			string sql=oData.LinkGangsByGroupId(GradeId,GateId,int.Parse(linkGroupId),0);
			ds=oData.FillDataSet(sql,CommandType.Text,null);
            // maxLength is updated from all returned rows, before the passed = 1 filter below is
            // applied.
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                if (maxLength < dr["name"].ToString().Trim().Length)
                    maxLength = dr["name"].ToString().Trim().Length;
            }
			{
				DataView dv=new DataView();
				dv.Table=ds.Tables["table"];
				dv.RowFilter="passed = 1";
				linkGangDropDownList.DataSource=dv;
				linkGangDropDownList.DataTextField="name";	
				linkGangDropDownList.DataValueField="url";
				linkGangDropDownList.DataBind();
				// A header entry "--group name--" with an empty value is put first in the list.
				linkGangDropDownList.Items.Insert(0,new ListItem("--"+linkGroupName+"--",""));			
			}
		}
        #endregion

		protected void LinkGroupDataList_ItemDataBound(object sender, DataListItemEventArgs e)
		{
			// ItemIndex is -1 for header and footer items, so only data items are filled.
			if (e.Item.ItemIndex > -1)
			{
				DropDownList dl=e.Item.FindControl("linkGangDropDownList") as DropDownList;
				Label l1=e.Item.FindControl("linkGroupNameTextBox") as Label;
				Label l2=e.Item.FindControl("linkGroupIdTextBox") as Label;
				if(dl!=null && l1!=null && l2!=null)
					AddLinkItemsToLinkGroup(dl, l2.Text, l1.Text);
				// After the first group with a non-empty link name, the DataList lays out num
				// columns horizontally.
				if (maxLength > 0)
				{
					LinkGroupDataList.RepeatColumns = num;
					LinkGroupDataList.RepeatDirection = RepeatDirection.Horizontal;
				}
			}
		}
	}
}
