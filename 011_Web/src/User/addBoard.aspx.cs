/*
 * Backs a form that creates or edits a site notice in the "board" table and keeps copies of it in
 * other big classes in step. A new notice is inserted through ModifyData.board and then copied
 * once for each id in a '|'-separated list. Editing an original compares the posted list with the
 * list loaded at display time, then updates, inserts or deletes copies to match. Editing a copy
 * can push the changes back to its source and to the source's other copies. Hidden inputs carry
 * this state from showData on the first request to saveRow on the postback, and duplicateFailed
 * lets a failed copy insert cancel the final redirect.
 */
namespace Web.User
{
	using System;
	using System.Data;
	using System.Web.UI.WebControls;

	public class addBoard : UserPageBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm addNews;
		protected System.Web.UI.WebControls.TextBox name;
		protected System.Web.UI.WebControls.CheckBox IsTop;
		protected System.Web.UI.WebControls.TextBox showDay;
		protected System.Web.UI.WebControls.DropDownList gate;
		protected System.Web.UI.WebControls.DropDownList grade;
		protected System.Web.UI.HtmlControls.HtmlTableRow tr_Duplicate;
		protected System.Web.UI.WebControls.TextBox txtDuplicateBigClass;
		protected System.Web.UI.WebControls.Label cslabel;
		protected System.Web.UI.WebControls.CheckBox issynchronization;
		protected System.Web.UI.WebControls.Button ok;
		protected System.Web.UI.WebControls.Button cancel;
		protected System.Web.UI.HtmlControls.HtmlInputHidden content1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenName;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenValue;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenDuplicate;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenOldValue;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenIsDup;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenOldBoardId;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenFrom;
		/// <summary>
		/// Three query parameters put the id third, two put it first, and any other count gives 0,
		/// meaning a new notice. There is no try here, so a non-numeric value throws.
		/// </summary>
		public int pkId
		{
			get
			{
				if (Request.QueryString.Count == 3)
				{
					return Convert.ToInt32(Request.QueryString[2]);
				}
				else 
				{
					if(Request.QueryString.Count == 2)
						return Convert.ToInt32(Request.QueryString[0]);//修改留言板内容的时候
					else
						return 0;
				}
			}
		}
        
		bool canManage;
		/// <summary>
		/// Set only by InsertDuplicatedInfo when a copy insert throws, and read by Btn_Click; it
		/// starts false on each request.
		/// </summary>
		bool duplicateFailed;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			authorizationUser(menuId, ref canManage);
			if (!IsPostBack)
			{
				init();
				ok.Text = "添 加";
				ok.Enabled = canManage;
				// Existing data is loaded only with the edit flag plus three parameters; with two
				// parameters pkId still resolves, but nothing is shown here.
				if (edit && Request.QueryString.Count == 3)
				{
					showData();
					ok.Text = "更 新";
				}
                
				if(TopRight!=1)
				{this.IsTop.Enabled = false;}
			}
		}
		
		private void init()
		{
			dropDownGrade(grade);
			dropDownGate(gate);
		}
		private void showData()
		{
			DataAccess.GetData data = new DataAccess.GetData();
			DataSet boardData =data.BoardByPkId(pkId, GradeId, backGateId); 
			if (boardData.Tables["table"].Rows.Count == 1)
			{
				DataRow row = boardData.Tables["table"].Rows[0];
				content1.Value = RConvertUrl(row["boardContent"].ToString());
				
				showDay.Text = row["showDay"].ToString();

				dropDown(grade, row["grade"].ToString());
				// The stored gate value is used directly as a list index rather than matched by
				// value as grade is, so gate 2 selects the third entry.
				gate.SelectedIndex = Convert.ToInt32(row["gate"].ToString());
			
				name.Text = row["name"].ToString();

				if (Convert.ToInt32(row["IsTop"].ToString())==1)
				{this.IsTop.Checked = true;}
				else
				{this.IsTop.Checked = false;}

				// The duplicate flag travels in a hidden field so saveRow on the postback knows
				// whether this row is an original or a copy.
				this.hiddenIsDup.Value = row["isDuplicated"].ToString();
				string isDuplicated = row["isDuplicated"].ToString();
				// An original loads its current copy targets. A copy instead records its source id
				// and source type and disables the copy box; the synchronization checkbox is shown
				// only when the source is a board.
				if (isDuplicated == "0")
				{
					this.GetDuplicatedInfo(pkId);
				}
				else
				{
					this.hiddenOldBoardId.Value = row["duplicatedPkId"].ToString();
					this.hiddenFrom.Value = row["duplicateFrom"].ToString();
					if (row["duplicateFrom"].ToString().Trim() == "board")
					{
						this.txtDuplicateBigClass.Text = "当前已经是抄送信息，抄送功能不可用。";
						this.txtDuplicateBigClass.Enabled = false;
						this.cslabel.Visible = false;
						this.issynchronization.Visible = true;
					}
					else
					{
						this.txtDuplicateBigClass.Text = "当前已经是抄送信息，来源为其他类型栏目，抄送功能不可用。";
						this.txtDuplicateBigClass.Enabled = false;
						this.cslabel.Visible = false;
					}
				}
			}
		}

		private void GetDuplicatedInfo(int pkId)
		{
			DataAccess.GetData data = new DataAccess.GetData();
			string[] resultInfo = data.GetDuplicatedBigClassInfoForBoard(pkId);
			// Element 0 is display text and element 1 holds the '|'-separated big class ids. The
			// ids go into both hiddenValue and hiddenOldValue so a later diff can tell which
			// targets were added or removed.
			this.hiddenName.Value = resultInfo[0];
			this.hiddenValue.Value = resultInfo[1];
			this.hiddenOldValue.Value = resultInfo[1];
			this.txtDuplicateBigClass.Text = resultInfo[0];
		}

		private void saveRow(int pkId)
		{
			DataAccess.ModifyData modify = new DataAccess.ModifyData();
			DataAccess.GetData data = new DataAccess.GetData();

			DataSet dataSet = data.BoardByPkId(pkId, GradeId, backGateId);
			DataRow row;

			if (pkId == 0)
			{
				row = dataSet.Tables[0].NewRow();
				dataSet.Tables[0].Rows.Add(row);

				row["pkId"] = 0;
				row["passed"] = passed;
				row["ordering"] = 0;
				row["bigClassId"] = bigClassId;
				row["name"] = name.Text.Trim();
				row["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
				row["IsTop"] = this.IsTop.Checked == true ? 1:0;
				row["gate"] = Convert.ToInt32(gate.SelectedItem.Value);
				row["updateTime"] = DateTime.Now;
				row["updateIp"] = Request.UserHostAddress;
				row["boardContent"] = ConvertUrl(content1.Value);
				row["userId"] = UserId;
				row["showDay"] = Convert.ToInt32(showDay.Text.Trim());
				row["isDuplicated"] = 0;
				row["duplicateFrom"] = "";
				row["duplicatedPkId"] = 0;
				// pkId is passed by ref and then used as the source id for every copy, so the
				// copies link to whatever value board leaves in it.
				modify.board(row, ref pkId);
				// For example, a posted value "12|15|" splits into "12", "15" and "", which gives
				// two copies; InsertDuplicatedInfo skips the empty piece.
				string[] IDAttr = this.hiddenValue.Value.ToString().Trim().Split(new Char[]{'|'});
				for(int i = 0; i < IDAttr.Length; i ++)
				{
					this.InsertDuplicatedInfo(pkId, 
						Convert.ToInt32(grade.SelectedItem.Value), 
						Convert.ToInt32(gate.SelectedItem.Value), 
						this.IsTop.Checked == true ? 1:0,
						Convert.ToInt32(showDay.Text.Trim()), 
						IDAttr[i]);
				}
				//添加运行日志
				SetOperationLog("站点公告管理：新增站点公告","操作成功","新增站点公告："+row["name"].ToString(),1);
				next = Request.Url.ToString();		
			}
			else
			{
				row = dataSet.Tables["table"].Rows[0];
				row["name"] = name.Text.Trim();
				row["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
				row["IsTop"] = this.IsTop.Checked == true ? 1:0;
				row["gate"] = Convert.ToInt32(gate.SelectedItem.Value);
				row["updateTime"] = DateTime.Now;
				row["updateIp"] = Request.UserHostAddress;
				row["boardContent"] = ConvertUrl(this.content1.Value);
				row["userId"] = UserId;
				row["showDay"] = Convert.ToInt32(showDay.Text.Trim());

				// A row with passed 1 or 2 keeps that value only when AuditList has an entry for
				// the current bigClassId; otherwise it resets to 0.
				if (row["passed"].ToString() == "1" ||row["passed"].ToString() == "2")
				{
					bool flag = false;
					foreach (PurviewData pd in PurviewSet.AuditList)
					{
						if (pd.BigClassID == Convert.ToInt32(bigClassId))
						{
							flag = true;
							break;
						}//end if
					}//end foreach

					if (!flag)
					{
						row["passed"] = 0;
					}//end if
				}//end if

				DataAccess.ModifyData.updateRow(row,"board","pkid");

				//添加运行日志
				SetOperationLog("站点公告管理：编辑站点公告","操作成功","编辑站点公告："+row["name"].ToString(),1);

				#region 处理同步更新
				
				// A copy whose source is a board, with the sync box ticked, pushes this form's
				// values to the source row and to every copy of that source. An original
				// reconciles its own copies instead. A copy from any other source type skips
				// synchronization.
				if(this.hiddenIsDup.Value.ToString() == "1")//本身的抄送消息
				{
					string duplicateFrom = this.hiddenFrom.Value;
					if(duplicateFrom.ToString() == "board" && this.issynchronization.Checked == true)
					{
						int boardPkid = Convert.ToInt32(this.hiddenOldBoardId.Value);
						DataAccess.GetData boardData = new DataAccess.GetData();
						string[] resultInfo = boardData.GetDuplicatedBigClassInfoForBoard(boardPkid);
						// Both lists come from the same lookup, so in UpdateDuplicatedInfoByIs
						// every id matches: existing copies are updated, and none are inserted or
						// deleted.
						string hValue = resultInfo[1];
						string hOldValue = resultInfo[1];
						this.UpdateDuplicatedInfoByIs(boardPkid, 
							Convert.ToInt32(grade.SelectedItem.Value),
							Convert.ToInt32(gate.SelectedItem.Value),
							this.IsTop.Checked == true ? 1:0,
							Convert.ToInt32(showDay.Text.Trim()), 
							hValue,
							hOldValue);
					}
				}
				else
				{
					this.UpdateDuplicatedInfo(pkId,
						Convert.ToInt32(grade.SelectedItem.Value),
						Convert.ToInt32(gate.SelectedItem.Value),
						this.IsTop.Checked == true ? 1:0,
						Convert.ToInt32(showDay.Text.Trim()));
				}

				#endregion
			}
		}

		private void UpdateDuplicatedInfo(int duplicatedPkId,
			int gradeId,
			int gateId,
			int isTop,
			int showDay)
		{
			// The posted list is compared with the list captured when the page was shown. Blank
			// pieces left by leading, trailing or doubled '|' are dropped first.
			string[] hValue = this.hiddenValue.Value.ToString().Trim().Split(new Char[]{'|'});
			string[] hOldValue = this.hiddenOldValue.Value.ToString().Trim().Split(new Char[]{'|'});
			System.Collections.ArrayList al_hv = new System.Collections.ArrayList();
			foreach(string s in hValue)
			{
				if(s.Trim() != string.Empty)
				{
					al_hv.Add(s);
				}
			}

			System.Collections.ArrayList al_hov = new System.Collections.ArrayList();
			foreach(string s in hOldValue)
			{
				if(s.Trim() != string.Empty)
				{
					al_hov.Add(s);
				}
			}

			// Example: old "3|5" and new "5|7". 5 appears in both, so its copy is updated and 5 is
			// removed from the old list; 7 is new, so a copy is inserted; 3 is left over and its
			// copy is deleted below. Matching uses exact strings, and Remove drops one occurrence
			// at a time, so "5|5" updates once and then inserts a second copy.
			for(int i = 0; i < al_hv.Count; i ++)
			{
				if(al_hov.IndexOf(al_hv[i]) != -1)//旧的菜单编号列表中存在需要同步的菜单编号
				{
					#region 更新

					DataAccess.GetData data = new DataAccess.GetData();
					// If no copy exists for this big class and source id, nothing is updated, but
					// the id is still removed from the old list, so it is not deleted either.
					System.Data.DataSet ds = data.BoardByBigClassIdAndDuplicatedPkId(Convert.ToInt32(al_hv[i]), duplicatedPkId, "board");
					if(ds.Tables[0].Rows.Count != 0)
					{
						DataRow row = ds.Tables[0].Rows[0];
						row["name"] = name.Text.Trim();
						row["gradeId"] = gradeId;
						row["gate"] = gateId;
						row["isTop"] = isTop;
						row["showDay"] = showDay;
						row["updateIp"] = Request.UserHostAddress;
						row["updateTime"] = DateTime.Now;
						row["boardContent"] = ConvertUrl(this.content1.Value);
						DataAccess.ModifyData.updateRow(row, "board", "pkid");
					}

					#endregion

					al_hov.Remove(al_hv[i]);//清除记录
				}
				else//把以前没有的记录插入
				{
					this.InsertDuplicatedInfo(duplicatedPkId, gradeId, gateId, isTop, showDay, al_hv[i].ToString());
				}
			}
			// Ids still in the old list were dropped from the posted list, so the copy in each of
			// those big classes is deleted.
			for(int i = 0; i < al_hov.Count; i ++)//以前存在，现在不存在的菜单
			{
				if(al_hov[i].ToString() != string.Empty)
				{
					DataAccess.DeleteData del = new DataAccess.DeleteData();
					del.DeleteDuplicatedBoardByBoardPkIdAndBigClassId(duplicatedPkId, Convert.ToInt32(al_hov[i]));
				}
			}
		}

		private void InsertDuplicatedInfo(int duplicatedPkId, 
			int gradeId, 
			int gateId, 
			int isTop, 
			int showDay,
			string bigClassId)
		{
			// Blank ids are ignored, so stray separators never create rows.
			if(bigClassId.Trim() != string.Empty)
			{
				try
				{
					DataAccess.GetData getData = new DataAccess.GetData();
                    // As in saveRow, a fresh row is appended to the table returned for id 0 and
                    // given pkId 0 before it is filled and written.
                    DataSet boardData = getData.BoardByPkId(0, GradeId, backGateId);

                    DataRow row = boardData.Tables[0].NewRow();
                    boardData.Tables[0].Rows.Add(row);

                    row["pkId"] = 0;

                    // When the page's passed value is 1, each copy takes the DefaultPassed of the
                    // AuditList entry for its target big class, or 0 if there is none. Any other
                    // passed value is copied unchanged.
                    if (passed == 1)
                    {
                        bool flag = false;

                        foreach (PurviewData pd in PurviewSet.AuditList)
                        {
                            if (pd.BigClassID == Convert.ToInt32(bigClassId))
                            {
                                row["passed"] = pd.DefaultPassed;
                                flag = true;
                                break;
                            }
                        }

                        if (!flag)
                        {
                            row["passed"] = 0;
                        }
                    }
                    else
                    {
                        row["passed"] = passed;
                    }

                    row["ordering"] = 0;
					row["bigClassId"] = bigClassId;
					row["name"] = name.Text.Trim();
					row["GradeId"] = gradeId;
					row["IsTop"] = isTop;
					row["gate"] = gateId;
					row["updateTime"] = DateTime.Now;
					row["updateIp"] = Request.UserHostAddress;
					row["boardContent"] = ConvertUrl(this.content1.Value);
					row["userId"] = UserId;
					row["showDay"] = showDay;
					// Copies are marked with isDuplicated 1, source type "board" and the source
					// id; showData reads these back to recognise a copy and find its source.
					row["isDuplicated"] = 1;
					row["duplicateFrom"] = "board";
					row["duplicatedPkId"] = duplicatedPkId;
					DataAccess.ModifyData.updateRow(row, "board", "pkid");
				}
				catch(Exception ex)
				{
					this.alert(ex.Message);
					duplicateFailed = true;
				}
			}
		}

		private void UpdateDuplicatedInfoByIs(int duplicatedPkId, 
			int gradeId, 
			int gateId, 
			int isTop, 
			int showDay,
			string hValue,
			string hOldValue)
		{
			DataAccess.GetData getData = new DataAccess.GetData();
			// The source row is rewritten first if it still exists; the copy list is then
			// reconciled the same way as in UpdateDuplicatedInfo, keyed on the source id.
			DataSet ds = getData.BoardByPkId(duplicatedPkId, GradeId, backGateId);
			DataRow row;
			if(ds.Tables[0].Rows.Count != 0)
			{
				row = ds.Tables[0].Rows[0];
				row["name"] = name.Text.Trim();
				row["GradeId"] = gradeId;
				row["IsTop"] = isTop;
				row["gate"] = gateId;
				row["updateTime"] = DateTime.Now;
				row["updateIp"] = Request.UserHostAddress;
				row["boardContent"] = ConvertUrl(this.content1.Value);
				row["showDay"] = showDay;

				DataAccess.ModifyData.updateRow(row,"board","pkid");
			}

			string[] hv = hValue.ToString().Trim().Split(new Char[]{'|'});
			string[] hov = hOldValue.ToString().Trim().Split(new Char[]{'|'});
			System.Collections.ArrayList al_hv = new System.Collections.ArrayList();
			foreach(string s in hv)
			{
				if(s.Trim() != string.Empty)
				{
					al_hv.Add(s);
				}
			}
			System.Collections.ArrayList al_hov = new System.Collections.ArrayList();
			foreach(string s in hov)
			{
				if(s.Trim() != string.Empty)
				{
					al_hov.Add(s);
				}
			}

			for(int i = 0; i < al_hv.Count; i ++)
			{
				if(al_hov.IndexOf(al_hv[i]) != -1)//旧的菜单编号列表中存在需要同步的菜单编号
				{
					#region 更新

					DataAccess.GetData data = new DataAccess.GetData();
					System.Data.DataSet dssync = data.BoardByBigClassIdAndDuplicatedPkId(Convert.ToInt32(al_hv[i]), duplicatedPkId, "board");
					if(dssync.Tables[0].Rows.Count != 0)
					{
						DataRow rowSync = dssync.Tables[0].Rows[0];
						rowSync["name"] = name.Text.Trim();
						rowSync["gradeId"] = gradeId;
						rowSync["gate"] = gateId;
						rowSync["isTop"] = isTop;
						rowSync["showDay"] = showDay;
						rowSync["updateIp"] = Request.UserHostAddress;
						rowSync["updateTime"] = DateTime.Now;
						rowSync["boardContent"] = ConvertUrl(this.content1.Value);
						DataAccess.ModifyData.updateRow(rowSync, "board", "pkid");
					}

					#endregion

					al_hov.Remove(al_hv[i]);//清除记录
				}
				else//把以前没有的记录插入
				{
					this.InsertDuplicatedInfo(duplicatedPkId, gradeId, gateId, isTop, showDay, al_hv[i].ToString());
				}
			}
			for(int i = 0; i < al_hov.Count; i ++)//以前存在，现在不存在的菜单
			{
				if(al_hov[i].ToString() != string.Empty)
				{
					DataAccess.DeleteData del = new DataAccess.DeleteData();
					del.DeleteDuplicatedBoardByBoardPkIdAndBigClassId(duplicatedPkId, Convert.ToInt32(al_hov[i]));
				}
			}
		}

		protected void Btn_Click(object sender, System.EventArgs e)
		{
			switch(((System.Web.UI.Control)sender).ID)
			{
				case("ok"):
					if (edit)
					{
						saveRow(this.pkId);
					}
					else
					{
						saveRow(0);
					}
					Common.DelRubbishFile.RubbishFileNames ="";//将文件名清空
					// If a copy insert failed, the redirect is skipped so the page stays and its
					// alert appears; the main row has already been saved by then.
					if (!duplicateFailed)
						Response.Redirect("success.aspx?bigClassId="+bigClassId.ToString()+"&menuId="+menuId.ToString());
					break;
				case ("cancel"):
					Response.Redirect(ret);
					break;
			}
		}

	}
}
