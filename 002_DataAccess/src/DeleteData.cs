/*
 * Deletes database rows in two ways. The static delRow loads one row by key through a data adapter
 * and removes it with builder-generated SQL. The instance methods run stored procedures or
 * parameterized SQL text over one shared connection. Most public methods are thin wrappers that
 * hand a procedure name and an int to one of the private DeleteRow overloads. Each overload builds
 * the command, opens the shared connection, executes, and closes the connection in a finally
 * block. Table and column names spliced into SQL text go through QuoteName first, and key values
 * in the instance methods travel as typed parameters.
 */
using System.Data;
using System.Data.SqlClient;


namespace DataAccess
{
	/// <summary>
	/// Summary description for DeleteData.
	/// </summary>
	public class DeleteData
	{
		/// <summary>
		/// One connection per instance, built from ApplicationConfiguration.Dsn and used by every
		/// instance method. Each call opens it and closes it again, so two calls overlapping on the
		/// same instance would make the second Open throw.
		/// </summary>
		System.Data.SqlClient.SqlConnection con=null;
		public DeleteData()
		{ con =new SqlConnection(SystemFramework.ApplicationConfiguration.Dsn);
		
		}

		#region 此处为操作sql语句，用于删除数据
		/// <summary>
		/// Static, so it uses Database.ConnectionString rather than the instance connection. It
		/// deletes only when exactly one row matches and returns true only if Update reports
		/// affected rows. For i_pkid 5, TableName "dbo.News" and PrimaryKey "PkId", the select is:
		/// select * from [dbo].[News] where [PkId]=5.
		/// </summary>
		public static bool delRow(int i_pkid,string TableName,string PrimaryKey)
		{
			SqlDataAdapter adp = new SqlDataAdapter("select * from "+QuoteName(TableName)+" where "+QuoteName(PrimaryKey)+"="+i_pkid+"",Database.ConnectionString);
			// The builder derives the DELETE statement from the select's result schema. It can
			// only generate it when that schema carries a key or unique column.
			SqlCommandBuilder cb =new SqlCommandBuilder(adp);
			// OverwriteChanges puts only the key columns in the DELETE's WHERE clause. A row
			// edited by someone else between Fill and Update is therefore still deleted, instead
			// of failing the concurrency check.
			cb.ConflictOption =ConflictOption.OverwriteChanges;
			int rows = 0;
			DataTable dt = new DataTable();
			adp.Fill(dt);
				
			// Zero matches or several matches fall through with rows left at 0, so nothing is
			// deleted and the method returns false.
			if(dt.Rows.Count==1)
			{
					// Delete only marks the row as Deleted in the table. Update then sends the
					// generated DELETE and returns how many rows it affected.
					dt.Rows[0].Delete();
					rows	= adp.Update(dt);
			}

		return rows>0;

			
		}

		/// <summary>
		/// Quotes a possibly schema-qualified name one dot-separated part at a time. Each trimmed
		/// part is unquoted and then re-quoted, so "dbo . [News]" becomes "[dbo].[News]" and
		/// existing brackets are not doubled. A null name throws at Split.
		/// </summary>
		private static string QuoteName(string name)
		{
			// This builder is used only for its quoting helpers, whose default prefix and suffix
			// are "[" and "]".
			SqlCommandBuilder qb = new SqlCommandBuilder();
			string[] parts = name.Split('.');
			for(int i=0;i<parts.Length;i++)
			{
				parts[i] = qb.QuoteIdentifier(qb.UnquoteIdentifier(parts[i].Trim()));
			}
			return string.Join(".",parts);
		}
		#endregion

		#region 此处为操作存储过程，用于删除数据

		#region 存储过程，删除数据
		private void DeleteRow(string commandText,int pkId,ref string msg) 
		{
			SqlCommand cmd = new SqlCommand(commandText,con);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter pkIdParam  = cmd. Parameters.Add("@pkId",SqlDbType.Int);
			SqlParameter rtnParam  = cmd. Parameters.Add("@rtn",SqlDbType.VarChar,100);
			rtnParam.Direction = ParameterDirection.Output;
			
			pkIdParam.Value = pkId;
			
			// Open is called before the try block, so a failed Open leaves nothing to close.
			con.Open();
			try
			{
				cmd.ExecuteNonQuery();
				msg = rtnParam.Value.ToString();
			}
			finally
			{
				con.Close();
			}
		}
		#endregion

		#region sql语句，删除数据
		public void DeleteRowForText(string commandText,int pkId) 
		{
			SqlCommand cmd = new SqlCommand(commandText,con);
			cmd.CommandType = CommandType.Text;
			SqlParameter param  = cmd.Parameters.Add("@PkId",SqlDbType.Int);
			param.Value = pkId;
			con.Open();
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}
		#endregion

		#region 存储过程，删除数据
		private void DeleteRow(string commandText,string str) 
		{
			SqlCommand cmd = new SqlCommand(commandText,con);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter param  = cmd.Parameters.Add("@str",SqlDbType.VarChar,100);
			param.Value = str;
			con.Open();
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}
		#endregion

		#region 存储过程，删除数据
		private void DeleteRow(string commandText,int pkId,int bigClassId) 
		{
			SqlCommand cmd = new SqlCommand(commandText,con);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter pkIdParam  = cmd.Parameters.Add("@pkId",SqlDbType.Int,4);
			SqlParameter bigClassIdParam  = cmd.Parameters.Add("@bigClassId",SqlDbType.Int,4);
		
			pkIdParam.Value = pkId;
			bigClassIdParam.Value = bigClassId;
			con.Open();
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}
		#endregion

		#region 存储过程，删除数据
		private void DeleteRow(string commandText,string paramName,int paramValue) 
		{
			SqlCommand cmd = new SqlCommand(commandText,con);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter param  = cmd.Parameters.Add(paramName,SqlDbType.Int,4);
			param.Value = paramValue;
			con.Open();
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}
		#endregion

		#region 存储过程，删除数据
		private void DeleteRow(string commandText,int pkId) 
		{
			SqlCommand cmd = new SqlCommand(commandText,con);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter param  = cmd.Parameters.Add("@pkId",SqlDbType.Int);
			param.Value = pkId;
			con.Open();
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}
		#endregion

		#region 删除重复的信息（新闻或公告）
		/// <summary>
		/// 删除重复的信息（新闻或公告）
		/// </summary>
		public void DeleteDuplicatedNewsOrBoardByNewsPkIdAndBigClassId(int pkId,int bigClassId)
		{
			// Both ids are forwarded, in this order, to the two-int DeleteRow overload.
			DeleteRow("DeleteDuplicatedInfoByNewsIdAndBigClassId",pkId,bigClassId);
		}
		#endregion

		#region 删除重复的信息（公告）
		/// <summary>
		/// 删除重复的信息（公告）
		/// </summary>
		public void DeleteDuplicatedBoardByBoardPkIdAndBigClassId(int pkId,int bigClassId)
		{
			// Same as the news variant, but runs the board procedure.
			DeleteRow("DeleteDuplicatedInfoByBoardIdAndBigClassId",pkId,bigClassId);
		}
		#endregion

		#region 删除报名列字段
		/// <summary>
		/// 删除报名列字段
		/// </summary>
		public void SignUpField(int pkId)
		{
			DeleteRow("DeleteSignUpField",pkId);
		}
		#endregion

		#region 删除建立字段
		/// <summary>
		/// 删除建立字段
		/// </summary>
		public void SignUpBuildFieldByPkId(int pkId)
		{
			DeleteRow("DeleteSignUpBuildFieldByPkId",pkId);
		}
		#endregion

		#region 删除表的字段
		/// <summary>
		/// 删除表的字段
		/// </summary>
		public void SignUpTableFieldByPkId(int pkId,string tableName)
		{
			// Only the table name is spliced in, after quoting; the key column is always PkId. For
			// tableName "T" the text becomes: delete from [T] where PkId=@PkId.
			string strText = "delete from "+QuoteName(tableName)+" where PkId=@PkId";
			DeleteRowForText(strText,pkId);
		}
		#endregion

		#region 删除建立字段
		/// <summary>
		/// 删除建立字段
		/// </summary>
		public void SignUpBuildField(string tableName,string name)
		{
			// Deletes by table name and field name rather than by key. @name is sized at 50
			// characters, half the size of @tableName.
			SqlCommand cmd = new SqlCommand("DeleteSignUpBuildFieldByName",con);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter param  = cmd.Parameters.Add("@tableName",SqlDbType.VarChar,100);
			param.Value = tableName;
			param  = cmd.Parameters.Add("@name",SqlDbType.VarChar,50);
			param.Value = name;
			con.Open();
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}
		#endregion

		#region 删除用户组信息
		/// <summary>
		///  用户组
		/// </summary>
		public void usersGroup(int pkId)
		{
			DeleteRow("DeleteUsersGroup",pkId);
		}
		#endregion

		#region 删除等级信息
		/// <summary>
		///  等级
		/// </summary>
		public void grade(int pkId,ref string msg)
		{
			// msg is overwritten with the procedure's @rtn output, so callers read the result
			// after this returns.
			DeleteRow("DeleteGrade",pkId,ref msg);
		}
		#endregion

		#region 删除IP限制访问信息
		/// <summary>
		///  IP限制访问
		/// </summary>
		public void LockIP(int pkId)
		{
			DeleteRow("DeleteLockIP",pkId);
		}
		#endregion

		#region 删除特殊群体信息
		/// <summary>
		///  特殊群体
		/// </summary>
		public void Special(int pkId)
		{
			DeleteRow("DeleteSpecial",pkId);
		}
		#endregion

		#region 删除部门
		/// <summary>
		/// 部门
		/// </summary>
		public void Department(int pkId,ref string msg)
		{
			// Same output-message pattern as grade, which lets the procedure report back through
			// msg.
			DeleteRow("DeleteDepartment",pkId,ref msg);
		}
		#endregion

		#region 删除用户表
		/// <summary>
		/// 用户表
		/// </summary>
		public void users(int pkId,ref string msg)
		{
			// Same output-message pattern, returning @rtn to the caller through msg.
			DeleteRow("DeleteUsers",pkId,ref msg);
		}
		#endregion

		#region 删除大类表
		/// <summary>
		/// 大类表
		/// </summary>
		public void BigClass(int pkId)
		{
			DeleteRow("DeleteBigClass",pkId);
		}
		#endregion

		#region 删除 布局模板表
		/// <summary>
		/// 布局模板表
		/// </summary>
		public void LayoutTemplate(int pkId)
		{
			DeleteRow("DeleteLayoutTemplate",pkId);
		}
		#endregion

		#region 删除菜单表
		/// <summary>
		/// 菜单表
		/// </summary>
		public void Menu(int pkId)
		{
			DeleteRow("DeleteMenu",pkId);
		}
		#endregion

		#region 删除菜单信息
		/// <summary>
		/// This overload deletes by parent and big class instead of by row key, binding both ids as
		/// ints.
		/// </summary>
		public void Menu(int parentId,int bigClassId)
		{
			SqlCommand cmd = new SqlCommand("DeleteMenuByParentIdAndBigClassId",con);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter param  = cmd.Parameters.Add("@parentId",SqlDbType.Int);
			param.Value = parentId;
			param  = cmd.Parameters.Add("@bigClassId",SqlDbType.Int);
			param.Value = bigClassId;
			con.Open();
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}
		#endregion

		#region 删除新闻信息表
		public void News(int pkId)
		{
			DeleteRow("DeleteNews",pkId);
		}
		#endregion

		#region 删除留言板
		public void MessageBoard(int pkId)
		{
			DeleteRow("DeleteMessageBoard",pkId);
		}
		#endregion

		#region 删除 模板信息表（即模板制作）
		public void artDesignTemplate(int pkId)
		{
			DeleteRow("DeleteArtDesignTemplate",pkId);
		}
		#endregion

		#region 删除浮动广告信息表
		public void PopWindow(int pkId)
		{
			DeleteRow("DeletePopWindow",pkId);
		}
		#endregion

		#region 删除横幅广告
		public void Banner(int pkId)
		{
			DeleteRow("DeleteBanner",pkId);
		}
		#endregion

		#region 删除系统日志
		public void OperationLog(int type)
		{
			DeleteRow("DeleteOperationLogByType",type);
		}
		#endregion

		#region 删除 模板库
		public void LibrariesTemplate(int pkId)
		{
			DeleteRow("DeleteLibrariesTemplate",pkId);
		}
		#endregion

		#region 删除模块赋权表
		/// <summary>
		/// 普通用户删除权限
		/// </summary>
		public void ModuleAssign(int usersId,int ModuleId)
		{
			// Removes one user-to-module assignment, identified by both ids.
			SqlCommand cmd = new SqlCommand("DeleteModuleAssign",con);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter param  = cmd.Parameters.Add("@usersId",SqlDbType.Int);
			param.Value = usersId;
			param  = cmd.Parameters.Add("@ModuleId",SqlDbType.Int);
			param.Value = ModuleId;
			con.Open();
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}
		#endregion

		#region 删除组模块赋权表
		/// <summary>
		/// 组赋权
		/// </summary>
		public void GroupAssign(int groupId,int ModuleId)
		{
			// The group counterpart of ModuleAssign: @groupId paired with @ModuleId.
			SqlCommand cmd = new SqlCommand("DeleteGroupAssign",con);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter param  = cmd.Parameters.Add("@groupId",SqlDbType.Int);
			param.Value = groupId;
			param  = cmd.Parameters.Add("@ModuleId",SqlDbType.Int);
			param.Value = ModuleId;
			con.Open();
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}
		#endregion

		#region 管理员管理的栏目
		public void adminAssign(int adminId)
		{
			DeleteRow("DeleteAdminAssignByAdminId",adminId);
		}

		/// <summary>
		/// The two-argument form targets one admin and menu pair through a different procedure.
		/// </summary>
		public void adminAssign(int adminId,int menuId)
		{
			SqlCommand cmd = new SqlCommand("DeleteAdminIdAssign",con);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter param  = cmd.Parameters.Add("@adminId",SqlDbType.Int);
			param.Value = adminId;
			param  = cmd.Parameters.Add("@menuId",SqlDbType.Int);
			param.Value = menuId;
			con.Open();
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}
		#endregion

		#region 删除菜单设置表
		public void MenuSet(int pkId)
		{
			DeleteRow("DeleteMenuSet",pkId);
		}

		#endregion

		#region 删除 人员表
		public void People(int pkId)
		{
			DeleteRow("DeletePeople",pkId);
		}
		#endregion

		#region 删除 公告信息模块
		public void Board(int pkId)
		{
			DeleteRow("DeleteBoard",pkId);
		}
		#endregion

		#region 删除 评论信息模块
		public void Review(int pkId)
		{
			DeleteRow("DeleteReview",pkId);
		}
		#endregion

		#region 删除 问卷调查信息模块
		public void Resear(int pkId)
		{
			DeleteRow("DeleteResear",pkId);
		}
		#endregion

		#region 删除 数据库备份信息模块
		public void BackupInfo(int pkId)
		{
			DeleteRow("DeleteBackupInfo",pkId);
		}
		#endregion

		#region 删除 内容管理中删除时 导航栏的 相对应 --页 --的栏目
		public void Nav(int parentId)
		{
			// parentId is sent under the parameter name @pkId.
			DeleteRow("DeleteNav",parentId);
		}
		#endregion

		#region 删除文稿签发批注
		public void ContributePostil(int pkId)
		{
			DeleteRow("DeleteContributePostil",pkId);
		}
		#endregion

		#region 投稿点击大类
		public void ContributeClass(int contributeClassId,int bigClassId)
		{			SqlCommand cmd = new SqlCommand("DeleteContributeClassByContributeClassIdAndBigClassId",con);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter param  = cmd.Parameters.Add("@contributeClassId",SqlDbType.Int);
			param.Value = contributeClassId;
			param  = cmd.Parameters.Add("@bigClassId",SqlDbType.Int);
			param.Value = bigClassId;
			con.Open();
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}
		#endregion

		#region 栏目关联
		public void BigClassAssociation(int menuId,int bigClassId)
		{
			// Removes the association between a menu and a big class, keyed by both ids.
			SqlCommand cmd = new SqlCommand("DeleteBigClassAssociateByMenuIdAndBigClassId",con);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter param  = cmd.Parameters.Add("@menuId",SqlDbType.Int);
			param.Value = menuId;
			param  = cmd.Parameters.Add("@bigClassId",SqlDbType.Int);
			param.Value = bigClassId;
			con.Open();
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}
		#endregion

		#region 删除房产网服务
		public void SiteContributeClass(int bigClassId)
		{
            // Deletes by big class only, with a single @bigClassId parameter.
            SqlCommand cmd = new SqlCommand("DeleteSiteContributeClass", con);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter param  = cmd.Parameters.Add("@bigClassId",SqlDbType.Int);
			param.Value = bigClassId;
			con.Open();
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}
		#endregion
		
		#region 删除单条已备份的信息
		public void DeleteInfoSearch(int bci)
		{
			// The procedure expects @BigClassID, so the named-parameter overload is used here.
			DeleteRow("DeleteInfoSearch","@BigClassID",bci);
		}
		#endregion

		#region 根据新闻ID删除单条已备份的信息
		public void DeleteInfoSearchByNewsId(int bci)
		{
			// Same overload, with the id bound as @NewsID.
			DeleteRow("DeleteInfoSearchByNewsId","@NewsID",bci);
		}
		#endregion

		#region 删除poi信息
		public void RegServiceList(int pkId)
		{
			DeleteRow("DeleteRegServiceList",pkId);
		}
		#endregion

		#region 删除poi信息与大类的关联
		public void ServiceClass(int regServiceId,int bigClassId)
		{
			// Removes the link between a service entry and a big class.
			SqlCommand cmd = new SqlCommand("DeleteServiceClassByRegServiceIdAndBigClassId",con);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter param  = cmd.Parameters.Add("@regServiceId",SqlDbType.Int);
			param.Value = regServiceId;
			param  = cmd.Parameters.Add("@bigClassId",SqlDbType.Int);
			param.Value = bigClassId;
			con.Open();
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}
		#endregion

		#region 几十万咨询属性
		public void discussProperty(int discussId)
		{
            // Keyed by @discussId and built inline, with no DeleteRow overload involved.
            SqlCommand cmd = new SqlCommand("DeletediscussProperty", con);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter param  = cmd.Parameters.Add("@discussId",SqlDbType.Int);
			param.Value = discussId;
			con.Open();
			try
			{
				cmd.ExecuteNonQuery();
			}
			finally
			{
				con.Close();
			}
		}
		#endregion
		
		#region 删除网上调查
		public void WebResear(int pkId)
		{
			DeleteRow("DeleteWebResear",pkId);
		}
		#endregion

		#region 删除问卷调查的题目
		public void WebResearOptions(int pkId)
		{
			DeleteRow("DeleteWebResearOptions",pkId);
		}
		#endregion

		#region 删除问卷调查
		public void WebResearAnswerBypkId(int pkId)
		{
			DeleteRow("DeleteWebResearAnswerBypkId",pkId);
		}
		#endregion

		#region 删除网上调查--得到具体值的行
		public void WebResearList(int pkId)
		{
			DeleteRow("DeleteWebResearList",pkId);
		}
		#endregion

		#region 删除 下载类文件
		public void DownloadFileBypkId(int pkId)
		{
			DeleteRow("DeleteDownloadFileBypkId",pkId);
		}
		#endregion

		#region 删除推送新闻
		public void pushNews(int pkid)
		{
			// Uses the named-parameter overload with the lowercase name @pkid.
			DeleteRow("DeletePushNews","@pkid",pkid);
		}
		#endregion

		#region 删除新闻组信息
		public void DeleteLinkGang(int pkId)
		{
			// Deletes every linkGang row in the group. The fixed placeholder @PkId carries the
			// group id.
			string strText ="delete from linkGang where groupId=@PkId";
			DeleteRowForText(strText,pkId);
		}
		#endregion

		#region 删除专辑
		public void DeleteAlbum(int pkId)
		{
			// Removes all news rows whose albumid matches; the album row itself is not touched
			// here.
			string strText ="delete from news where albumid=@PkId";
			DeleteRowForText(strText,pkId);
		}
		#endregion

		#region 根据大类删除专辑
		public void DeleteAlbumByBigclassId(int BigclassId)
		{
			// Deletes all album rows belonging to the big class, reusing @PkId for the big class
			// id.
			string strText ="delete from album where bigclassid=@PkId";
			DeleteRowForText(strText,BigclassId);
		}
		#endregion

		#endregion
		
	}
}
