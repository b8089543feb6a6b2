/*
 * Saves site content and settings to SQL Server. Each method packs its arguments into a
 * SqlParameter array built by a new ModifyDataBase, usually from the cells of a DataRow read by
 * position. It then hands the array, with a procedure name or SQL text, to RunProc, RunProce,
 * RunProcForText or RunProcASPAPP. Most row-based methods treat a key of 0 in column 0 as a new
 * record and call an Insert procedure, otherwise an Update one; a few pass back the key the Insert
 * procedure writes to an output @pkId. The class has no fields, so calls share no state and may
 * come in any order. The signup-table methods, updateRow, updateDtb, CreateIndex and SetArtState
 * build SQL text themselves.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using DataAccess.Model;
namespace DataAccess{
	/// <summary>
	/// 通用归档函数
	/// </summary>
	public class ModifyData{

        #region 信息，图片，下载统计条数
        /// <summary>
        /// 信息，图片，下载统计条数
        /// </summary>
        /// <param name="bigClassId"></param>
        /// <param name="gradeId"></param>
        /// <param name="gateId"></param>
        /// <param name="table"></param>
        /// <param name="isForeGround"></param>
        public static int newsBigClassIdCount(int bigClassId, int gradeId, int gateId, string table, int isForeGround)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            // Seven parameters: the three filters, the table name as VarChar(100), an output
            // @count for the procedure to fill, the foreground flag and an empty @searchStr. This
            // five-argument form counts with no text filter, while the six-argument overload below
            // sends the caller's search text.
            SqlParameter[] parms = new SqlParameter[7]{
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,bigClassId),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,gradeId),
							mdb.MakeInParam("@gateId",SqlDbType.Int,4,gateId),
                            mdb.MakeInParam("@table",SqlDbType.VarChar,100,table),
                            mdb.MakeOutParam("@count",SqlDbType.Int,4),
                            mdb.MakeInParam("@isForeGround",SqlDbType.Int,4,isForeGround),
                            mdb.MakeInParam("@searchStr",SqlDbType.VarChar,100,"")
			};
            // The count comes back as RunProce's return value, not through a ref or out argument,
            // so callers read it straight from the call.
            return mdb.RunProce("GetNewsByBigClassIdCount", parms);
        }

        /// <summary>
        /// 信息，图片，下载统计条数
        /// </summary>
        /// <param name="bigClassId"></param>
        /// <param name="gradeId"></param>
        /// <param name="gateId"></param>
        /// <param name="table"></param>
        /// <param name="isForeGround"></param>
        public static int newsBigClassIdCount(int bigClassId, int gradeId, int gateId, string table, int isForeGround,string searchStr)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            // Same seven parameters, in the same order, as the overload above; only @searchStr
            // differs, carrying the caller's text as VarChar(100).
            SqlParameter[] parms = new SqlParameter[7]{
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,bigClassId),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,gradeId),
							mdb.MakeInParam("@gateId",SqlDbType.Int,4,gateId),
                            mdb.MakeInParam("@table",SqlDbType.VarChar,100,table),
                            mdb.MakeOutParam("@count",SqlDbType.Int,4),
                            mdb.MakeInParam("@isForeGround",SqlDbType.Int,4,isForeGround),
                            mdb.MakeInParam("@searchStr",SqlDbType.VarChar,100,searchStr)
			};
            // Uses the same procedure name as the five-argument form, so both overloads share one
            // count query and differ only in the search text.
            return mdb.RunProce("GetNewsByBigClassIdCount", parms);
        }
        #endregion
		#region 投稿管理文章条数
		/// <summary>
		/// 投稿管理
		/// </summary>
		/// <param name="bigClassId"></param>
		/// <param name="gradeId"></param>
		/// <param name="gateId"></param>
		/// <param name="usersId"></param>
		/// <param name="table"></param>
		public static int newsBigClassIdAndUsersIdCount(int bigClassId,int gradeId,int gateId,int usersId,string table)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Adds @usersId to the filters so the count is also limited to one user. Here @count
			// is listed last, not fifth as in newsBigClassIdCount, and @searchStr is sent empty,
			// so there is no text filter in this form.
			SqlParameter[] parms=new SqlParameter[7]{
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,bigClassId),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,gradeId),
							mdb.MakeInParam("@gateId",SqlDbType.Int,4,gateId),
							mdb.MakeInParam("@usersId",SqlDbType.Int,4,usersId),
                            mdb.MakeInParam("@table", SqlDbType.VarChar, 100, table),
                            mdb.MakeInParam("@searchStr", SqlDbType.VarChar, 100, ""),
                            mdb.MakeOutParam("@count",SqlDbType.Int,4)
			};
            // The result is RunProce's return value for GetNewsByBigClassIdAndUsersIdCount.
            return mdb.RunProce("GetNewsByBigClassIdAndUsersIdCount", parms);
		}

        /// <summary>
        /// 投稿管理
        /// </summary>
        /// <param name="bigClassId"></param>
        /// <param name="gradeId"></param>
        /// <param name="gateId"></param>
        /// <param name="usersId"></param>
        /// <param name="table"></param>
        /// <param name="searchStr"></param>
        public static int newsBigClassIdAndUsersIdCount(int bigClassId, int gradeId, int gateId, int usersId, string table,string searchStr)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            // Same seven parameters as the overload above; the caller's searchStr replaces the
            // empty search text.
            SqlParameter[] parms = new SqlParameter[7]{
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,bigClassId),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,gradeId),
							mdb.MakeInParam("@gateId",SqlDbType.Int,4,gateId),
							mdb.MakeInParam("@usersId",SqlDbType.Int,4,usersId),
                            mdb.MakeInParam("@table", SqlDbType.VarChar, 100, table),
                            mdb.MakeInParam("@searchStr", SqlDbType.VarChar, 100, searchStr),
                            mdb.MakeOutParam("@count",SqlDbType.Int,4)
			};
            return mdb.RunProce("GetNewsByBigClassIdAndUsersIdCount", parms);
        }

		#endregion

		#region 历史上的今天
		/// <summary>
		/// happenDate arrives as a string and goes out as VarChar(100), not DateTime, so the caller
		/// decides its text form. The six parameters carry no search text, unlike the news counts.
		/// </summary>
		public static int todayInHistoryBigClassIdCount(int bigClassId,int gradeId,int gateId,string happenDate,int isForeGround)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			SqlParameter[] parms=new SqlParameter[6]{
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,bigClassId),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,gradeId),
							mdb.MakeInParam("@gateId",SqlDbType.Int,4,gateId),
							mdb.MakeInParam("@happenDate",SqlDbType.VarChar,100,happenDate),
                            mdb.MakeOutParam("@count",SqlDbType.Int,4),
                            mdb.MakeInParam("@isForeGround",SqlDbType.Int,4,isForeGround)
			};
			return mdb.RunProce("GetTodayInHistoryByBigClassIdCount",parms);
		}
		#endregion
		#region 版式模版没有使用的条数
		/// <summary>
		/// 版式模版没有使用的条数
		/// </summary>
		/// <param name="LayoutTemplateId"></param>
		/// <returns></returns>
		public static int QueryLayoutTemplateUsedCount(int LayoutTemplateId)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Only the template key and an output @count are sent; the int returned is RunProce's
			// result for QueryLayoutTemplateUsedCount.
			SqlParameter[] parms=new SqlParameter[2]{
							mdb.MakeInParam("@LayoutTemplateId",SqlDbType.Int,4,LayoutTemplateId),
							mdb.MakeOutParam("@count",SqlDbType.Int,4)
			};
			return mdb.RunProce("QueryLayoutTemplateUsedCount",parms);
		}
		#endregion

		#region 留言转发到登陆用户条数
		/// <summary>
		/// 留言转发到登陆用户条数
		/// </summary>
		/// <returns></returns>
        public static int MessageForwardUserCount(int bigClassId, int gradeId, int gateId, string table, int isForeGround, string userName)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// @userName is VarChar(250), wider than the other text filters in this file, and
			// @searchStr is sent empty, so this count has no text filter.
			SqlParameter[] parms=new SqlParameter[7]{
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,bigClassId),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,gradeId),
							mdb.MakeInParam("@gateId",SqlDbType.Int,4,gateId),
                            mdb.MakeOutParam("@count",SqlDbType.Int,4),
                            mdb.MakeInParam("@isForeGround",SqlDbType.Int,4,isForeGround),
                            mdb.MakeInParam("@searchStr",SqlDbType.VarChar,100,""),
                            mdb.MakeInParam("@userName",SqlDbType.VarChar,250, userName)
			            };
            return mdb.RunProce("GetMessageForwardUserCount", parms);
		}
		#endregion
		#region 站点属性表
		/// <summary>
		///  站点属性表
		/// </summary>
		/// <param name="row"></param>
		public void AspProperty(DataRow row)
		{
			// Columns of row are taken by position: 0 the key, 1 the url, 2 the space as int, 3 to
			// 5 the used-space figures as Float, and 6 buildByAsp.
			ModifyDataBase mdb=new ModifyDataBase();
			SqlParameter[] parms=new SqlParameter[7]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@url",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@space",SqlDbType.Int,4,row[2]),
							mdb.MakeInParam("@usedImagesSpace",SqlDbType.Float,10,row[3]),
							mdb.MakeInParam("@usedBackupSpace",SqlDbType.Float,10,row[4]),
							mdb.MakeInParam("@usedSpace",SqlDbType.Float,10,row[5]),
							mdb.MakeInParam("@buildByAsp",SqlDbType.VarChar,200,row[6])
			};
			// (int)row[0] unboxes the cell, so column 0 must hold a boxed Int32; a DBNull or a
			// long there throws InvalidCastException before either procedure is called. A key of 0
			// runs InsertAspProperty and any other key runs UpdateAspProperty, with the same seven
			// parameters in both cases.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertAspProperty",parms);
			}
			else
			{
				mdb.RunProc("UpdateAspProperty",parms);
			}
		}
		#endregion
		#region 管理员表
		/// <summary>
		///  管理员表
		/// </summary>
		/// <param name="row"></param>
		public void admin(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Columns 0 to 8 map in order to the key, the two names, the password and five int
			// flags. The same array serves both procedures, so InsertAdmin also receives @pkId
			// with the value 0.
			SqlParameter[] parms=new SqlParameter[9]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@adminName",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@fullName",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@password",SqlDbType.VarChar,100,row[3]),
							mdb.MakeInParam("@allowAllAssign",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@allowEditOthersAdmin",SqlDbType.Int,4,row[5]),
							mdb.MakeInParam("@isEqualAdmin",SqlDbType.Int,4,row[6]),
							mdb.MakeInParam("@allowLogin",SqlDbType.Int,4,row[7]),
                            mdb.MakeInParam("@isCalderoAdmin",SqlDbType.Int,4,row[8])
			};
			// A zero key inserts a new admin; any other key updates the admin with that key
			// through UpDateAdmin.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertAdmin",parms);
			}
			else
			{
				mdb.RunProc("UpDateAdmin",parms);
			}
		}
		#endregion
		#region 用户组
		/// <summary>
		///  用户组
		/// </summary>
		/// <param name="row"></param>
		public void UsersGroup(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Columns 0 to 7: the key, five int permission flags, then explain and groupName as
			// VarChar(100).
			SqlParameter[] parms=new SqlParameter[8]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@readInfoType",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@Auditing",SqlDbType.Int,4,row[2]),
							mdb.MakeInParam("@topRight",SqlDbType.Int,4,row[3]),
							mdb.MakeInParam("@recommandRight",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@allowLogin",SqlDbType.Int,4,row[5]),
							mdb.MakeInParam("@explain",SqlDbType.VarChar,100,row[6]),
							mdb.MakeInParam("@groupName",SqlDbType.VarChar,100,row[7])
			};
			// The zero-key test picks InsertUsersGroup or UpDateUsersGroup; both get all eight
			// parameters.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertUsersGroup",parms);
			}
			else
			{
				mdb.RunProc("UpDateUsersGroup",parms);
			}
		}
		#endregion
		#region IP地址库管理
		/// <summary>
		///  IP地址库管理
		/// </summary>
		/// <param name="row"></param>
		public void LockIp(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// The numeric range comes from columns 1 and 2 as Float and the string forms from
			// columns 3, 4, 6 and 7; column 5 is not sent.
			SqlParameter[] parms=new SqlParameter[7]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@ip1",SqlDbType.Float,10,row[1]),
							mdb.MakeInParam("@ip2",SqlDbType.Float,10,row[2]),
							mdb.MakeInParam("@sip1",SqlDbType.VarChar,50,row[3]),
							mdb.MakeInParam("@sip2",SqlDbType.VarChar,50,row[4]),
							mdb.MakeInParam("@ipString1",SqlDbType.VarChar,100,row[6]),
							mdb.MakeInParam("@ipString2",SqlDbType.VarChar,100,row[7])
			};
			// A key of 0 adds a new range through InsertLockIp; any other key updates it through
			// UpDateLockIp.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertLockIp",parms);
			}
			else
			{
				mdb.RunProc("UpDateLockIp",parms);
			}
		}
		#endregion
		#region 用户表
		/// <summary>
		///  用户表
		/// </summary>
		/// <param name="row"></param>
		public int users(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// pkId starts at 0, and each branch below sets it before it is returned.
			int pkId=0;
			// The branch decides how @pkId is used: for a new user it is an output the procedure
			// fills, and for an existing one it is an input carrying row[0].
			if((int)row[0]==0)
			{
				// Columns 1 to 31 go out in order and column 35 feeds @pwdlevel; columns 32 to 34
				// are not sent. Login and log times are DateTime, and the flags from column 18 on
				// are int.
				SqlParameter[] parms=new SqlParameter[33]{
															 mdb.MakeOutParam("@pkId",SqlDbType.Int,4),
							mdb.MakeInParam("@userName",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@fullName",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@password",SqlDbType.VarChar,100,row[3]),
							mdb.MakeInParam("@question",SqlDbType.VarChar,100,row[4]),
							mdb.MakeInParam("@answer",SqlDbType.VarChar,100,row[5]),
							mdb.MakeInParam("@sex",SqlDbType.VarChar,10,row[6]),
							mdb.MakeInParam("@born",SqlDbType.VarChar,100,row[7]),
							mdb.MakeInParam("@QQ",SqlDbType.VarChar,100,row[8]),
							mdb.MakeInParam("@email",SqlDbType.VarChar,100,row[9]),
							mdb.MakeInParam("@intro",SqlDbType.VarChar,100,row[10]),
							mdb.MakeInParam("@loginIp",SqlDbType.VarChar,100,row[11]),
							mdb.MakeInParam("@loginNum",SqlDbType.Int,4,row[12]),
							mdb.MakeInParam("@loginTime",SqlDbType.DateTime,8,row[13]),
							mdb.MakeInParam("@logIp",SqlDbType.VarChar,100,row[14]),
							mdb.MakeInParam("@logTime",SqlDbType.DateTime,8,row[15]),
							mdb.MakeInParam("@tel",SqlDbType.VarChar,100,row[16]),
							mdb.MakeInParam("@photo",SqlDbType.VarChar,100,row[17]),
							mdb.MakeInParam("@examine",SqlDbType.Int,4,row[18]),
							mdb.MakeInParam("@gradeId ",SqlDbType.Int,4,row[19]),
							mdb.MakeInParam("@departmentId",SqlDbType.Int,4,row[20]),
							mdb.MakeInParam("@company",SqlDbType.VarChar,100,row[21]),
							mdb.MakeInParam("@appear",SqlDbType.Int,4,row[22]),
							mdb.MakeInParam("@networkTest",SqlDbType.Int,4,row[23]),
							mdb.MakeInParam("@Auditing",SqlDbType.Int,4,row[24]),
							mdb.MakeInParam("@manageAll",SqlDbType.Int,4,row[25]),
							mdb.MakeInParam("@usersGroupId",SqlDbType.Int,4,row[26]),
							mdb.MakeInParam("@readInfoType",SqlDbType.Int,4,row[27]),
							mdb.MakeInParam("@topRight",SqlDbType.Int,4,row[28]),
							mdb.MakeInParam("@recommandRight",SqlDbType.Int,4,row[29]),
							mdb.MakeInParam("@isCalderoUser",SqlDbType.Int,4,row[30]),
                            mdb.MakeInParam("@isDel", SqlDbType.Int, 4, row[31]),
                            mdb.MakeInParam("@pwdlevel", SqlDbType.Int, 4, row[35])
			     };
				mdb.RunProc("InsertUsers",parms);
				// The new key is read from the output parameter after InsertUsers. TryParse means
				// a value whose text isn't an integer leaves pkId at 0 instead of throwing.
				int.TryParse(parms[0].Value.ToString(),out pkId);
			}
			else
			{
                // The same 33 columns as the insert branch; only @pkId changes, now an input
                // holding the existing key.
                SqlParameter[] parms = new SqlParameter[33]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@userName",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@fullName",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@password",SqlDbType.VarChar,100,row[3]),
							mdb.MakeInParam("@question",SqlDbType.VarChar,100,row[4]),
							mdb.MakeInParam("@answer",SqlDbType.VarChar,100,row[5]),
							mdb.MakeInParam("@sex",SqlDbType.VarChar,10,row[6]),
							mdb.MakeInParam("@born",SqlDbType.VarChar,100,row[7]),
							mdb.MakeInParam("@QQ",SqlDbType.VarChar,100,row[8]),
							mdb.MakeInParam("@email",SqlDbType.VarChar,100,row[9]),
							mdb.MakeInParam("@intro",SqlDbType.VarChar,100,row[10]),
							mdb.MakeInParam("@loginIp",SqlDbType.VarChar,100,row[11]),
							mdb.MakeInParam("@loginNum",SqlDbType.Int,4,row[12]),
							mdb.MakeInParam("@loginTime",SqlDbType.DateTime,8,row[13]),
							mdb.MakeInParam("@logIp",SqlDbType.VarChar,100,row[14]),
							mdb.MakeInParam("@logTime",SqlDbType.DateTime,8,row[15]),
							mdb.MakeInParam("@tel",SqlDbType.VarChar,100,row[16]),
							mdb.MakeInParam("@photo",SqlDbType.VarChar,100,row[17]),
							mdb.MakeInParam("@examine",SqlDbType.Int,4,row[18]),
							mdb.MakeInParam("@gradeId ",SqlDbType.Int,4,row[19]),
							mdb.MakeInParam("@departmentId",SqlDbType.Int,4,row[20]),
							mdb.MakeInParam("@company",SqlDbType.VarChar,100,row[21]),
							mdb.MakeInParam("@appear",SqlDbType.Int,4,row[22]),
							mdb.MakeInParam("@networkTest",SqlDbType.Int,4,row[23]),
							mdb.MakeInParam("@Auditing",SqlDbType.Int,4,row[24]),
							mdb.MakeInParam("@manageAll",SqlDbType.Int,4,row[25]),
							mdb.MakeInParam("@usersGroupId",SqlDbType.Int,4,row[26]),
							mdb.MakeInParam("@readInfoType",SqlDbType.Int,4,row[27]),
							mdb.MakeInParam("@topRight",SqlDbType.Int,4,row[28]),
							mdb.MakeInParam("@recommandRight",SqlDbType.Int,4,row[29]),
							mdb.MakeInParam("@isCalderoUser",SqlDbType.Int,4,row[30]),
                            mdb.MakeInParam("@isDel", SqlDbType.Int, 4, row[31]),
                            mdb.MakeInParam("@pwdlevel", SqlDbType.Int, 4, row[35])
			     };
				mdb.RunProc("UpDateUsers",parms);
				// On update the returned key is the row's own key, so row[0] = 42 returns 42, and
				// callers get the record's key from either branch.
				int.TryParse(row[0].ToString(),out pkId);
			}
			return pkId;
		}
		#endregion
		#region 大类表
		/// <summary>
		///  大类表
		/// </summary>
		/// <param name="row"></param>
		public int bigClass(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Unlike users, this method returns the new key after an insert but 0 after an update;
			// a caller updating an existing class already holds its key in row[0].
			if((int)row[0]==0)
			{
				// Nine parameters, with @pkId as an output so InsertBigClass can report the key it
				// assigns; columns 1 to 8 follow in order.
				SqlParameter[] parms=new SqlParameter[9]{
							mdb.MakeOutParam("@pkId",SqlDbType.Int,4),
							mdb.MakeInParam("@name",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@remark",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@templateId",SqlDbType.Int,4,row[3]),
							mdb.MakeInParam("@adminId",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@updateTime",SqlDbType.DateTime,8,row[5]),
							mdb.MakeInParam("@isSystemItem",SqlDbType.Int,4,row[6]),
							mdb.MakeInParam("@cssName",SqlDbType.VarChar,100,row[7]),
							mdb.MakeInParam("@morePageSize",SqlDbType.Int,4,row[8])
				};
				mdb.RunProc("InsertBigClass",parms);
				int pkId=0;
				// The output is parsed with TryParse, so a value that isn't an integer yields 0,
				// the same value the update branch returns.
				int.TryParse(parms[0].Value.ToString(),out pkId);
				return pkId;

			}
			else
			{
				// Same nine columns, with @pkId now an input carrying row[0].
				SqlParameter[] parms=new  SqlParameter[9]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@name",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@remark",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@templateId",SqlDbType.Int,4,row[3]),
							mdb.MakeInParam("@adminId",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@updateTime",SqlDbType.DateTime,8,row[5]),
							mdb.MakeInParam("@isSystemItem",SqlDbType.Int,4,row[6]),
							mdb.MakeInParam("@cssName",SqlDbType.VarChar,100,row[7]),
							mdb.MakeInParam("@morePageSize",SqlDbType.Int,4,row[8])
					};
				mdb.RunProc("UpDateBigClass",parms);
				// A 0 return here means the update branch ran, not that anything failed.
				return 0;
			}
		}
		#endregion
		#region 附件表
		/// <summary>
		///  文件档案表
		/// </summary>
		/// <param name="row"></param>
		public void file(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Column 1 goes out as a VarChar(1000) file name, and columns 2 and 3 as @TableName
			// and @Id.
			SqlParameter[] parms=new SqlParameter[4]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@fileName",SqlDbType.VarChar,1000,row[1]),
							mdb.MakeInParam("@TableName",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@Id",SqlDbType.Int,4,row[3])
			};
			// Zero key inserts through InsertFile, otherwise UpDateFile updates the record with
			// that key.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertFile",parms);
			}
			else
			{
				mdb.RunProc("UpDateFile",parms);
			}
		}
		#endregion
		#region 固定版式模板
		/// <summary>
		///  固定版式模板
		/// </summary>
		/// <param name="row"></param>
		public void layoutTemplate(DataRow row,ref int pkId)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// pkId is written only on the insert path; after an update it keeps whatever value the
			// caller passed in.
			if((int)row[0]==0)
			{
				// @template and @simple are Text with size 1073741823 (2^30 − 1) and @itemName is
				// VarChar(8000). Column 8 is skipped, so columns 9 and 10 feed @adminId and
				// @bgpic.
				SqlParameter[] parms=new SqlParameter[10]{
							mdb.MakeOutParam("@pkId",SqlDbType.Int,4),
							mdb.MakeInParam("@name",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@template",SqlDbType.Text,1073741823,row[2]),
							mdb.MakeInParam("@simple",SqlDbType.Text,1073741823,row[3]),
							mdb.MakeInParam("@itemNum",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@itemName",SqlDbType.VarChar,8000,row[5]),
							mdb.MakeInParam("@isArtDesign",SqlDbType.Int,4,row[6]),
							mdb.MakeInParam("@layoutTemplateType",SqlDbType.Int,4,row[7]),
							mdb.MakeInParam("@adminId",SqlDbType.Int,4,row[9]),
			                mdb.MakeInParam("@bgpic",SqlDbType.VarChar,100,row[10])
				};
				mdb.RunProc("InsertlayoutTemplate",parms);
				// Direct unboxing of the output: if the procedure leaves @pkId as DBNull, this
				// cast throws InvalidCastException rather than yielding 0 as the TryParse forms in
				// users and bigClass do.
				pkId=(int)parms[0].Value;
			}
			else
			{
				// Same ten values as the insert branch, with @pkId as an input carrying the
				// existing key.
				SqlParameter[] parms=new SqlParameter[10]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@name",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@template",SqlDbType.Text,1073741823,row[2]),
							mdb.MakeInParam("@simple",SqlDbType.Text,1073741823,row[3]),
							mdb.MakeInParam("@itemNum",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@itemName",SqlDbType.VarChar,8000,row[5]),
							mdb.MakeInParam("@isArtDesign",SqlDbType.Int,4,row[6]),
							mdb.MakeInParam("@layoutTemplateType",SqlDbType.Int,4,row[7]),
							mdb.MakeInParam("@adminId",SqlDbType.Int,4,row[9]),
			                mdb.MakeInParam("@bgpic",SqlDbType.VarChar,100,row[10])
				};
				mdb.RunProc("UpDatelayoutTemplate",parms);
			}
		}
		#endregion
        #region 返回菜单ID
        /// <summary>
        ///  栏目表
        /// </summary>
        /// <param name="row"></param>
        public int Menu(DataRow row)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            // Returns the key InsertMenu assigns for a new menu, or 0 after an update.
            if ((int)row[0] == 0)
            {
                // Twenty-nine parameters fed one to one from columns 0 to 28; @pkId is an output
                // here, and @staticTime (column 27) is the only DateTime.
                SqlParameter[] parms = new SqlParameter[29]{
							mdb.MakeOutParam("@pkId",SqlDbType.Int,4),
							mdb.MakeInParam("@parentId",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@name",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@remark",SqlDbType.VarChar,100,row[3]),
							mdb.MakeInParam("@ordering",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@address",SqlDbType.VarChar,100,row[5]),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,row[6]),
							mdb.MakeInParam("@modeId",SqlDbType.Int,4,row[7]),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,row[8]),
							mdb.MakeInParam("@gate",SqlDbType.Int,4,row[9]),
							mdb.MakeInParam("@recorderNum",SqlDbType.Int,4,row[10]),
							mdb.MakeInParam("@menuPic",SqlDbType.VarChar,100,row[11]),
							mdb.MakeInParam("@itemId",SqlDbType.VarChar,100,row[12]),
							mdb.MakeInParam("@layoutTemplateId",SqlDbType.Int,4,row[13]),
							mdb.MakeInParam("@adminId",SqlDbType.Int,4,row[14]),
							mdb.MakeInParam("@displayRoot",SqlDbType.Int,4,row[15]),
							mdb.MakeInParam("@userIntercept",SqlDbType.Int,4,row[16]),
							mdb.MakeInParam("@interceptNums",SqlDbType.Int,4,row[17]),
							mdb.MakeInParam("@columnNum",SqlDbType.Int,4,row[18]),
							mdb.MakeInParam("@artDesignTemplateId",SqlDbType.Int,4,row[19]),
							mdb.MakeInParam("@contributeSortType",SqlDbType.Int,4,row[20]),
							mdb.MakeInParam("@navigate",SqlDbType.Int,4,row[21]),
							mdb.MakeInParam("@newsTemplateId",SqlDbType.Int,4,row[22]),
							mdb.MakeInParam("@width",SqlDbType.Int,4,row[23]),
							mdb.MakeInParam("@height",SqlDbType.Int,4,row[24]),
                            mdb.MakeInParam("@isStatic",SqlDbType.Int,4,row[25]),
                            mdb.MakeInParam("@staticUrl",SqlDbType.VarChar,100,row[26]),
                            mdb.MakeInParam("@staticTime",SqlDbType.DateTime,8,row[27]),
                            mdb.MakeInParam("@deslength",SqlDbType.Int,4,row[28])
				};
                mdb.RunProc("InsertMenu", parms);
                int pkId = 0;
                // A value that doesn't parse gives 0, the same as the update return, so 0 alone
                // does not tell which path ran.
                int.TryParse(parms[0].Value.ToString(), out pkId);
                return pkId;
            }
            else
            {
                // Same twenty-nine columns with @pkId as an input holding row[0].
                SqlParameter[] parms = new SqlParameter[29]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@parentId",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@name",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@remark",SqlDbType.VarChar,100,row[3]),
							mdb.MakeInParam("@ordering",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@address",SqlDbType.VarChar,100,row[5]),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,row[6]),
							mdb.MakeInParam("@modeId",SqlDbType.Int,4,row[7]),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,row[8]),
							mdb.MakeInParam("@gate",SqlDbType.Int,4,row[9]),
							mdb.MakeInParam("@recorderNum",SqlDbType.Int,4,row[10]),
							mdb.MakeInParam("@menuPic",SqlDbType.VarChar,100,row[11]),
							mdb.MakeInParam("@itemId",SqlDbType.VarChar,100,row[12]),
							mdb.MakeInParam("@layoutTemplateId",SqlDbType.Int,4,row[13]),
							mdb.MakeInParam("@adminId",SqlDbType.Int,4,row[14]),
							mdb.MakeInParam("@displayRoot",SqlDbType.Int,4,row[15]),
							mdb.MakeInParam("@userIntercept",SqlDbType.Int,4,row[16]),
							mdb.MakeInParam("@interceptNums",SqlDbType.Int,4,row[17]),
							mdb.MakeInParam("@columnNum",SqlDbType.Int,4,row[18]),
							mdb.MakeInParam("@artDesignTemplateId",SqlDbType.Int,4,row[19]),
							mdb.MakeInParam("@contributeSortType",SqlDbType.Int,4,row[20]),
							mdb.MakeInParam("@navigate",SqlDbType.Int,4,row[21]),
							mdb.MakeInParam("@newsTemplateId",SqlDbType.Int,4,row[22]),
							mdb.MakeInParam("@width",SqlDbType.Int,4,row[23]),
							mdb.MakeInParam("@height",SqlDbType.Int,4,row[24]),
                            mdb.MakeInParam("@isStatic",SqlDbType.Int,4,row[25]),
                            mdb.MakeInParam("@staticUrl",SqlDbType.VarChar,100,row[26]),
                            mdb.MakeInParam("@staticTime",SqlDbType.DateTime,8,row[27]),
                            mdb.MakeInParam("@deslength",SqlDbType.Int,4,row[28])
				};
                mdb.RunProc("UpDateMenu", parms);
                // Updates report 0; the caller already has the key.
                return 0;
            }
        }
        #endregion
		#region 设计大类表
		/// <summary>
		///  设计大类表
		/// </summary>
		/// <param name="row"></param>
		public void BigClassDesign(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Sixteen columns in order: the key, menuId, a css name, then five pairs of an int
			// flag and a VarChar(100) image name (flag, new, hot, top, more), then three int
			// flags.
			SqlParameter[] parms=new SqlParameter[16]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@menuId",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@cssname",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@isFlag",SqlDbType.Int,4,row[3]),
							mdb.MakeInParam("@imageFlag",SqlDbType.VarChar,100,row[4]),
							mdb.MakeInParam("@isNew",SqlDbType.Int,4,row[5]),
							mdb.MakeInParam("@imageNew",SqlDbType.VarChar,100,row[6]),
							mdb.MakeInParam("@isHot",SqlDbType.Int,4,row[7]),
							mdb.MakeInParam("@imageHot",SqlDbType.VarChar,100,row[8]),
							mdb.MakeInParam("@isTop",SqlDbType.Int,4,row[9]),
							mdb.MakeInParam("@imageTop",SqlDbType.VarChar,100,row[10]),
							mdb.MakeInParam("@isMore",SqlDbType.Int,4,row[11]),
							mdb.MakeInParam("@imageMore",SqlDbType.VarChar,100,row[12]),
							mdb.MakeInParam("@isDept",SqlDbType.Int,4,row[13]),
							mdb.MakeInParam("@isClick",SqlDbType.Int,4,row[14]),
							mdb.MakeInParam("@isTime",SqlDbType.Int,4,row[15])
			};
			// A zero key inserts through InsertBigClassDesign; any other key updates through
			// UpDateBigClassDesign.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertBigClassDesign",parms);
			}
			else
			{
				mdb.RunProc("UpDateBigClassDesign",parms);
			}
		}
		#endregion
		#region 留言板
		/// <summary>
		///  留言板
		/// </summary>
		/// <param name="row"></param>
		public void MessageBoard(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Twenty-five columns 0 to 24 in order. @Content and @reContent are NText with size
			// 1073741823, @password is VarChar(50), and @retime is the reply time as DateTime.
			SqlParameter[] parms=new SqlParameter[25]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@title",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@checked",SqlDbType.Int,4,row[2]),
							mdb.MakeInParam("@author",SqlDbType.VarChar,100,row[3]),
							mdb.MakeInParam("@tel",SqlDbType.VarChar,100,row[4]),
							mdb.MakeInParam("@isSecrecy",SqlDbType.Int,4,row[5]),
							mdb.MakeInParam("@email",SqlDbType.VarChar,100,row[6]),
							mdb.MakeInParam("@sex",SqlDbType.VarChar,10,row[7]),
							mdb.MakeInParam("@homePage",SqlDbType.VarChar,100,row[8]),
							mdb.MakeInParam("@Content",SqlDbType.NText,1073741823,row[9]),
							mdb.MakeInParam("@reContent",SqlDbType.NText,1073741823,row[10]),
							mdb.MakeInParam("@userId",SqlDbType.Int,4,row[11]),
							mdb.MakeInParam("@updateTime",SqlDbType.DateTime,8,row[12]),
							mdb.MakeInParam("@updateIp",SqlDbType.VarChar,100,row[13]),
							mdb.MakeInParam("@click",SqlDbType.Int,4,row[14]),
							mdb.MakeInParam("@isTop",SqlDbType.Int,4,row[15]),
							mdb.MakeInParam("@MenuId",SqlDbType.Int,4,row[16]),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,row[17]),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,row[18]),
							mdb.MakeInParam("@gate",SqlDbType.Int,4,row[19]),
							mdb.MakeInParam("@username",SqlDbType.VarChar,100,row[20]),
							mdb.MakeInParam("@password",SqlDbType.VarChar,50,row[21]),
                            mdb.MakeInParam("@retime",SqlDbType.DateTime,8,row[22]),
                            mdb.MakeInParam("@redept", SqlDbType.VarChar, 100, row[23]),
							mdb.MakeInParam("@reAudit",SqlDbType.Int,4,row[24])
			};
			// A key of 0 adds a message; any other key updates it through UpDateMessageBoard.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertMessageBoard",parms);
			}
			else
			{
				mdb.RunProc("UpDateMessageBoard",parms);
			}
		}
		#endregion
		#region 权限设置管理表
		/// <summary>
		///  权限设置管理表
		/// </summary>
		/// <param name="row"></param>
		public void moduleAssign(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Four columns: key, user id, module id and a privilege string of up to 1000
			// characters.
			SqlParameter[] parms=new SqlParameter[4]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@usersId",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@moduleId",SqlDbType.Int,4,row[2]),
							mdb.MakeInParam("@privilegeSet",SqlDbType.VarChar,1000,row[3])
			};
			// The usual zero-key test chooses InsertModuleAssign or UpDateModuleAssign.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertModuleAssign",parms);
			}
			else
			{
				mdb.RunProc("UpDateModuleAssign",parms);
			}
		}
		#endregion
		#region 用户组权限表
		/// <summary>
		///  用户组权限表
		/// </summary>
		/// <param name="row"></param>
		public void groupAssign(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Same shape as moduleAssign, but column 1 is sent as @groupId, so the privilege set
			// belongs to a user group rather than a user.
			SqlParameter[] parms=new SqlParameter[4]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@groupId",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@moduleId",SqlDbType.Int,4,row[2]),
							mdb.MakeInParam("@privilegeSet",SqlDbType.VarChar,1000,row[3])
			};
			// Zero key inserts the group privilege; any other key updates it.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertGroupAssign",parms);
			}
			else
			{
				mdb.RunProc("UpDateGroupAssign",parms);
			}
		}
		#endregion
		#region 权限分配
		/// <summary>
		///  权限分配
		/// </summary>
		/// <param name="row"></param>
		public void AdminAssign(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Three int columns: key, admin id and menu id.
			SqlParameter[] parms=new SqlParameter[3]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@adminId",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@menuId",SqlDbType.Int,4,row[2])
			};
			// A zero key adds the assignment; any other key updates it through UpDateAdminAssign.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertAdminAssign",parms);
			}
			else
			{
				mdb.RunProc("UpDateAdminAssign",parms);
			}
		}
		#endregion
		#region 信息表
		/// <summary>
		///  信息表
		/// </summary>
		/// <param name="row"></param>
		public void news(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Cells are read by column name, so this method depends on the row's column names, not
			// their order. The key test below still reads column 0 by position, so pkId must also
			// be the first column.
			SqlParameter[] parms=new SqlParameter[47]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row["pkId"]),
							mdb.MakeInParam("@specialId",SqlDbType.Int,4,row["specialId"]),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,row["gradeId"]),
							mdb.MakeInParam("@gate",SqlDbType.Int,4,row["gate"]),
							mdb.MakeInParam("@departmentId",SqlDbType.Int,4,row["departmentId"]),
							mdb.MakeInParam("@listTitle",SqlDbType.VarChar,1000,row["listTitle"]),
							mdb.MakeInParam("@intactTitle",SqlDbType.VarChar,100,row["intactTitle"]),
							mdb.MakeInParam("@subheading",SqlDbType.VarChar,100,row["subheading"]),
							mdb.MakeInParam("@isRecommand",SqlDbType.Int,4,row["isRecommand"]),
							mdb.MakeInParam("@isTop",SqlDbType.Int,4,row["isTop"]),
							mdb.MakeInParam("@useListTitle",SqlDbType.Int,4,row["useListTitle"]),
							mdb.MakeInParam("@showReviewLink",SqlDbType.Int,4,row["showReviewLink"]),
							mdb.MakeInParam("@Author",SqlDbType.VarChar,100,row["Author"]),
							mdb.MakeInParam("@AuthorMail",SqlDbType.VarChar,100,row["AuthorMail"]),
							mdb.MakeInParam("@CopyFrom",SqlDbType.VarChar,100,row["CopyFrom"]),
							mdb.MakeInParam("@copyFromLink",SqlDbType.VarChar,100,row["copyFromLink"]),
							mdb.MakeInParam("@about",SqlDbType.VarChar,100,row["about"]),
							mdb.MakeInParam("@pageType",SqlDbType.Int,4,row["pageType"]),
							mdb.MakeInParam("@autoPageCharNum",SqlDbType.Int,4,row["autoPageCharNum"]),
							mdb.MakeInParam("@readPoint",SqlDbType.Int,4,row["readPoint"]),
							mdb.MakeInParam("@itemType",SqlDbType.Int,4,row["itemType"]),
							mdb.MakeInParam("@content",SqlDbType.NText,1073741823,row["content"]),
							mdb.MakeInParam("@descript",SqlDbType.VarChar,1000,row["descript"]),
							mdb.MakeInParam("@usersId",SqlDbType.Int,4,row["usersId"]),
							mdb.MakeInParam("@editor",SqlDbType.VarChar,100,row["editor"]),
							mdb.MakeInParam("@click",SqlDbType.Int,4,row["click"]),
							mdb.MakeInParam("@updateTime",SqlDbType.DateTime,8,row["updateTime"]),
							mdb.MakeInParam("@passed",SqlDbType.Int,4,row["passed"]),
							mdb.MakeInParam("@isReview",SqlDbType.Int,4,row["isReview"]),
							mdb.MakeInParam("@isImageNews",SqlDbType.Int,4,row["isImageNews"]),
							mdb.MakeInParam("@imageName",SqlDbType.VarChar,100,row["imageName"]),
							mdb.MakeInParam("@MenuId",SqlDbType.Int,4,row["MenuId"]),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,row["bigClassId"]),
							mdb.MakeInParam("@width",SqlDbType.Int,4,row["width"]),
							mdb.MakeInParam("@height",SqlDbType.Int,4,row["height"]),
							mdb.MakeInParam("@updateIp",SqlDbType.VarChar,100,row["updateIp"]),
							mdb.MakeInParam("@useSubHeading",SqlDbType.Int,4,row["useSubHeading"]),
							mdb.MakeInParam("@isDuplicated",SqlDbType.Int,4,row["isDuplicated"]),
							mdb.MakeInParam("@duplicateFrom",SqlDbType.VarChar,100,row["duplicateFrom"]),
							mdb.MakeInParam("@duplicatedPkId",SqlDbType.Int,4,row["duplicatedPkId"]),
							mdb.MakeInParam("@validDays",SqlDbType.Int,4,row["validDays"]),
							mdb.MakeInParam("@AuditUserID",SqlDbType.Int,4,row["AuditUserID"]),
                            mdb.MakeInParam("@Priority",SqlDbType.Int,10,row["Priority"]),
                            mdb.MakeInParam("@isStatic",SqlDbType.Int,10,row["isStatic"]),
                            mdb.MakeInParam("@staticUrl",SqlDbType.VarChar,100,row["staticUrl"]),
                            mdb.MakeInParam("@staticTime",SqlDbType.DateTime,8,row["staticTime"]),
                            mdb.MakeInParam("@albumId",SqlDbType.Int,4,row["albumId"])
			};
			// The positional row[0] is the same pkId cell read by name for @pkId above, as long as
			// pkId is the first column.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertNews",parms);
			}
			else
			{
				mdb.RunProc("UpDateNews",parms);
			}
		}
        #region 返回pkId
        public void news(DataRow row,ref int pkId)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Unlike the overload above, @intactTitle and @subheading are declared VarChar(500)
			// and @Priority has size 4.
			SqlParameter[] parms=new SqlParameter[47]{
							mdb.MakeOutParam("@pkId",SqlDbType.Int,4),
							mdb.MakeInParam("@specialId",SqlDbType.Int,4,row["specialId"]),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,row["gradeId"]),
							mdb.MakeInParam("@gate",SqlDbType.Int,4,row["gate"]),
							mdb.MakeInParam("@departmentId",SqlDbType.Int,4,row["departmentId"]),
							mdb.MakeInParam("@listTitle",SqlDbType.VarChar,1000,row["listTitle"]),
							mdb.MakeInParam("@intactTitle",SqlDbType.VarChar,500,row["intactTitle"]),
							mdb.MakeInParam("@subheading",SqlDbType.VarChar,500,row["subheading"]),
							mdb.MakeInParam("@isRecommand",SqlDbType.Int,4,row["isRecommand"]),
							mdb.MakeInParam("@isTop",SqlDbType.Int,4,row["isTop"]),
							mdb.MakeInParam("@useListTitle",SqlDbType.Int,4,row["useListTitle"]),
							mdb.MakeInParam("@showReviewLink",SqlDbType.Int,4,row["showReviewLink"]),
							mdb.MakeInParam("@Author",SqlDbType.VarChar,100,row["Author"]),
							mdb.MakeInParam("@AuthorMail",SqlDbType.VarChar,100,row["AuthorMail"]),
							mdb.MakeInParam("@CopyFrom",SqlDbType.VarChar,100,row["CopyFrom"]),
							mdb.MakeInParam("@copyFromLink",SqlDbType.VarChar,100,row["copyFromLink"]),
							mdb.MakeInParam("@about",SqlDbType.VarChar,100,row["about"]),
							mdb.MakeInParam("@pageType",SqlDbType.Int,4,row["pageType"]),
							mdb.MakeInParam("@autoPageCharNum",SqlDbType.Int,4,row["autoPageCharNum"]),
							mdb.MakeInParam("@readPoint",SqlDbType.Int,4,row["readPoint"]),
							mdb.MakeInParam("@itemType",SqlDbType.Int,4,row["itemType"]),
							mdb.MakeInParam("@content",SqlDbType.NText,1073741823,row["content"]),
							mdb.MakeInParam("@descript",SqlDbType.VarChar,1000,row["descript"]),
							mdb.MakeInParam("@usersId",SqlDbType.Int,4,row["usersId"]),
							mdb.MakeInParam("@editor",SqlDbType.VarChar,100,row["editor"]),
							mdb.MakeInParam("@click",SqlDbType.Int,4,row["click"]),
							mdb.MakeInParam("@updateTime",SqlDbType.DateTime,8,row["updateTime"]),
							mdb.MakeInParam("@passed",SqlDbType.Int,4,row["passed"]),
							mdb.MakeInParam("@isReview",SqlDbType.Int,4,row["isReview"]),
							mdb.MakeInParam("@isImageNews",SqlDbType.Int,4,row["isImageNews"]),
							mdb.MakeInParam("@imageName",SqlDbType.VarChar,100,row["imageName"]),
							mdb.MakeInParam("@MenuId",SqlDbType.Int,4,row["MenuId"]),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,row["bigClassId"]),
							mdb.MakeInParam("@width",SqlDbType.Int,4,row["width"]),
							mdb.MakeInParam("@height",SqlDbType.Int,4,row["height"]),
							mdb.MakeInParam("@updateIp",SqlDbType.VarChar,100,row["updateIp"]),
							mdb.MakeInParam("@useSubHeading",SqlDbType.Int,4,row["useSubHeading"]),
							mdb.MakeInParam("@isDuplicated",SqlDbType.Int,4,row["isDuplicated"]),
							mdb.MakeInParam("@duplicateFrom",SqlDbType.VarChar,100,row["duplicateFrom"]),
							mdb.MakeInParam("@duplicatedPkId",SqlDbType.Int,4,row["duplicatedPkId"]),
							mdb.MakeInParam("@validDays",SqlDbType.Int,4,row["validDays"]),
							mdb.MakeInParam("@AuditUserID",SqlDbType.Int,4,row["AuditUserID"]),
							mdb.MakeInParam("@Priority",SqlDbType.Int,4,row["Priority"]),
                            mdb.MakeInParam("@isStatic",SqlDbType.Int,10,row["isStatic"]),
                            mdb.MakeInParam("@staticUrl",SqlDbType.VarChar,100,row["staticUrl"]),
                            mdb.MakeInParam("@staticTime",SqlDbType.DateTime,8,row["staticTime"]),
                            mdb.MakeInParam("@albumId",SqlDbType.Int,4,row["albumId"])
			};
			mdb.RunProc("InsertNews",parms);
			// Unboxes the output directly, so a DBNull result throws InvalidCastException.
			pkId=(int)parms[0].Value;
		}
        #endregion
		#endregion 
		#region 历史上的今天
		/// <summary>
		///  历史上的今天
		/// </summary>
		/// <param name="row"></param>
		public void todayInHistory(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Columns 0 to 39 are read by position and the last two by name. The row needs
			// happenType and happenDate columns besides the first forty, laid out in the order
			// listed here.
			SqlParameter[] parms=new SqlParameter[42]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@specialId",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,row[2]),
							mdb.MakeInParam("@gate",SqlDbType.Int,4,row[3]),
							mdb.MakeInParam("@departmentId",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@listTitle",SqlDbType.VarChar,1000,row[5]),
							mdb.MakeInParam("@intactTitle",SqlDbType.VarChar,500,row[6]),
							mdb.MakeInParam("@subheading",SqlDbType.VarChar,500,row[7]),
							mdb.MakeInParam("@isRecommand",SqlDbType.Int,4,row[8]),
							mdb.MakeInParam("@isTop",SqlDbType.Int,4,row[9]),
							mdb.MakeInParam("@useListTitle",SqlDbType.Int,4,row[10]),
							mdb.MakeInParam("@showReviewLink",SqlDbType.Int,4,row[11]),
							mdb.MakeInParam("@Author",SqlDbType.VarChar,100,row[12]),
							mdb.MakeInParam("@AuthorMail",SqlDbType.VarChar,100,row[13]),
							mdb.MakeInParam("@CopyFrom",SqlDbType.VarChar,100,row[14]),
							mdb.MakeInParam("@copyFromLink",SqlDbType.VarChar,100,row[15]),
							mdb.MakeInParam("@about",SqlDbType.VarChar,100,row[16]),
							mdb.MakeInParam("@pageType",SqlDbType.Int,4,row[17]),
							mdb.MakeInParam("@autoPageCharNum",SqlDbType.Int,4,row[18]),
							mdb.MakeInParam("@readPoint",SqlDbType.Int,4,row[19]),
							mdb.MakeInParam("@itemType",SqlDbType.Int,4,row[20]),
							mdb.MakeInParam("@content",SqlDbType.NText,1073741823,row[21]),
							mdb.MakeInParam("@descript",SqlDbType.VarChar,1000,row[22]),
							mdb.MakeInParam("@usersId",SqlDbType.Int,4,row[23]),
							mdb.MakeInParam("@editor",SqlDbType.VarChar,100,row[24]),
							mdb.MakeInParam("@click",SqlDbType.Int,4,row[25]),
							mdb.MakeInParam("@updateTime",SqlDbType.DateTime,8,row[26]),
							mdb.MakeInParam("@passed",SqlDbType.Int,4,row[27]),
							mdb.MakeInParam("@isReview",SqlDbType.Int,4,row[28]),
							mdb.MakeInParam("@isImageNews",SqlDbType.Int,4,row[29]),
							mdb.MakeInParam("@imageName",SqlDbType.VarChar,100,row[30]),
							mdb.MakeInParam("@MenuId",SqlDbType.Int,4,row[31]),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,row[32]),
							mdb.MakeInParam("@width",SqlDbType.Int,4,row[33]),
							mdb.MakeInParam("@height",SqlDbType.Int,4,row[34]),
							mdb.MakeInParam("@updateIp",SqlDbType.VarChar,100,row[35]),
							mdb.MakeInParam("@useSubHeading",SqlDbType.Int,4,row[36]),
							mdb.MakeInParam("@isDuplicated",SqlDbType.Int,4,row[37]),
							mdb.MakeInParam("@duplicateFrom",SqlDbType.VarChar,100,row[38]),
							mdb.MakeInParam("@duplicatedPkId",SqlDbType.Int,4,row[39]),
							mdb.MakeInParam("@happenType",SqlDbType.Int,4,row["happenType"]),
							mdb.MakeInParam("@happenDate",SqlDbType.DateTime,4,row["happenDate"])
			};
			// A zero key runs InsertTodayInHistory and any other key UpDateTodayInHistory, with
			// the same forty-two parameters.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertTodayInHistory",parms);
			}
			else
			{
				mdb.RunProc("UpDateTodayInHistory",parms);
			}
		}

        #region 返回主键
        public void todayInHistory(DataRow row, ref int pkId)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Here @intactTitle and @subheading are declared VarChar(100), where the overload
			// above uses 500.
			SqlParameter[] parms=new SqlParameter[42]{
							mdb.MakeOutParam("@pkId",SqlDbType.Int,4),
							mdb.MakeInParam("@specialId",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,row[2]),
							mdb.MakeInParam("@gate",SqlDbType.Int,4,row[3]),
							mdb.MakeInParam("@departmentId",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@listTitle",SqlDbType.VarChar,1000,row[5]),
							mdb.MakeInParam("@intactTitle",SqlDbType.VarChar,100,row[6]),
							mdb.MakeInParam("@subheading",SqlDbType.VarChar,100,row[7]),
							mdb.MakeInParam("@isRecommand",SqlDbType.Int,4,row[8]),
							mdb.MakeInParam("@isTop",SqlDbType.Int,4,row[9]),
							mdb.MakeInParam("@useListTitle",SqlDbType.Int,4,row[10]),
							mdb.MakeInParam("@showReviewLink",SqlDbType.Int,4,row[11]),
							mdb.MakeInParam("@Author",SqlDbType.VarChar,100,row[12]),
							mdb.MakeInParam("@AuthorMail",SqlDbType.VarChar,100,row[13]),
							mdb.MakeInParam("@CopyFrom",SqlDbType.VarChar,100,row[14]),
							mdb.MakeInParam("@copyFromLink",SqlDbType.VarChar,100,row[15]),
							mdb.MakeInParam("@about",SqlDbType.VarChar,100,row[16]),
							mdb.MakeInParam("@pageType",SqlDbType.Int,4,row[17]),
							mdb.MakeInParam("@autoPageCharNum",SqlDbType.Int,4,row[18]),
							mdb.MakeInParam("@readPoint",SqlDbType.Int,4,row[19]),
							mdb.MakeInParam("@itemType",SqlDbType.Int,4,row[20]),
							mdb.MakeInParam("@content",SqlDbType.NText,1073741823,row[21]),
							mdb.MakeInParam("@descript",SqlDbType.VarChar,1000,row[22]),
							mdb.MakeInParam("@usersId",SqlDbType.Int,4,row[23]),
							mdb.MakeInParam("@editor",SqlDbType.VarChar,100,row[24]),
							mdb.MakeInParam("@click",SqlDbType.Int,4,row[25]),
							mdb.MakeInParam("@updateTime",SqlDbType.DateTime,8,row[26]),
							mdb.MakeInParam("@passed",SqlDbType.Int,4,row[27]),
							mdb.MakeInParam("@isReview",SqlDbType.Int,4,row[28]),
							mdb.MakeInParam("@isImageNews",SqlDbType.Int,4,row[29]),
							mdb.MakeInParam("@imageName",SqlDbType.VarChar,100,row[30]),
							mdb.MakeInParam("@MenuId",SqlDbType.Int,4,row[31]),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,row[32]),
							mdb.MakeInParam("@width",SqlDbType.Int,4,row[33]),
							mdb.MakeInParam("@height",SqlDbType.Int,4,row[34]),
							mdb.MakeInParam("@updateIp",SqlDbType.VarChar,100,row[35]),
							mdb.MakeInParam("@useSubHeading",SqlDbType.Int,4,row[36]),
							mdb.MakeInParam("@isDuplicated",SqlDbType.Int,4,row[37]),
							mdb.MakeInParam("@duplicateFrom",SqlDbType.VarChar,100,row[38]),
							mdb.MakeInParam("@duplicatedPkId",SqlDbType.Int,4,row[39]),
							mdb.MakeInParam("@happenType",SqlDbType.Int,4,row["happenType"]),
							mdb.MakeInParam("@happenDate",SqlDbType.DateTime,4,row["happenDate"])
			};
			mdb.RunProc("InsertTodayInHistory",parms);
			// Direct cast of the output; it throws if the procedure leaves it DBNull.
			pkId=(int)parms[0].Value;
		}
        #endregion
		#endregion		
		#region 艺术字版式
		/// <summary>
		///  艺术字版式
		/// </summary>
		/// <param name="row"></param>
		public void artDesign(DataRow row,int parentId,int saveMode)
		{
			// parentId and saveMode come from the arguments, not the row. There is no insert
			// branch: UpdateArtDesign runs whatever key column 0 holds, and the key is passed on
			// as @pkId.
			ModifyDataBase mdb=new ModifyDataBase();
			// Fifty-seven parameters. Column 41 feeds @menuId and column 42 @centerTopBackHeight,
			// crossed relative to their listing order; columns 43 to 54 follow, with 54 as
			// @hotImageVar.
			SqlParameter[] parms=new SqlParameter[57]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@name",SqlDbType.VarChar,2000,row[1]),
							mdb.MakeInParam("@leftTopFrontImageVar",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@leftMiddleFrontImageVar",SqlDbType.VarChar,100,row[3]),
							mdb.MakeInParam("@leftMiddleBackImageVar",SqlDbType.VarChar,100,row[4]),
							mdb.MakeInParam("@leftVert",SqlDbType.VarChar,100,row[5]),
							mdb.MakeInParam("@leftMiddleFrontWidth",SqlDbType.VarChar,100,row[6]),
							mdb.MakeInParam("@leftMiddleFrontHeight",SqlDbType.VarChar,100,row[7]),
							mdb.MakeInParam("@leftMiddleFrontLink",SqlDbType.VarChar,100,row[8]),
							mdb.MakeInParam("@leftBottomFrontImageVar",SqlDbType.VarChar,100,row[9]),
							mdb.MakeInParam("@centerTopFrontImageVar",SqlDbType.VarChar,100,row[10]),
							mdb.MakeInParam("@centerTopBackImageVar",SqlDbType.VarChar,100,row[11]),
							mdb.MakeInParam("@centerTopFrontWidth",SqlDbType.VarChar,100,row[12]),
							mdb.MakeInParam("@centerTopFrontHeight",SqlDbType.VarChar,100,row[13]),
							mdb.MakeInParam("@centerTopFrontLink",SqlDbType.VarChar,100,row[14]),
							mdb.MakeInParam("@centerMiddleBackImageVar",SqlDbType.VarChar,100,row[15]),
							mdb.MakeInParam("@itemImageVar",SqlDbType.VarChar,100,row[16]),
							mdb.MakeInParam("@centerBottomBackImageVar",SqlDbType.VarChar,100,row[17]),
							mdb.MakeInParam("@rightTopFrontImageVar",SqlDbType.VarChar,100,row[18]),
							mdb.MakeInParam("@rightMiddleFrontImageVar",SqlDbType.VarChar,100,row[19]),
							mdb.MakeInParam("@rightMiddleBackImageVar",SqlDbType.VarChar,100,row[20]),
							mdb.MakeInParam("@rightVert",SqlDbType.VarChar,100,row[21]),
							mdb.MakeInParam("@rightMiddleFrontWidth",SqlDbType.VarChar,100,row[22]),
							mdb.MakeInParam("@rightMiddleFrontHeight",SqlDbType.VarChar,100,row[23]),
							mdb.MakeInParam("@rightMiddleFrontLink",SqlDbType.VarChar,100,row[24]),
							mdb.MakeInParam("@rightBottomFrontImageVar",SqlDbType.VarChar,100,row[25]),
							mdb.MakeInParam("@fontPosition",SqlDbType.VarChar,100,row[26]),
							mdb.MakeInParam("@color",SqlDbType.VarChar,100,row[27]),
							mdb.MakeInParam("@size",SqlDbType.VarChar,100,row[28]),
							mdb.MakeInParam("@space",SqlDbType.VarChar,100,row[29]),
							mdb.MakeInParam("@font",SqlDbType.VarChar,100,row[30]),
							mdb.MakeInParam("@bold",SqlDbType.VarChar,100,row[31]),
							mdb.MakeInParam("@italic",SqlDbType.VarChar,100,row[32]),
							mdb.MakeInParam("@topColor",SqlDbType.VarChar,100,row[33]),
							mdb.MakeInParam("@middleColor",SqlDbType.VarChar,100,row[34]),
							mdb.MakeInParam("@bottomColor",SqlDbType.VarChar,100,row[35]),
							mdb.MakeInParam("@border",SqlDbType.VarChar,100,row[36]),
							mdb.MakeInParam("@cellPad",SqlDbType.VarChar,100,row[37]),
							mdb.MakeInParam("@cellSpace",SqlDbType.VarChar,100,row[38]),
							mdb.MakeInParam("@brdrColor",SqlDbType.VarChar,100,row[39]),
							mdb.MakeInParam("@centerBottomFrontImageVar",SqlDbType.VarChar,100,row[40]),
							mdb.MakeInParam("@centerTopBackHeight",SqlDbType.VarChar,100,row[42]),
							mdb.MakeInParam("@menuId",SqlDbType.Int,4,row[41]),
							mdb.MakeInParam("@middleTableBorderColor",SqlDbType.VarChar,100,row[43]),
							mdb.MakeInParam("@middleTableBorderShow",SqlDbType.VarChar,100,row[44]),
							mdb.MakeInParam("@releaseDateVar",SqlDbType.Int,4,row[45]),
							mdb.MakeInParam("@releaseDepartmentVar",SqlDbType.Int,4,row[46]),
							mdb.MakeInParam("@click",SqlDbType.Int,4,row[47]),
							mdb.MakeInParam("@newImageVar",SqlDbType.VarChar,100,row[48]),
							mdb.MakeInParam("@topImageVar",SqlDbType.VarChar,100,row[49]),
							mdb.MakeInParam("@showTopMoreInfo",SqlDbType.Int,4,row[50]),
							mdb.MakeInParam("@topMoreInfoImageVar",SqlDbType.VarChar,100,row[51]),
							mdb.MakeInParam("@showBottomMoreInfo",SqlDbType.Int,4,row[52]),
							mdb.MakeInParam("@bottomMoreInfoImageVar",SqlDbType.VarChar,100,row[53]),
							mdb.MakeInParam("@parentId",SqlDbType.Int,4,parentId),
							mdb.MakeInParam("@saveMode",SqlDbType.Int,4,saveMode),
                            mdb.MakeInParam("@hotImageVar",SqlDbType.VarChar,100,row[54])
			};
				// The single procedure call takes both the row values and the two argument values.
				mdb.RunProc("UpdateArtDesign",parms);
		}
		#endregion
		#region 艺术字版式模版库
		/// <summary>
		/// 艺术字版式模版库
		/// </summary>
		/// <param name="row"></param>
		public void artDesignTemplate(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Fifty-nine columns 0 to 58 map in order. There is no menuId here, so column 41 is
			// @centerTopBackHeight and everything after it sits one index lower than in artDesign;
			// columns 54 to 58 carry zdyName, artCode, artStyle, artState and isSystem.
			SqlParameter[] parms=new SqlParameter[59]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@name",SqlDbType.VarChar,2000,row[1]),
							mdb.MakeInParam("@leftTopFrontImageVar",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@leftMiddleFrontImageVar",SqlDbType.VarChar,100,row[3]),
							mdb.MakeInParam("@leftMiddleBackImageVar",SqlDbType.VarChar,100,row[4]),
							mdb.MakeInParam("@leftVert",SqlDbType.VarChar,100,row[5]),
							mdb.MakeInParam("@leftMiddleFrontWidth",SqlDbType.VarChar,100,row[6]),
							mdb.MakeInParam("@leftMiddleFrontHeight",SqlDbType.VarChar,100,row[7]),
							mdb.MakeInParam("@leftMiddleFrontLink",SqlDbType.VarChar,100,row[8]),
							mdb.MakeInParam("@leftBottomFrontImageVar",SqlDbType.VarChar,100,row[9]),
							mdb.MakeInParam("@centerTopFrontImageVar",SqlDbType.VarChar,100,row[10]),
							mdb.MakeInParam("@centerTopBackImageVar",SqlDbType.VarChar,100,row[11]),
							mdb.MakeInParam("@centerTopFrontWidth",SqlDbType.VarChar,100,row[12]),
							mdb.MakeInParam("@centerTopFrontHeight",SqlDbType.VarChar,100,row[13]),
							mdb.MakeInParam("@centerTopFrontLink",SqlDbType.VarChar,100,row[14]),
							mdb.MakeInParam("@centerMiddleBackImageVar",SqlDbType.VarChar,100,row[15]),
							mdb.MakeInParam("@itemImageVar",SqlDbType.VarChar,100,row[16]),
							mdb.MakeInParam("@centerBottomBackImageVar",SqlDbType.VarChar,100,row[17]),
							mdb.MakeInParam("@rightTopFrontImageVar",SqlDbType.VarChar,100,row[18]),
							mdb.MakeInParam("@rightMiddleFrontImageVar",SqlDbType.VarChar,100,row[19]),
							mdb.MakeInParam("@rightMiddleBackImageVar",SqlDbType.VarChar,100,row[20]),
							mdb.MakeInParam("@rightVert",SqlDbType.VarChar,100,row[21]),
							mdb.MakeInParam("@rightMiddleFrontWidth",SqlDbType.VarChar,100,row[22]),
							mdb.MakeInParam("@rightMiddleFrontHeight",SqlDbType.VarChar,100,row[23]),
							mdb.MakeInParam("@rightMiddleFrontLink",SqlDbType.VarChar,100,row[24]),
							mdb.MakeInParam("@rightBottomFrontImageVar",SqlDbType.VarChar,100,row[25]),
							mdb.MakeInParam("@fontPosition",SqlDbType.VarChar,100,row[26]),
							mdb.MakeInParam("@color",SqlDbType.VarChar,100,row[27]),
							mdb.MakeInParam("@size",SqlDbType.VarChar,100,row[28]),
							mdb.MakeInParam("@space",SqlDbType.VarChar,100,row[29]),
							mdb.MakeInParam("@font",SqlDbType.VarChar,100,row[30]),
							mdb.MakeInParam("@bold",SqlDbType.VarChar,100,row[31]),
							mdb.MakeInParam("@italic",SqlDbType.VarChar,100,row[32]),
							mdb.MakeInParam("@topColor",SqlDbType.VarChar,100,row[33]),
							mdb.MakeInParam("@middleColor",SqlDbType.VarChar,100,row[34]),
							mdb.MakeInParam("@bottomColor",SqlDbType.VarChar,100,row[35]),
							mdb.MakeInParam("@border",SqlDbType.VarChar,100,row[36]),
							mdb.MakeInParam("@cellPad",SqlDbType.VarChar,100,row[37]),
							mdb.MakeInParam("@cellSpace",SqlDbType.VarChar,100,row[38]),
							mdb.MakeInParam("@brdrColor",SqlDbType.VarChar,100,row[39]),
							mdb.MakeInParam("@centerBottomFrontImageVar",SqlDbType.VarChar,100,row[40]),
							mdb.MakeInParam("@centerTopBackHeight",SqlDbType.VarChar,100,row[41]),
							mdb.MakeInParam("@middleTableBorderColor",SqlDbType.VarChar,100,row[42]),
							mdb.MakeInParam("@middleTableBorderShow",SqlDbType.VarChar,100,row[43]),
							mdb.MakeInParam("@releaseDateVar",SqlDbType.Int,4,row[44]),
							mdb.MakeInParam("@releaseDepartmentVar",SqlDbType.Int,4,row[45]),
							mdb.MakeInParam("@click",SqlDbType.Int,4,row[46]),
							mdb.MakeInParam("@newImageVar",SqlDbType.VarChar,100,row[47]),
							mdb.MakeInParam("@topImageVar",SqlDbType.VarChar,100,row[48]),
							mdb.MakeInParam("@showTopMoreInfo",SqlDbType.Int,4,row[49]),
							mdb.MakeInParam("@topMoreInfoImageVar",SqlDbType.VarChar,100,row[50]),
							mdb.MakeInParam("@showBottomMoreInfo",SqlDbType.Int,4,row[51]),
							mdb.MakeInParam("@bottomMoreInfoImageVar",SqlDbType.VarChar,100,row[52]),
                            mdb.MakeInParam("@hotImageVar",SqlDbType.VarChar,100,row[53]),
                            mdb.MakeInParam("@zdyName",SqlDbType.VarChar,4000,row[54]),
                            mdb.MakeInParam("@artCode",SqlDbType.VarChar,100,row[55]),
                            mdb.MakeInParam("@artStyle",SqlDbType.VarChar,4000,row[56]),
                            mdb.MakeInParam("@artState",SqlDbType.Int,4,row[57]),
                            mdb.MakeInParam("@isSystem",SqlDbType.Int,4,row[58])
			};
			// A zero key inserts a template; any other key updates it through
			// UpDateArtDesignTemplate.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertArtDesignTemplate",parms);
			}
			else
			{
				mdb.RunProc("UpDateArtDesignTemplate",parms);
			}
		}
		#endregion
		#region 弹出窗口
		/// <summary>
		///  弹出窗口
		/// </summary>
		/// <param name="row"></param>
		public void popWindow(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Fifteen columns in order; @content is NText and @updateTime DateTime.
			SqlParameter[] parms=new SqlParameter[15]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@title",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@content",SqlDbType.NText,1073741823,row[2]),
							mdb.MakeInParam("@ordering",SqlDbType.Int,4,row[3]),
							mdb.MakeInParam("@popDay",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@passed",SqlDbType.Int,4,row[5]),
							mdb.MakeInParam("@popLocation",SqlDbType.VarChar,100,row[6]),
							mdb.MakeInParam("@width",SqlDbType.Int,4,row[7]),
							mdb.MakeInParam("@height",SqlDbType.Int,4,row[8]),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,row[9]),
							mdb.MakeInParam("@gate",SqlDbType.Int,4,row[10]),
							mdb.MakeInParam("@userId",SqlDbType.Int,4,row[11]),
							mdb.MakeInParam("@updateTime",SqlDbType.DateTime,8,row[12]),
							mdb.MakeInParam("@updateIp",SqlDbType.VarChar,100,row[13]),
							mdb.MakeInParam("@isTop",SqlDbType.Int,4,row[14])
			};
			// The zero-key test picks InsertpopWindow or UpDatePopWindow.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertpopWindow",parms);
			}
			else
			{
				mdb.RunProc("UpDatePopWindow",parms);
			}
		}
		#endregion
		#region 菜单设置
		/// <summary>
		/// 菜单设置
		/// </summary>
		/// <param name="row"></param>
		public void menuSet(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Columns 0 to 26 map in order, column 27 is not sent, and 28 to 31 feed rowNum,
			// fontWeight, subMenuFontSize and the Text @menulist.
			SqlParameter[] parms=new SqlParameter[31]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@name",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@bgPic",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@backGroundPic",SqlDbType.VarChar,100,row[3]),
							mdb.MakeInParam("@width",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@effect",SqlDbType.VarChar,100,row[5]),
							mdb.MakeInParam("@BackgroundColor",SqlDbType.VarChar,100,row[6]),
							mdb.MakeInParam("@SelectedColor",SqlDbType.VarChar,100,row[7]),
							mdb.MakeInParam("@OuterHighlightColor",SqlDbType.VarChar,100,row[8]),
							mdb.MakeInParam("@InnerShadowColor",SqlDbType.VarChar,100,row[9]),
							mdb.MakeInParam("@InnerHighlightColor",SqlDbType.VarChar,100,row[10]),
							mdb.MakeInParam("@OuterShadowColor",SqlDbType.VarChar,100,row[11]),
							mdb.MakeInParam("@SelectedTextColor",SqlDbType.VarChar,100,row[12]),
							mdb.MakeInParam("@fontSize",SqlDbType.VarChar,100,row[13]),
							mdb.MakeInParam("@fontColor",SqlDbType.VarChar,100,row[14]),
							mdb.MakeInParam("@direction",SqlDbType.VarChar,100,row[15]),
							mdb.MakeInParam("@menuDirection",SqlDbType.VarChar,100,row[16]),
							mdb.MakeInParam("@itemBgPic",SqlDbType.VarChar,100,row[17]),
							mdb.MakeInParam("@itemIconWidth",SqlDbType.Int,4,row[18]),
							mdb.MakeInParam("@itemIconHeight",SqlDbType.Int,4,row[19]),
							mdb.MakeInParam("@itemIconRightWidth",SqlDbType.Int,4,row[20]),
							mdb.MakeInParam("@PaddingLeft",SqlDbType.Int,4,row[21]),
							mdb.MakeInParam("@DividerHeight",SqlDbType.Int,4,row[22]),
							mdb.MakeInParam("@DividerColor",SqlDbType.VarChar,100,row[23]),
							mdb.MakeInParam("@DividerImageAlignment",SqlDbType.VarChar,100,row[24]),
							mdb.MakeInParam("@MenuShow",SqlDbType.Int,4,row[25]),
							mdb.MakeInParam("@adminId",SqlDbType.Int,4,row[26]),
							mdb.MakeInParam("@rowNum",SqlDbType.Int,4,row[28]),
							mdb.MakeInParam("@fontWeight",SqlDbType.VarChar,100,row[29]),
							mdb.MakeInParam("@subMenuFontSize",SqlDbType.VarChar,100,row[30]),
                            mdb.MakeInParam("@menulist",SqlDbType.Text,1073741823,row[31])
			};
			// Zero key inserts the menu settings; any other key updates them.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertMenuSet",parms);
			}
			else
			{
				mdb.RunProc("UpDateMenuSet",parms);
			}
		}
		#endregion
		#region 横幅管理
		/// <summary>
		///  横幅管理
		/// </summary>
		/// <param name="row"></param>
		public void Banner(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Ten columns in order, the last four being int flags and the admin id.
			SqlParameter[] parms=new SqlParameter[10]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@name",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@explain",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@material",SqlDbType.VarChar,100,row[3]),
							mdb.MakeInParam("@background",SqlDbType.VarChar,100,row[4]),
							mdb.MakeInParam("@url",SqlDbType.VarChar,100,row[5]),
							mdb.MakeInParam("@notInRandom",SqlDbType.Int,4,row[6]),
							mdb.MakeInParam("@grouping",SqlDbType.Int,4,row[7]),
							mdb.MakeInParam("@isSystem",SqlDbType.Int,4,row[8]),
							mdb.MakeInParam("@adminId",SqlDbType.Int,4,row[9])
			};
			// A key of 0 adds a banner through InsertBanner; any other key updates it.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertBanner",parms);
			}
			else
			{
				mdb.RunProc("UpDateBanner",parms);
			}
		}
		#endregion
		#region 网上报名字段表
		/// <summary>
		///  网上报名字段表
		/// </summary>
		/// <param name="row"></param>
		public void SignUpField(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Eleven columns in order: key, name and type as VarChar(50), int size, display name,
			// display type, display value and comments, then three int flags.
			SqlParameter[] parms=new SqlParameter[11]{
							mdb.MakeInParam("@PkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@Name",SqlDbType.VarChar,50,row[1]),
							mdb.MakeInParam("@Type",SqlDbType.VarChar,50,row[2]),
							mdb.MakeInParam("@Size",SqlDbType.Int,4,row[3]),
							mdb.MakeInParam("@ShowName",SqlDbType.VarChar,500,row[4]),
							mdb.MakeInParam("@ShowType",SqlDbType.VarChar,250,row[5]),
							mdb.MakeInParam("@ShowValue",SqlDbType.VarChar,1024,row[6]),
							mdb.MakeInParam("@ShowComments",SqlDbType.VarChar,1024,row[7]),
							mdb.MakeInParam("@AllowNull",SqlDbType.Int,4,row[8]),
							mdb.MakeInParam("@IsSystem",SqlDbType.Int,4,row[9]),
							mdb.MakeInParam("@IsOnly",SqlDbType.Int,4,row[10])
			};
			// Zero key inserts the field definition; any other key updates it through
			// UpdateSignUpField.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertSignUpField",parms);
			}
			else
			{
				mdb.RunProc("UpdateSignUpField",parms);
			}
		}
		#endregion
		#region 网上报名关系表
		/// <summary>
		///  网上报名关系表
		/// </summary>
		/// <param name="row"></param>
		public void SignUpRelation(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Three columns: key, class id and a VarChar(100) table name.
			SqlParameter[] parms=new SqlParameter[3]{
							mdb.MakeInParam("@PkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@BigClassId",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@TableName",SqlDbType.VarChar,100,row[2])
			};
			// A zero key inserts the relation; any other key updates it.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertSignUpRelation",parms);
			}
			else
			{
				mdb.RunProc("UpdateSignUpRelation",parms);
			}
		}
		#endregion
		#region 网上报名表
		/// <summary>
		///  网上报名表
		/// </summary>
		/// <param name="row"></param>
		public void SignUpBuildField(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Built by index assignment rather than an initializer. All fourteen slots are filled
			// from columns 0 to 13 before the call, so none is left null.
			SqlParameter[] parms=new SqlParameter[14];

			parms[0]=mdb.MakeInParam("@PkId",SqlDbType.Int,4,row[0]);
			parms[1]=mdb.MakeInParam("@TableName",SqlDbType.VarChar,100,row[1]);
			parms[2]=mdb.MakeInParam("@Name",SqlDbType.VarChar,50,row[2]);
			parms[3]=mdb.MakeInParam("@Type",SqlDbType.VarChar,50,row[3]);
			parms[4]=mdb.MakeInParam("@Size",SqlDbType.Int,4,row[4]);
			parms[5]=mdb.MakeInParam("@ShowName",SqlDbType.VarChar,500,row[5]);
			parms[6]=mdb.MakeInParam("@ShowType",SqlDbType.VarChar,250,row[6]);
			parms[7]=mdb.MakeInParam("@ShowValue",SqlDbType.VarChar,1024,row[7]);
			parms[8]=mdb.MakeInParam("@ShowComments",SqlDbType.VarChar,1024,row[8]);
			parms[9]=mdb.MakeInParam("@AllowNull",SqlDbType.Int,4,row[9]);
			parms[10]=mdb.MakeInParam("@IsSystem",SqlDbType.Int,4,row[10]);
			parms[11]=mdb.MakeInParam("@IsOnly",SqlDbType.Int,4,row[11]);
			parms[12]=mdb.MakeInParam("@IsAddMark",SqlDbType.Int,4,row[12]);
			parms[13]=mdb.MakeInParam("@AddMarkField",SqlDbType.VarChar,50,row[13]);
			
			// A key of 0 inserts through InsertSignUpBuildField; any other key updates through
			// UpdateSignUpBuildField.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertSignUpBuildField",parms);
			}
			else
			{
				mdb.RunProc("UpdateSignUpBuildField",parms);
			}
		}
		#endregion
		#region 单位信息
		/// <summary>
		///  单位信息
		/// </summary>
		/// <param name="row"></param>
		public void unitInfo(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Eleven VarChar(100) text columns after the key, from the site name to versionId.
			SqlParameter[] parms=new SqlParameter[11]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@siteName",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@siteUrl",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@unitName",SqlDbType.VarChar,100,row[3]),
							mdb.MakeInParam("@unitAddress",SqlDbType.VarChar,100,row[4]),
							mdb.MakeInParam("@Phone",SqlDbType.VarChar,100,row[5]),
							mdb.MakeInParam("@mailName",SqlDbType.VarChar,100,row[6]),
							mdb.MakeInParam("@mail",SqlDbType.VarChar,100,row[7]),
							mdb.MakeInParam("@copyright",SqlDbType.VarChar,100,row[8]),
							mdb.MakeInParam("@version",SqlDbType.VarChar,100,row[9]),
							mdb.MakeInParam("@versionId",SqlDbType.VarChar,100,row[10])
			};
			// No insert branch: UpDateUnitInfo runs for any key, including 0.
			mdb.RunProc("UpDateUnitInfo",parms);
		}
		#endregion
		#region 资源库模版表
		/// <summary>
		/// 资源库模版表
		/// </summary>
		/// <param name="row"></param>
		public void librariesTemplate(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// @library is Text with size 1073741823; columns 0 to 3 in order.
			SqlParameter[] parms=new SqlParameter[4]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@name",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@library",SqlDbType.Text,1073741823,row[2]),
							mdb.MakeInParam("@adminId",SqlDbType.Int,4,row[3])
			};
			// Zero key inserts the template; any other key updates it.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertlibrariesTemplate",parms);
			}
			else
			{
				mdb.RunProc("UpDatelibrariesTemplate",parms);
			}
		}
		#endregion
		#region 站点统计表更新
		/// <summary>
		///站点统计表更新
		/// </summary>
		public static void stat()
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// An empty parameter array, so UpDateStat is called with no arguments; the method is
			// static because it needs nothing from a row.
			SqlParameter[] parms=new SqlParameter[0]{
			};
			mdb.RunProc("UpDateStat",parms);
		}
		#endregion
		#region 人员介绍表
		/// <summary>
		///  人员介绍表
		/// </summary>
		/// <param name="row"></param>
		public void people(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Column 11 is skipped; columns 12 to 20 feed updateIp through gate, and @introduce is
			// NText.
			SqlParameter[] parms=new SqlParameter[20]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@introduceType",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@name",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@sex",SqlDbType.VarChar,10,row[3]),
							mdb.MakeInParam("@department",SqlDbType.VarChar,100,row[4]),
							mdb.MakeInParam("@pic",SqlDbType.VarChar,100,row[5]),
							mdb.MakeInParam("@introduce",SqlDbType.NText,1073741823,row[6]),
							mdb.MakeInParam("@honorType",SqlDbType.VarChar,100,row[7]),
							mdb.MakeInParam("@honorGrade",SqlDbType.VarChar,100,row[8]),
							mdb.MakeInParam("@ordering",SqlDbType.Int,4,row[9]),
							mdb.MakeInParam("@userId",SqlDbType.Int,4,row[10]),
							mdb.MakeInParam("@updateIp",SqlDbType.VarChar,100,row[12]),
							mdb.MakeInParam("@isTop",SqlDbType.Int,4,row[13]),
							mdb.MakeInParam("@passed",SqlDbType.Int,4,row[14]),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,row[15]),
							mdb.MakeInParam("@menuId",SqlDbType.Int,4,row[16]),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,row[17]),
							mdb.MakeInParam("@width",SqlDbType.Int,4,row[18]),
							mdb.MakeInParam("@height",SqlDbType.Int,4,row[19]),
							mdb.MakeInParam("@gate",SqlDbType.Int,4,row[20])
			};
			// A zero key adds a person record; any other key updates it through UpDatePeople.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertPeople",parms);
			}
			else
			{
				mdb.RunProc("UpDatePeople",parms);
			}
		}
		#endregion
		#region 公告栏表
		/// <summary>
		///  公告栏表
		/// </summary>
		/// <param name="row"></param>
		public void board(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Sixteen columns 0 to 15 in order; @boardContent is NText and @name VarChar(500).
			SqlParameter[] parms=new SqlParameter[16]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@name",SqlDbType.VarChar,500,row[1]),
							mdb.MakeInParam("@boardContent",SqlDbType.NText,1073741823,row[2]),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,row[3]),
							mdb.MakeInParam("@ordering",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@IsTop",SqlDbType.Int,4,row[5]),
							mdb.MakeInParam("@showDay",SqlDbType.Int,4,row[6]),
							mdb.MakeInParam("@gate",SqlDbType.Int,4,row[7]),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,row[8]),
							mdb.MakeInParam("@userId",SqlDbType.Int,4,row[9]),
							mdb.MakeInParam("@updateIp",SqlDbType.VarChar,100,row[10]),
							mdb.MakeInParam("@updateTime",SqlDbType.DateTime,8,row[11]),
							mdb.MakeInParam("@passed",SqlDbType.Int,4,row[12]),
							mdb.MakeInParam("@isDuplicated",SqlDbType.Int,4,row[13]),
							mdb.MakeInParam("@duplicateFrom",SqlDbType.VarChar,100,row[14]),
							mdb.MakeInParam("@duplicatedPkId",SqlDbType.Int,4,row[15])
			};
			// A zero key inserts a notice; any other key updates it.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertBoard",parms);
			}
			else
			{
				mdb.RunProc("UpDateBoard",parms);
			}
		}
        #region 返回pkId
        public void board(DataRow row, ref int pkId)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			SqlParameter[] parms=new SqlParameter[16]{
							mdb.MakeOutParam("@pkId",SqlDbType.Int,4),
							mdb.MakeInParam("@name",SqlDbType.VarChar,500,row[1]),
							mdb.MakeInParam("@boardContent",SqlDbType.NText,1073741823,row[2]),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,row[3]),
							mdb.MakeInParam("@ordering",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@IsTop",SqlDbType.Int,4,row[5]),
							mdb.MakeInParam("@showDay",SqlDbType.Int,4,row[6]),
							mdb.MakeInParam("@gate",SqlDbType.Int,4,row[7]),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,row[8]),
							mdb.MakeInParam("@userId",SqlDbType.Int,4,row[9]),
							mdb.MakeInParam("@updateIp",SqlDbType.VarChar,100,row[10]),
							mdb.MakeInParam("@updateTime",SqlDbType.DateTime,8,row[11]),
							mdb.MakeInParam("@passed",SqlDbType.Int,4,row[12]),
							mdb.MakeInParam("@isDuplicated",SqlDbType.Int,4,row[13]),
							mdb.MakeInParam("@duplicateFrom",SqlDbType.VarChar,100,row[14]),
							mdb.MakeInParam("@duplicatedPkId",SqlDbType.Int,4,row[15])
			};
			mdb.RunProc("InsertBoard",parms);
			// Unboxes the output directly, so a DBNull value throws InvalidCastException.
			pkId=(int)parms[0].Value;
		}
        #endregion
		#endregion
		#region 评论表
		/// <summary>
		///  评论表
		/// </summary>
		/// <param name="row"></param>
		public void review(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Ten columns in order. @userPhoto is NVarChar(100), the only short Unicode text
			// parameter in the file besides the message-forward name and system-parameter values.
			SqlParameter[] parms=new SqlParameter[10]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@newsId",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@name",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@content",SqlDbType.NText,1073741823,row[3]),
							mdb.MakeInParam("@title",SqlDbType.VarChar,100,row[4]),
							mdb.MakeInParam("@updateTime",SqlDbType.DateTime,8,row[5]),
							mdb.MakeInParam("@ipAddress",SqlDbType.VarChar,100,row[6]),
							mdb.MakeInParam("@gradeId",SqlDbType.Int,4,row[7]),
							mdb.MakeInParam("@passed",SqlDbType.Int,4,row[8]),
                            mdb.MakeInParam("@userPhoto",SqlDbType.NVarChar,100,row[9])
			};
			// A zero key adds a review; any other key updates it through UpDateReview.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertReview",parms);
			}
			else
			{
				mdb.RunProc("UpDateReview",parms);
			}
		}
		#endregion
		#region 备份信息表
		/// <summary>
		///  备份信息表
		/// </summary>
		/// <param name="row"></param>
		public void BackupInfo(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Seven columns in order; @remark allows 1000 characters and @type is int.
			SqlParameter[] parms=new SqlParameter[7]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@name",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@zipName",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@updateTime",SqlDbType.DateTime,8,row[3]),
							mdb.MakeInParam("@isSystem",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@remark",SqlDbType.VarChar,1000,row[5]),
							mdb.MakeInParam("@type",SqlDbType.Int,4,row[6])
			};
			// A zero key records a new backup; any other key updates it.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertBackupInfo",parms);
			}
			else
			{
				mdb.RunProc("UpDateBackupInfo",parms);
			}
		}
		#endregion
		#region 问卷调查表
		/// <summary>
		/// 问卷调查表
		/// </summary>
		/// <param name="row"></param>
		public void Resear(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Six columns: key, title, name, a counter and the class and menu ids.
			SqlParameter[] parms=new SqlParameter[6]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@title",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@name",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@counter",SqlDbType.Int,4,row[3]),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@menuId",SqlDbType.Int,4,row[5])
			};
			// A zero key inserts through InsertResear; any other key updates through UpDateResear.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertResear",parms);
			}
			else
			{
				mdb.RunProc("UpDateResear",parms);
			}
		}
		#endregion
        #region 按问卷提取
        /// <summary>
        /// Overload by signature with no row: UpdateResearByTitle gets the title and class id, so
        /// the target is chosen by title and class, not by key.
        /// </summary>
        public void Resear(string title,int bigClassId)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            SqlParameter[] parms = new SqlParameter[2]{
							mdb.MakeInParam("@title",SqlDbType.VarChar,100,title),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,bigClassId)
			};
            mdb.RunProc("UpdateResearByTitle", parms);
        }
        #endregion
		#region 报名表(动态建表)
		/// <summary>
		/// 报名表
		/// </summary>
		/// <param name="row"></param>
		public void SignUpTable(DataRow row,string tableName)
		{
			// tableName selects the stored field list. row must hold PkId in column 0, then one
			// column per field in that list's order; fields Name then Age mean row[1] is Name and
			// row[2] is Age.
			ModifyDataBase mdb=new ModifyDataBase();
			GetData gd=new GetData();
			// The field list is read here and again inside ReturnInsertStr or ReturnUpdateStr.
			// Both reads must return the same fields so every @name in the generated SQL has a
			// parameter, and the first read alone decides which row column feeds which parameter.
			DataSet tempDs=gd.SignUpBuildFieldByTableName(tableName);
			int colCount=tempDs.Tables[0].Rows.Count;
			// One slot per field plus one for @PkId, so three fields give an array of four.
			SqlParameter[] parms=new SqlParameter[colCount+1];

			int defCol=0;
			parms[defCol]=mdb.MakeInParam("@PkId",SqlDbType.Int,4,row[0]);
			foreach(DataRow dr in tempDs.Tables[0].Rows)
			{
				string nameStr=dr["Name"].ToString();
				string typeStr=dr["Type"].ToString();
				// Convert.ToInt32 throws FormatException if the stored Size text isn't a whole
				// number. The size is applied only to varchar fields; datetime and int use 8 and
				// 4.
				int sizeStr=System.Convert.ToInt32(dr["Size"].ToString());
				// The type text is lowercased, so VARCHAR or DateTime also match. Only varchar,
				// datetime and int add a parameter; any other type string adds none for that
				// field.
				switch(typeStr.ToLower())
				{
					case "varchar":
						parms[defCol+1]=mdb.MakeInParam("@"+nameStr,SqlDbType.VarChar,sizeStr,row[defCol+1]);
						break;
					case "datetime":
						parms[defCol+1]=mdb.MakeInParam("@"+nameStr,SqlDbType.DateTime,8,row[defCol+1]);
						break;
					case "int":
						parms[defCol+1]=mdb.MakeInParam("@"+nameStr,SqlDbType.Int,4,row[defCol+1]);
						break;
				}
				// defCol counts the fields seen, so field k (from 0) goes to parms[k+1] and reads
				// row[k+1], keeping index 0 for the key.
				defCol++;
							
			}
							
			// Like the stored-procedure methods, (int)row[0] needs a boxed Int32 in column 0.
			if((int)row[0]==0)
			{
				// A zero key runs the generated INSERT, which lists only the field columns, so
				// PkId gets no value from this statement. Any other key runs the UPDATE, whose
				// WHERE clause uses @PkId.
				mdb.RunProcForText(ReturnInsertStr(tableName),parms);
			}
			else
			{
				mdb.RunProcForText(ReturnUpdateStr(tableName),parms);
			}
		}

		private string ReturnInsertStr(string tableName)
		{
			StringBuilder strB=new StringBuilder();
			GetData gd=new GetData();
			DataSet tempDs=gd.SignUpBuildFieldByTableName(tableName);
			strB.Append("insert into ").Append(tableName).Append(" (");
			int defFlag=0;
			foreach(DataRow dr in tempDs.Tables[0].Rows)
			{
				// defFlag only tells the first name from the rest, so commas go between names and
				// never before the first.
				if(defFlag==0)
				{
					strB.Append(dr["Name"].ToString());
				}
				else
				{
					strB.Append(",").Append(dr["Name"].ToString());
				}
				defFlag++;
			}
			// The second pass walks the same rows, so the parameter names come out in the same
			// order as the column list.
			strB.Append(") values (");
			defFlag=0;
			foreach(DataRow dr in tempDs.Tables[0].Rows)
			{
				if(defFlag==0)
				{
					strB.Append("@").Append(dr["Name"].ToString());
				}
				else
				{
					strB.Append(",").Append("@").Append(dr["Name"].ToString());
				}
				defFlag++;
			}
			strB.Append(")");
			return strB.ToString();
		}
		private string ReturnUpdateStr(string tableName)
		{
			StringBuilder strB=new StringBuilder();
			GetData gd=new GetData();
			DataSet tempDs=gd.SignUpBuildFieldByTableName(tableName);
			strB.Append("update ").Append(tableName).Append(" set ");
			int defFlag=0;
			foreach(DataRow dr in tempDs.Tables[0].Rows)
			{
				if(defFlag==0)
				{
					strB.Append(dr["Name"].ToString()).Append("=@").Append(dr["Name"].ToString());
				}
				else
				{
					strB.Append(",").Append(dr["Name"].ToString()).Append("=@").Append(dr["Name"].ToString());
				}
				defFlag++;
			}
			// The key column is matched by the @PkId parameter that SignUpTable always places at
			// index 0.
			strB.Append(" where PkId=@PkId");
			return strB.ToString();
		}
		#endregion
		#region 投稿表(2006-3-19修改)
		/// <summary>
		///  投稿表
		/// </summary>
		/// <param name="sc"></param>
		public void siteContribute(SiteContribute sc)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Reads a SiteContribute model instead of a row, so the values come from typed
			// properties. Eighteen parameters: @content is NText, @auditRemark Text, and @newsId
			// and @originalNewsId are int.
			SqlParameter[] parms=new SqlParameter[18]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,sc.PkId),
							mdb.MakeInParam("@intactTitle",SqlDbType.VarChar,100,sc.IntactTitle),
							mdb.MakeInParam("@Author",SqlDbType.VarChar,100,sc.Author),
							mdb.MakeInParam("@AuthorMail",SqlDbType.VarChar,100,sc.AuthorMail),
							mdb.MakeInParam("@CopyFrom",SqlDbType.VarChar,100,sc.CopyFrom),
							mdb.MakeInParam("@copyFromLink",SqlDbType.VarChar,100,sc.CopyFromLink),
							mdb.MakeInParam("@about",SqlDbType.VarChar,100,sc.About),
							mdb.MakeInParam("@pageType",SqlDbType.Int,4,sc.PageType),
							mdb.MakeInParam("@autoPageCharNum",SqlDbType.Int,4,sc.AutoPageCharNum),
							mdb.MakeInParam("@content",SqlDbType.NText,1073741823,sc.Content),
							mdb.MakeInParam("@updateTime",SqlDbType.DateTime,8,sc.UpdateTime),
							mdb.MakeInParam("@state",SqlDbType.Int,4,sc.State),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,sc.BigClassId),
							mdb.MakeInParam("@updateIp",SqlDbType.VarChar,100,sc.UpdateIp),
							mdb.MakeInParam("@auditRemark",SqlDbType.Text,1073741823,sc.AuditRemark),
							mdb.MakeInParam("@userName",SqlDbType.VarChar,100,sc.UserName),
			                mdb.MakeInParam("@newsId",SqlDbType.Int,4,sc.NewsId),
			                mdb.MakeInParam("@originalNewsId",SqlDbType.Int,4,sc.OriginalNewsId)
			};
			// The key test reads sc.PkId, so no cast of a row cell is involved here.
			if(sc.PkId==0)
			{
				mdb.RunProc("InsertSiteContribute",parms);
			}
			else
			{
				mdb.RunProc("UpdateSiteContribute",parms);
			}
		}
		/// <summary>
		/// 投稿表
		/// </summary>
		/// <param name="row"></param>
		public void siteContribute(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Same eighteen parameters as the model overload, taken from columns 0 to 17 in the
			// same order.
			SqlParameter[] parms=new SqlParameter[18]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@intactTitle",SqlDbType.VarChar,100,row[1]),
							mdb.MakeInParam("@Author",SqlDbType.VarChar,100,row[2]),
							mdb.MakeInParam("@AuthorMail",SqlDbType.VarChar,100,row[3]),
							mdb.MakeInParam("@CopyFrom",SqlDbType.VarChar,100,row[4]),
							mdb.MakeInParam("@copyFromLink",SqlDbType.VarChar,100,row[5]),
							mdb.MakeInParam("@about",SqlDbType.VarChar,100,row[6]),
							mdb.MakeInParam("@pageType",SqlDbType.Int,4,row[7]),
							mdb.MakeInParam("@autoPageCharNum",SqlDbType.Int,4,row[8]),
							mdb.MakeInParam("@content",SqlDbType.NText,1073741823,row[9]),
							mdb.MakeInParam("@updateTime",SqlDbType.DateTime,8,row[10]),
							mdb.MakeInParam("@state",SqlDbType.Int,4,row[11]),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,row[12]),
							mdb.MakeInParam("@updateIp",SqlDbType.VarChar,100,row[13]),
							mdb.MakeInParam("@auditRemark",SqlDbType.Text,1073741823,row[14]),
							mdb.MakeInParam("@userName",SqlDbType.VarChar,100,row[15]),
							mdb.MakeInParam("@newsId",SqlDbType.Int,4,row[16]),
			                mdb.MakeInParam("@originalNewsId",SqlDbType.Int,4,row[17])
			};
			// This overload needs a boxed Int32 in column 0, unlike the model one.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertSiteContribute",parms);
			}
			else
			{
				mdb.RunProc("UpdateSiteContribute",parms);
			}
		}
		#endregion
		#region 保存栏目所属投稿分类设置
		/// <summary>
		/// 保存栏目所属投稿分类设置
		/// </summary>
		/// <param name="row"></param>
		public void ContributeClass(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Three int columns: key, contribution class id and class id.
			SqlParameter[] parms=new SqlParameter[3]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@contributeClassId",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,row[2])
			};
			// Insert-only: a non-zero key leaves the method without any database call.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertContributeClass",parms);
			}
		}
		#endregion
		#region 大类隶属关系
		/// <summary>
		/// 大类隶属关系
		/// </summary>
		/// <param name="row"></param>
		public void BigClassAssociation(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Four int columns: key, menu id, the related class id and this class's id.
			SqlParameter[] parms=new SqlParameter[4]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@menuId",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,row[2]),
							mdb.MakeInParam("@thisBigClassId",SqlDbType.Int,4,row[3])
			};
			// Only new associations (key 0) are written; an existing key does nothing.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertBigClassAssociation",parms);
			}
		}
		#endregion
		#region 保存栏目所属投稿分类设置
		/// <summary>
		/// 保存栏目所属投稿分类设置
		/// </summary>
		/// <param name="row"></param>
		public void SiteContributeClass(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Two int columns: key and class id.
			SqlParameter[] parms=new SqlParameter[2]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,row[1])
			};
			// Insert-only, like ContributeClass: a non-zero key makes no call.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertSiteContributeClass",parms);
			}
		}
		#endregion
		#region 数据检索表
		/// <summary>
		/// 数据检索表
		/// </summary>
		/// <param name="row"></param>
		public void UpdateInfoSearch(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Always an update, with no zero-key test. @Memo is NText declared with size 0, and
			// the condition and field-list strings allow 1500 to 2000 characters.
			SqlParameter[] parms=new SqlParameter[10]{
														 mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
														 mdb.MakeInParam("@MenuID",SqlDbType.Int,4,row[1]),
														 mdb.MakeInParam("@BigClassID",SqlDbType.Int,4,row[2]),
														 mdb.MakeInParam("@Condition",SqlDbType.VarChar,1500,row[3]),
														 mdb.MakeInParam("@WhereCondition",SqlDbType.VarChar,1500,row[4]),
														 mdb.MakeInParam("@FieldList",SqlDbType.VarChar,2000,row[5]),
														 mdb.MakeInParam("@Result",SqlDbType.VarChar,2000,row[6]),
														 mdb.MakeInParam("@TableName",SqlDbType.VarChar,255,row[7]),
														 mdb.MakeInParam("@Memo",SqlDbType.NText,0,row[8]),
														 mdb.MakeInParam("@NewsID",SqlDbType.Int ,4,row[9])
			};
			mdb.RunProc("UpdateInfoSearch",parms);
		}
		/// <summary>
		/// 数据检索表
		/// </summary>
		/// <param name="row"></param>
		public int InsertInfoSearch(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Insert counterpart of UpdateInfoSearch with @pkId as an output; row[0] is not read.
			SqlParameter[] parms=new SqlParameter[10]{
							mdb.MakeOutParam("@pkId",SqlDbType.Int,4),
														 mdb.MakeInParam("@MenuID",SqlDbType.Int,4,row[1]),
														 mdb.MakeInParam("@BigClassID",SqlDbType.Int,4,row[2]),
														 mdb.MakeInParam("@Condition",SqlDbType.VarChar,1500,row[3]),
														 mdb.MakeInParam("@WhereCondition",SqlDbType.VarChar,1500,row[4]),
														 mdb.MakeInParam("@FieldList",SqlDbType.VarChar,2000,row[5]),
														 mdb.MakeInParam("@Result",SqlDbType.VarChar,2000,row[6]),
														 mdb.MakeInParam("@TableName",SqlDbType.VarChar,255,row[7]),
														 mdb.MakeInParam("@Memo",SqlDbType.NText,0,row[8]),
														 mdb.MakeInParam("@NewsID",SqlDbType.Int ,4,row[9])
														 
			};
			mdb.RunProc("InsertInfoSearch",parms);
			// Returns the new key by direct cast, which throws InvalidCastException if the
			// procedure leaves the output as DBNull.
			return (int)parms[0].Value;
		}
		#endregion
		#region 注册表列表
		/// <summary>
		/// 注册表列表
		/// </summary>
		/// <param name="row"></param>
		public void RegServiceList(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Six columns: key, service id, a VarChar(250) code, an int flag and two DateTime
			// values.
			SqlParameter[] parms=new SqlParameter[6]{
						mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
						mdb.MakeInParam("@serviceId",SqlDbType.Int,4,row[1]),
						mdb.MakeInParam("@regServiceCode",SqlDbType.VarChar,250,row[2]),
						mdb.MakeInParam("@isAllowService",SqlDbType.Int,4,row[3]),
						mdb.MakeInParam("@regTime",SqlDbType.DateTime,8,row[4]),
						mdb.MakeInParam("@auditTime",SqlDbType.DateTime,8,row[5]),
			};
			// A zero key inserts through InsertRegServiceList; any other key updates the entry.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertRegServiceList",parms);
			}
			else
			{
				mdb.RunProc("UpdateRegServiceList",parms);
			}
		}
		#endregion
		#region 保存栏目所属注册
		/// <summary>
		/// 保存栏目所属投稿分类设置
		/// </summary>
		/// <param name="row"></param>
		public void ServiceClass(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Three int columns: key, class id and the registered-service id.
			SqlParameter[] parms=new SqlParameter[3]{
														mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@regServiceListId",SqlDbType.Int,4,row[2])
			};
			// Unlike ContributeClass, a non-zero key here does update, through UpdateServiceClass.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertServiceClass",parms);
			}
			else
			{
				mdb.RunProc("UpdateServiceClass",parms);
			}
		}
		#endregion
		#region 动态建表
		/// <summary>
		/// 插入动态表
		/// </summary>
		/// <param name="dynamicTable"></param>
		public int DynamicTableInsert(DataAccess.Model.DynamicTable dynamicTable)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// @CreateTable carries up to 6000 VarChar characters of text taken from the model;
			// @PkId is an output.
			SqlParameter[] parms=new SqlParameter[3]{
														mdb.MakeOutParam("@PkId",SqlDbType.Int,4),
														mdb.MakeInParam("@TableName",SqlDbType.VarChar,255,dynamicTable.TableName),
														mdb.MakeInParam("@CreateTable",SqlDbType.VarChar,6000,dynamicTable.CreateTable)
							};
			mdb.RunProc("DynamicTableInsert",parms);
			int pkId=0;
			// TryParse on the output gives 0 when the value isn't an integer, so 0 is the result
			// to check for.
			int.TryParse(parms[0].Value.ToString(),out pkId);
			return pkId;
		}

		/// <summary>
		/// Deletes by key through DynamicTableDelete.
		/// </summary>
		public void DynamicTableDelete(int pkId)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			SqlParameter[] parms=new SqlParameter[1]{
														mdb.MakeInParam("@PkId",SqlDbType.Int,4,pkId)
													};
			mdb.RunProc("DynamicTableDelete",parms);
		}

		/// <summary>
		/// Overload that deletes by table name through a separate procedure,
		/// DynamicTableDeleteByTableName.
		/// </summary>
		public void DynamicTableDelete(string tableName)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			SqlParameter[] parms=new SqlParameter[1]{
														mdb.MakeInParam("@TableName",SqlDbType.VarChar,255,tableName)
													};
			mdb.RunProc("DynamicTableDeleteByTableName",parms);
		}

		/// <summary>
		/// Sends the model's key, name and creation text to DynamicTableUpdate; no insert branch.
		/// </summary>
		public void DynamicTableUpdate(DataAccess.Model.DynamicTable dynamicTable)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			SqlParameter[] parms=new SqlParameter[3]{
														mdb.MakeInParam("@PkId",SqlDbType.Int,4,dynamicTable.PkId),
														mdb.MakeInParam("@TableName",SqlDbType.VarChar,255,dynamicTable.TableName),
														mdb.MakeInParam("@CreateTable",SqlDbType.VarChar,6000,dynamicTable.CreateTable)
													};
			mdb.RunProc("DynamicTableUpdate",parms);
		}
		#endregion
		#region 投稿批复
		/// <summary>
		/// 投稿批复
		/// </summary>
		/// <param name="row"></param>
		public void ContributePostil(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Four columns: key, a VarChar(250) title, Text content declared with size 0, and an
			// int flag.
			SqlParameter[] parms=new SqlParameter[4]{
														mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
														mdb.MakeInParam("@title",SqlDbType.VarChar,250,row[1]),
														mdb.MakeInParam("@content",SqlDbType.Text,0,row[2]),
														mdb.MakeInParam("@isSystem",SqlDbType.Int,4,row[3])
													};
			// A zero key inserts the reply template; any other key updates it.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertContributePostil",parms);
			}
			else
			{
				mdb.RunProc("UpdateContributePostil",parms);
			}
		}
		#endregion
		#region 用户管理-用户申请
		/// <summary>
		/// 插入 
		/// </summary>
		/// <param name="userApply"></param>
		public int UserApplyInsert(DataAccess.Model.UserApply userApply)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Fourteen parameters. @AllowSendSms and @AllowSmsRemind go out as Bit, @UserName is
			// VarChar(20), @Password VarChar(18), and @Memo NText.
			SqlParameter[] parm=new SqlParameter[14]{
														mdb.MakeOutParam("@PkId",SqlDbType.Int,4),
														mdb.MakeInParam("@UnitName",SqlDbType.VarChar,150,userApply.UnitName),
														mdb.MakeInParam("@IBE",SqlDbType.VarChar,150,userApply.IBE),
														mdb.MakeInParam("@UserName",SqlDbType.VarChar,20,userApply.UserName),
														mdb.MakeInParam("@Password",SqlDbType.VarChar,18,userApply.Password),
														mdb.MakeInParam("@Province",SqlDbType.VarChar,150,userApply.Province),
														mdb.MakeInParam("@City",SqlDbType.VarChar,150,userApply.City),
														mdb.MakeInParam("@County",SqlDbType.VarChar,150,userApply.County),
														mdb.MakeInParam("@UnitType",SqlDbType.Int,4,userApply.UnitType),
														mdb.MakeInParam("@Phone",SqlDbType.VarChar,50,userApply.Phone),
														mdb.MakeInParam("@Email",SqlDbType.VarChar,80,userApply.Email),
														mdb.MakeInParam("@AllowSendSms",SqlDbType.Bit,1,userApply.AllowSendSms),
														mdb.MakeInParam("@AllowSmsRemind",SqlDbType.Bit,1,userApply.AllowSmsRemind),
														mdb.MakeInParam("@Memo",SqlDbType.NText,0,userApply.Memo)
													};
			mdb.RunProc("UserApplyInsert",parm);
			// Unboxes the output @PkId directly; a DBNull value throws InvalidCastException.
			return (int)parm[0].Value;
		}

		/// <summary>
		/// 修改状态 
		/// </summary>
		/// <param name="userApply"></param>
		public void UserApplyUpdate(DataAccess.Model.UserApply userApply)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Thirteen parameters, the insert's set minus @Password, so this call sends no
			// password. @PkId is an input naming the record.
			SqlParameter[] parm=new SqlParameter[13]{
														mdb.MakeInParam("@PkId",SqlDbType.Int,4,userApply.PkId),
														mdb.MakeInParam("@UnitName",SqlDbType.VarChar,150,userApply.UnitName),
														mdb.MakeInParam("@IBE",SqlDbType.VarChar,150,userApply.IBE),
														mdb.MakeInParam("@UserName",SqlDbType.VarChar,20,userApply.UserName),
														mdb.MakeInParam("@Province",SqlDbType.VarChar,150,userApply.Province),
														mdb.MakeInParam("@City",SqlDbType.VarChar,150,userApply.City),
														mdb.MakeInParam("@County",SqlDbType.VarChar,150,userApply.County),
														mdb.MakeInParam("@UnitType",SqlDbType.Int,4,userApply.UnitType),
														mdb.MakeInParam("@Phone",SqlDbType.VarChar,50,userApply.Phone),
														mdb.MakeInParam("@Email",SqlDbType.VarChar,80,userApply.Email),
														mdb.MakeInParam("@AllowSendSms",SqlDbType.Bit,1,userApply.AllowSendSms),
														mdb.MakeInParam("@AllowSmsRemind",SqlDbType.Bit,1,userApply.AllowSmsRemind),
														mdb.MakeInParam("@Memo",SqlDbType.NText,0,userApply.Memo)
													};
			mdb.RunProc("UserApplyUpdate",parm);
		}

		/// <summary>
		/// Deletes one application by key through UserApplyDelete.
		/// </summary>
		public void UserApplyDelete(int pkId)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			SqlParameter[] parm=new SqlParameter[1]{
														mdb.MakeInParam("@PkId",SqlDbType.Int,4,pkId)
													};
			mdb.RunProc("UserApplyDelete",parm);
		}
		#endregion
		#region 操作记录
		public void OperationLog(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Eight columns in order; @remark is Text with size 0 and @operationResult
			// VarChar(100).
			SqlParameter[] parms=new SqlParameter[8]{
														mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
														mdb.MakeInParam("@operation",SqlDbType.VarChar,255,row[1]),
														mdb.MakeInParam("@operationUserName",SqlDbType.VarChar,100,row[2]),
														mdb.MakeInParam("@operationIp",SqlDbType.VarChar,100,row[3]),
														mdb.MakeInParam("@operationTime",SqlDbType.DateTime,8,row[4]),
														mdb.MakeInParam("@remark",SqlDbType.Text,0,row[5]),
														mdb.MakeInParam("@type",SqlDbType.Int,4,row[6]),
														mdb.MakeInParam("@operationResult",SqlDbType.VarChar,100,row[7])
													};
			// Insert only: InsertOperationLog runs whatever column 0 holds, and that key is still
			// sent as @pkId.
			mdb.RunProc("InsertOperationLog",parms);
		}
		#endregion
		#region 问卷调查标题表
		/// <summary>
		///  问卷调查标题表更新
		/// </summary>
		public void WebResear(DateTime dt,int validDays,int IsAnonymity,int restrictObject,int restrictMode,int restrictTime,int IsVerify,string title,int bigClassId,int IsShow,int IsShowNumber)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// bigClassId is sent under the name @pkId, not @bigClassId. @gate is fixed at -1 and
			// @gradeId at 1 whatever the caller passes, and dt goes out as @generateDate.
			SqlParameter[] parms=new SqlParameter[13]{
                                                        mdb.MakeInParam("@pkId",SqlDbType.Int,4,bigClassId),
                                                        mdb.MakeInParam("@questionnaireSpecialName",SqlDbType.VarChar,1000,title),
                                                        mdb.MakeInParam("@validDays",SqlDbType.Int,4,validDays),
                                                        mdb.MakeInParam("@gate",SqlDbType.Int,4,-1),
                                                        mdb.MakeInParam("@gradeId",SqlDbType.Int,4,1),
                                                        mdb.MakeInParam("@IsAnonymity",SqlDbType.Int,4,IsAnonymity),
                                                        mdb.MakeInParam("@restrictObject",SqlDbType.Int,4,restrictObject),
                                                        mdb.MakeInParam("@restrictMode",SqlDbType.Int,4,restrictMode),
                                                        mdb.MakeInParam("@restrictTime",SqlDbType.Int,4,restrictTime),
                                                        mdb.MakeInParam("@IsVerify",SqlDbType.Int,4,IsVerify),
                                                        mdb.MakeInParam("@generateDate",SqlDbType.DateTime,8,dt),
                                                        mdb.MakeInParam("@IsShow",SqlDbType.Int,4,IsShow),
                                                        mdb.MakeInParam("@IsShowNumber",SqlDbType.Int,4,IsShowNumber)
                                                            };
				mdb.RunProc("UpdateWebResearByTitle",parms);
			
		}
		#endregion		
		#region WebResearAdd
		/// <summary>
		/// 问卷调查标题表
		/// </summary>
        public void WebResearAdd(DateTime dt, int validDays, int IsAnonymity, int restrictObject, int restrictMode, int restrictTime, int IsVerify, string title, int bigClassId, int IsShow, int IsShowNumber)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Same argument list as the update form above, but bigClassId goes out as @bigClassId,
			// with the same fixed @gate of -1 and @gradeId of 1.
			SqlParameter[] parms=new SqlParameter[13]{
                                                        mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,bigClassId),
                                                        mdb.MakeInParam("@questionnaireSpecialName",SqlDbType.VarChar,1000,title),
                                                        mdb.MakeInParam("@validDays",SqlDbType.Int,4,validDays),
                                                        mdb.MakeInParam("@gate",SqlDbType.Int,4,-1),
                                                        mdb.MakeInParam("@gradeId",SqlDbType.Int,4,1),
                                                        mdb.MakeInParam("@IsAnonymity",SqlDbType.Int,4,IsAnonymity),
                                                        mdb.MakeInParam("@restrictObject",SqlDbType.Int,4,restrictObject),
                                                        mdb.MakeInParam("@restrictMode",SqlDbType.Int,4,restrictMode),
                                                        mdb.MakeInParam("@restrictTime",SqlDbType.Int,4,restrictTime),
                                                        mdb.MakeInParam("@IsVerify",SqlDbType.Int,4,IsVerify),
                                                        mdb.MakeInParam("@generateDate",SqlDbType.DateTime,8,dt),
                                                        mdb.MakeInParam("@IsShow",SqlDbType.Int,4,IsShow),
                                                        mdb.MakeInParam("@IsShowNumber",SqlDbType.Int,4,IsShowNumber)
                                                            };
					// Always inserts; no key is passed, so the new record's key is not returned.
					mdb.RunProc("InsertWebResearByTitle",parms);
			
		}
		#endregion	
		#region WebResear
		/// <summary>
		///  问卷调查
		/// </summary>
		/// <param name="row"></param>
		public void WebResear(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Six columns: key, the questionnaire id, a VarChar(1000) question and three int
			// settings.
			SqlParameter[] parms=new SqlParameter[6]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@questionnaireSpecialId",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@questionName",SqlDbType.VarChar,1000,row[2]),
							mdb.MakeInParam("@NotNull",SqlDbType.Int,4,row[3]),
							mdb.MakeInParam("@optionsType",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@optionsCount",SqlDbType.Int,4,row[5])
			};
			// A zero key adds a question; any other key updates it through UpdateWebResear.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertWebResear",parms);
			}
			else
			{
				mdb.RunProc("UpdateWebResear",parms);
			}
		}
		#endregion
		#region 问卷调查选项表
		/// <summary>
		/// 问卷调查选项表
		/// </summary>
		/// <param name="row"></param>
		public void WebResearOptions(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Seven columns: key, question id, a text-box flag, option name, counter, picture flag
			// and a text name.
			SqlParameter[] parms=new SqlParameter[7]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@questionId",SqlDbType.Int,4,row[1]),
							mdb.MakeInParam("@IsTextbox",SqlDbType.Int,4,row[2]),
							mdb.MakeInParam("@optionsName",SqlDbType.VarChar,1000,row[3]),
							mdb.MakeInParam("@counter",SqlDbType.Int,4,row[4]),
							mdb.MakeInParam("@isPic",SqlDbType.Int,4,row[5]),
							mdb.MakeInParam("@txtName",SqlDbType.VarChar,1000,row[6])
			};
			// Insert-only: options with a non-zero key are not written here.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertWebResearOptions",parms);
			}
		}
		#endregion
		#region 添加WEB调查答案
		/// <summary>
		/// 添加WEB调查答案
		/// </summary>
        public void WebResearAnswerAdd(int questionId, int optionsId, long IP, string Message, DateTime NowDate,string UserName)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// @pkId and @userId are fixed at 0. The long IP goes out as VarChar(20), which holds
			// any long in decimal including a minus sign (at most 20 characters), and @Message is
			// Text with size 0.
			SqlParameter[] parms=new SqlParameter[8]{
														mdb.MakeInParam("@pkId",SqlDbType.Int,4,0),
														mdb.MakeInParam("@questionId",SqlDbType.Int,4,questionId),
														mdb.MakeInParam("@optionsId",SqlDbType.Int,4,optionsId),
														mdb.MakeInParam("@userId",SqlDbType.Int,4,0),
														mdb.MakeInParam("@IP",SqlDbType.VarChar,20,IP),
														mdb.MakeInParam("@date",SqlDbType.DateTime,8,NowDate),
														mdb.MakeInParam("@Message",SqlDbType.Text,0,Message),
                                                        mdb.MakeInParam("@userName",SqlDbType.VarChar,100,UserName)
													};
			// One answer per call; recording several options means calling once per option id.
			mdb.RunProc("InsertWebResearAnswer",parms);
		}
		#endregion
		#region 添加WEB调查答案
		/// <summary>
		/// 添加WEB调查答案
		/// </summary>
		public void WebResearAnswerAddIP(int SpecialId,long IP,DateTime NowDate)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Records the questionnaire id, the IP as VarChar(20) and the time, with @pkId fixed
			// at 0.
			SqlParameter[] parms=new SqlParameter[4]{
			                                            mdb.MakeInParam("@pkId",SqlDbType.Int,4,0),
			                                            mdb.MakeInParam("@questionnaireSpecialId",SqlDbType.Int,4,SpecialId),
														mdb.MakeInParam("@IP",SqlDbType.VarChar,20,IP),
														mdb.MakeInParam("@date",SqlDbType.DateTime,8,NowDate)
			};
			mdb.RunProc("InsertWebResearAnswerIP",parms);
		}
		#endregion
		#region 资源表
		/// <summary>
		/// 资源表
		/// </summary>
		/// <param name="row"></param>
		public void DownloadFile(DataRow row)
		{
			ModifyDataBase mdb=new ModifyDataBase();
			// Reads columns 0, 1, 2, 6, 7, 11, 12, 14, 15 and 16; the others are not sent. The key
			// is listed last but still drives the insert-or-update choice below.
			SqlParameter[] parms=new SqlParameter[10]{
				mdb.MakeInParam("@DownloadSpecialId",SqlDbType.Int,4,row[1]),//资源专题ID
				mdb.MakeInParam("@FileSize",SqlDbType.Int,4,row[2]),//文件大小
				mdb.MakeInParam("@FileName",SqlDbType.VarChar,1000,row[6]),//文件名称，如mp3,3gp等
				mdb.MakeInParam("@FilePath",SqlDbType.VarChar,1000,row[7]),//文件链接路径
				mdb.MakeInParam("@Grade",SqlDbType.VarChar,100,row[14]),//年级
				mdb.MakeInParam("@Subject",SqlDbType.VarChar,100,row[15]),
				mdb.MakeInParam("@AutoType",SqlDbType.VarChar,100,row[16]),
				mdb.MakeInParam("@createtime",SqlDbType.DateTime,8,row[11]),//创建时间
				mdb.MakeInParam("@updatetime",SqlDbType.DateTime,8,row[12]),//更新时间
				mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0])
			};
			// A zero key inserts through InsertDownloadFile; any other key updates through
			// UpdateDownloadFile.
			if((int)row[0]==0)
			{
				mdb.RunProc("InsertDownloadFile",parms);
			}
			else
			{
				mdb.RunProc("UpdateDownloadFile",parms);
			}
		}
		#endregion
		#region 资源库点击数
        /// <summary>
        /// 资源库点击数
        /// </summary>
        /// <param name="pkId"></param>
        public void ResourceClick(int pkId)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            // Sends only the key to InsertResourceClick; nothing is returned.
            SqlParameter[] parms = new SqlParameter[1]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,pkId)
			};
            mdb.RunProc("InsertResourceClick", parms);
        }
		#endregion
		#region 因数据检索维护属性列表
        /// <summary>
        /// 重构属性
        /// </summary>
        /// <param name="bigClassId">栏目ID</param>
        /// <param name="OptionsName">属性列表</param>
        /// <param name="OptionsValue">属性值列表</param>
        public void SearchOptions(int bigClassId, string OptionsName, string OptionsValue)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            // Both lists go out as single VarChar(3500) strings, so their internal format is
            // settled between the caller and UpdateSearchOptions.
            SqlParameter[] parms = new SqlParameter[3]{
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,bigClassId),
							mdb.MakeInParam("@OptionsName",SqlDbType.VarChar,3500,OptionsName),
							mdb.MakeInParam("@OptionsValue",SqlDbType.VarChar,3500,OptionsValue)
			};
            mdb.RunProc("UpdateSearchOptions", parms);
        }
		#endregion
        #region BBS主类属性表
        public void discussProperty(int discussId,int mustLogin,int mustCheckPass)
        {
            // Always an update keyed by discussId, with the two int settings; no insert branch.
            ModifyDataBase mdb = new ModifyDataBase();
            SqlParameter[] parms = new SqlParameter[3]{
							mdb.MakeInParam("@discussId",SqlDbType.Int,4,discussId),
							mdb.MakeInParam("@mustLogin",SqlDbType.Int,4,mustLogin),
							mdb.MakeInParam("@mustCheckPass",SqlDbType.Int,4,mustCheckPass)
			};
            mdb.RunProc("UpDatediscussProperty", parms);
        }
        #endregion
        #region 更新栏目风格
        public void UpdateMenuArtDesign(int menuId, int templateId)
        {
            // Sends the menu and template ids to UpdateMenuArtDesign; no return value.
            ModifyDataBase mdb = new ModifyDataBase();
            SqlParameter[] parms = new SqlParameter[2]{
							mdb.MakeInParam("@menuId",SqlDbType.Int,4,menuId),
							mdb.MakeInParam("@templateId",SqlDbType.Int,4,templateId)
			};
            mdb.RunProc("UpdateMenuArtDesign", parms);
        }
        #endregion
        #region 问卷调查列表
        /// <summary>
        /// 问卷调查信息表
        /// </summary>
        /// <param name="pkId"></param>
        /// <param name="generateDate"></param>
        /// <param name="validDays"></param>
        /// <param name="IsAnonymity"></param>
        /// <param name="restrictObject"></param>
        /// <param name="restrictMode"></param>
        /// <param name="restrictTime"></param>
        /// <param name="IsVerify"></param>
        /// <param name="title"></param>
        /// <param name="bigClassId"></param>
        public void WebResearList(int pkId, DateTime generateDate, int validDays, int IsAnonymity, int restrictObject, int restrictMode, int restrictTime, int IsVerify, string title, int bigClassId, int IsShow, int IsShowNumber, int ItemType)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            // Fifteen parameters. As in WebResear, @gate is fixed at -1 and @gradeId at 1; here
            // both @pkId and @bigClassId are sent, with @ItemType last.
            SqlParameter[] parms = new SqlParameter[15]{
                                                        mdb.MakeInParam("@pkId",SqlDbType.Int,4,pkId),
                                                        mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,bigClassId),
                                                        mdb.MakeInParam("@questionnaireSpecialName",SqlDbType.VarChar,1000,title),
                                                        mdb.MakeInParam("@validDays",SqlDbType.Int,4,validDays),
                                                        mdb.MakeInParam("@gate",SqlDbType.Int,4,-1),
                                                        mdb.MakeInParam("@gradeId",SqlDbType.Int,4,1),
                                                        mdb.MakeInParam("@IsAnonymity",SqlDbType.Int,4,IsAnonymity),
                                                        mdb.MakeInParam("@restrictObject",SqlDbType.Int,4,restrictObject),
                                                        mdb.MakeInParam("@restrictMode",SqlDbType.Int,4,restrictMode),
                                                        mdb.MakeInParam("@restrictTime",SqlDbType.Int,4,restrictTime),
                                                        mdb.MakeInParam("@IsVerify",SqlDbType.Int,4,IsVerify),
                                                        mdb.MakeInParam("@generateDate",SqlDbType.DateTime,8,generateDate),
                                                        mdb.MakeInParam("@IsShow",SqlDbType.Int,4,IsShow),
                                                        mdb.MakeInParam("@IsShowNumber",SqlDbType.Int,4,IsShowNumber),
                                                        mdb.MakeInParam("@ItemType",SqlDbType.Int,4,ItemType)
                                                            };
            // pkId picks the procedure: 0 calls InsertWebResearList and any other value
            // UpdateWebResearList, with the same fifteen parameters.
            if (pkId == 0)
            {
                mdb.RunProc("InsertWebResearList", parms);
            }
            else
            {
                mdb.RunProc("UpdateWebResearList", parms);
            }
        }
        #endregion

        #region 插入留言转发
        public void InsertMessageForward(int messageId, string ForwardToUserName, int Status)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            // @ForwardToUserName is NVarChar(50); message id and status are int.
            SqlParameter[] parms = new SqlParameter[3]{
							mdb.MakeInParam("@messageId",SqlDbType.Int,4,messageId),
							mdb.MakeInParam("@ForwardToUserName",SqlDbType.NVarChar,50,ForwardToUserName),
                            mdb.MakeInParam("@Status",SqlDbType.Int,4,Status)
			};
            mdb.RunProc("InsertMessageForward", parms);
        }
        #endregion
        #region 更新信息的新模板ID
        public void UpdateNewsNewTemplateByBigClassId(int bigclassid, int newtemplateid)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            // Sets the new template id for a class through UpdateNewsNewTemplateByBigClassId.
            SqlParameter[] parms = new SqlParameter[2]{
							mdb.MakeInParam("@bigClassId",SqlDbType.Int,4,bigclassid),
							mdb.MakeInParam("@newTemplateId",SqlDbType.Int,4,newtemplateid),
			};
            mdb.RunProc("UpdateNewsNewTemplateByBigClassId", parms);
        }
        #endregion
        #region 系统参数设置
        public void SetSyspara(DataRow dr)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            // Every cell is read by name and turned to text. pseq is parsed with int.Parse, so "3"
            // works, but an empty or non-numeric cell throws FormatException before UpdateSitePara
            // runs.
            SqlParameter[] parms = new SqlParameter[5]{
							mdb.MakeInParam("@ptype",SqlDbType.NVarChar,20,dr["ptype"].ToString()),
							mdb.MakeInParam("@pcode",SqlDbType.NVarChar,20,dr["pcode"].ToString()),
							mdb.MakeInParam("@pvalue",SqlDbType.NVarChar,50,dr["pvalue"].ToString()),
							mdb.MakeInParam("@pseq",SqlDbType.Int,4,int.Parse(dr["pseq"].ToString())),
							mdb.MakeInParam("@pnote",SqlDbType.NVarChar,50,dr["pnote"].ToString()),
			};
            mdb.RunProc("UpdateSitePara", parms);
        }
        #endregion

        #region 共用用表的方法
        /// <summary>
        /// 共用用表的方法
        /// </summary>
        /// <param name="data"></param>
        /// <param name="TableName"></param>
        /// <param name="PrimaryKey"></param>
        /// <returns></returns>
        public static bool updateRow(DataRow data, string TableName, string PrimaryKey)
        {
            // The SELECT joins TableName and PrimaryKey into the text as given; only the key value
            // travels as @primaryKeyValue. Table News with key pkId gives select * from News where
            // pkId=@primaryKeyValue.
            SqlDataAdapter da = new SqlDataAdapter("select * from " + TableName + " where " + PrimaryKey + "=@primaryKeyValue", Database.ConnectionString.ToString());
            // A Deleted row's current values can't be read, so the key comes from its Original
            // version; any other state uses Default.
            da.SelectCommand.Parameters.AddWithValue("@primaryKeyValue", data[PrimaryKey, data.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Default]);
            SqlCommandBuilder cb = new SqlCommandBuilder(da);
            // OverwriteChanges makes the generated UPDATE and DELETE match on the key alone, so
            // the write succeeds even if other columns changed in the database after the select.
            cb.ConflictOption = ConflictOption.OverwriteChanges;
            int i = 0;

            DataTable tableSet = new DataTable();

            // Fill loads the rows matching the key; only Rows[0] is used below.
            da.Fill(tableSet);

            if (tableSet.Rows.Count > 0)
            {
                if (data.RowState == DataRowState.Deleted)
                {

                    // The fetched row is marked deleted, so da.Update sends a DELETE for it.
                    tableSet.Rows[0].Delete();
                }
                else
                {
                    // Only columns present in both tables are copied; columns missing from data
                    // keep their database values.
                    foreach (DataColumn dc in tableSet.Columns)
                    {
                        if (data.Table.Columns.Contains(dc.ColumnName))
                        {
                            tableSet.Rows[0][dc] = data[dc.ColumnName];
                        }
                    }
                }
            }
            else
            {
                // No row matched the key, so a new row is built from the shared columns and added,
                // which makes da.Update send an INSERT.
                DataRow dr = tableSet.NewRow();

                foreach (DataColumn dc in tableSet.Columns)
                {
                    if (data.Table.Columns.Contains(dc.ColumnName))
                    {
                        dr[dc] = data[dc.ColumnName];
                    }
                }

                tableSet.Rows.Add(dr);
            }

            // Unchanged and Detached rows skip Update, so i stays 0 and the method returns false.
            if (data.RowState == DataRowState.Added || data.RowState == DataRowState.Modified || data.RowState == DataRowState.Deleted)
            {
                i = da.Update(tableSet);
            }

            // True when at least one row was affected; a Modified row with key 5 that exists gives
            // one UPDATE, i = 1, and true.
            return i > 0;
        }

        /// <summary>
        /// 批量更新数据表
        /// </summary>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public static int updateDtb(DataTable dt_changes, string TableName, string PrimaryKey)
        {
            int i;

            // SqlCommandBuilder derives INSERT, UPDATE and DELETE from this select's table and
            // columns; the select's rows are never loaded here.
            SqlDataAdapter da = new SqlDataAdapter("select * from " + TableName + " where " + PrimaryKey + "= 1", Database.ConnectionString.ToString());


            SqlCommandBuilder cb = new SqlCommandBuilder(da);
            // As in updateRow, generated UPDATE and DELETE match on the key only.
            cb.ConflictOption = ConflictOption.OverwriteChanges;



            // Update applies each row of dt_changes by its RowState and returns the number of rows
            // affected; Unchanged rows are skipped. Column names in dt_changes must match
            // TableName's for the generated commands to bind.
            i = da.Update(dt_changes);

            return i;
        }

        #endregion

        #region 信息静态页面
        /// <summary>
        ///  信息静态页面
        /// </summary>
        /// <param name="row"></param>
        public void newsStatic(DataRow row)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            // Column 1 is not sent; columns 2 to 4 carry the static flag, URL and time.
            SqlParameter[] parms = new SqlParameter[4]{
                                                     mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
                                                     mdb.MakeInParam("@isStatic",SqlDbType.Int,4,row[2]),
                                                     mdb.MakeInParam("@staticUrl",SqlDbType.VarChar,100,row[3]),
                                                     mdb.MakeInParam("@staticTime",SqlDbType.DateTime,8,row[4])
            };
            // A zero key inserts through InsertNewsStatic; any other key updates through
            // UpDateNewsStatic.
            if ((int)row[0] == 0)
            {
                mdb.RunProc("InsertNewsStatic", parms);
            }
            else
            {
                mdb.RunProc("UpDateNewsStatic", parms);
            }
        }
        #endregion

        #region 标题加急插入
        /// <summary>
        /// sql is a comma list of keys, each optionally in single quotes, such as "'3', 5". Returns
        /// true once the update has run.
        /// </summary>
        public bool SetArtState(string sql)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            try
            {
                StringBuilder ids = new StringBuilder();
                foreach (string item in sql.Split(','))
                {
                    long id;
                    // Whitespace, then single quotes, are trimmed before parsing. A single item
                    // that isn't a long returns false before the database is touched; that
                    // includes an empty item from a trailing comma or from empty input.
                    if (!long.TryParse(item.Trim().Trim('\''), out id))
                    {
                        return false;
                    }
                    if (ids.Length > 0)
                    {
                        ids.Append(",");
                    }
                    // The list is rebuilt from parsed numbers, so "'3', 5" becomes 3,5 and the
                    // statement is update artDesignTemplate set artstate ='1' where pkId in (3,5).
                    ids.Append(id);
                }
                mdb.RunProcForText("update artDesignTemplate set artstate ='1' where pkId in (" + ids.ToString() + ")", null);
                return true;
            }
            catch
            {
                // Any exception from the update is caught and reported as false.
                return false;
            }
        }
        #endregion

        #region 短信通
        /// <summary>
        /// 短信记录
        /// </summary>
        /// <param name="row"></param>
        public void SMSRecord(DataRow row)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            // Key is @Sid in column 0; phone and code as VarChar(50) and the time as DateTime
            // follow.
            SqlParameter[] parms = new SqlParameter[4]{
														mdb.MakeInParam("@Sid",SqlDbType.Int,4,row[0]),
														mdb.MakeInParam("@SPhone",SqlDbType.VarChar,50,row[1]),
														mdb.MakeInParam("@SCode",SqlDbType.VarChar,50,row[2]),
														mdb.MakeInParam("@STime",SqlDbType.DateTime,8,row[3])
													};
            // A zero key inserts an SMS record; any other key updates it.
            if ((int)row[0] == 0)
            {
                mdb.RunProc("InsertSMSRecord", parms);
            }
            else
            {
                mdb.RunProc("UpDateSMSRecord", parms);
            }
        }
        #endregion

        #region 创建索引
        /// <summary>
        /// All three names must pass IsSafeSqlName, or the method returns false without running any
        /// SQL. Returns true once the batch has run.
        /// </summary>
        public bool CreateIndex(string table_name,string index_name,string column_list)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            try
            {
                if (!IsSafeSqlName(table_name) || !IsSafeSqlName(index_name) || !IsSafeSqlName(column_list))
                {
                    return false;
                }
                // One batch drops an index of the same name on the table if sys.indexes lists one,
                // then creates it. Re-running rebuilds the index with the new column list; a
                // failure in either statement lands in the catch and returns false.
                mdb.RunProcForText("IF EXISTS(SELECT * FROM sys.indexes WHERE object_id = object_id('"+table_name+"') AND NAME ='"+index_name+"') DROP INDEX "+index_name+" ON "+table_name+"; CREATE INDEX " + index_name + " ON " + table_name + " (" + column_list + ");", null);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts a non-empty string made only of letters, digits, underscore, dot, square
        /// brackets, space and comma. "dbo.[News]" and "title, updateTime" pass; "News;" or a name
        /// with a quote fails. char.IsLetterOrDigit also accepts non-Latin letters.
        /// </summary>
        private static bool IsSafeSqlName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            foreach (char c in name)
            {
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.' && c != '[' && c != ']' && c != ' ' && c != ',')
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region 推文管理
        public void pushNews(DataRow row)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            // Twelve columns 0 to 11 in order; @type is VarChar(10), @content NText and @state
            // VarChar(200).
            SqlParameter[] parms = new SqlParameter[12]{
							mdb.MakeInParam("@pkId",SqlDbType.Int,4,row[0]),
							mdb.MakeInParam("@type",SqlDbType.VarChar,10,row[1]),
							mdb.MakeInParam("@newsid",SqlDbType.Int,4,row[2]),
							mdb.MakeInParam("@auther",SqlDbType.VarChar,100,row[3]),
							mdb.MakeInParam("@intactTitle",SqlDbType.VarChar,100,row[4]),
							mdb.MakeInParam("@content",SqlDbType.NText,1073741823,row[5]),
							mdb.MakeInParam("@descript",SqlDbType.VarChar,1000,row[6]),
							mdb.MakeInParam("@imageUrl",SqlDbType.VarChar,100,row[7]),
							mdb.MakeInParam("@Url",SqlDbType.VarChar,100,row[8]),
							mdb.MakeInParam("@isCover",SqlDbType.Int,4,row[9]),
							mdb.MakeInParam("@pushTime",SqlDbType.DateTime,8,row[10]),
							mdb.MakeInParam("@state",SqlDbType.VarChar,200,row[11])
			};
            // A zero key inserts the push item; any other key updates it through UpDatePushNews.
            if ((int)row[0] == 0)
            {
                mdb.RunProc("InsertPushNews", parms);
            }
            else
            {
                mdb.RunProc("UpDatePushNews", parms);
            }
        }
        #endregion

        #region 信息表ASP表
        /// <summary>
        ///  信息表
        /// </summary>
        /// <param name="row"></param>
        public void NewsASPAPP(DataRow row)
        {
            ModifyDataBase mdb = new ModifyDataBase();
            // Fifteen columns 0 to 14 in order; @content is Text with size -1.
            SqlParameter[] parms = new SqlParameter[15]{
                            mdb.MakeInParam("@pkID",SqlDbType.Int,4,row[0]),
                            mdb.MakeInParam("@intactTitle",SqlDbType.VarChar,100,row[1]),
                            mdb.MakeInParam("@subheading",SqlDbType.VarChar,100,row[2]),
                            mdb.MakeInParam("@useListTitle",SqlDbType.Int,4,row[3]),
                            mdb.MakeInParam("@isTop",SqlDbType.Int,4,row[4]),
                            mdb.MakeInParam("@content",SqlDbType.Text,-1,row[5]),
                            mdb.MakeInParam("@editor",SqlDbType.VarChar,100,row[6]),
                            mdb.MakeInParam("@updateTime",SqlDbType.DateTime,8,row[7]),
                            mdb.MakeInParam("@updateIP",SqlDbType.VarChar,100,row[8]),
                            mdb.MakeInParam("@passed",SqlDbType.Int,4,row[9]),
                            mdb.MakeInParam("@Author",SqlDbType.VarChar,100,row[10]),
                            mdb.MakeInParam("@AuthorMail",SqlDbType.VarChar,100,row[11]),
                            mdb.MakeInParam("@CopyFrom",SqlDbType.VarChar,100,row[12]),
                            mdb.MakeInParam("@copyFromLink",SqlDbType.VarChar,100,row[13]),
                            mdb.MakeInParam("@about",SqlDbType.VarChar,100,row[14])
            };
            // Uses RunProcASPAPP instead of RunProc, with InsertPublicNews for a zero key and
            // UpdatePublicNews otherwise.
            if ((int)row[0] == 0)
            {
                mdb.RunProcASPAPP("InsertPublicNews", parms);
            }
            else
            {
                mdb.RunProcASPAPP("UpdatePublicNews", parms);
            }
        }
        #endregion
	}
}
