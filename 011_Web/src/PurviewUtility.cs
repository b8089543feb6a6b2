/*
 * Holds one operator's identity fields and a per-menu list of permission records that the full
 * constructor builds once. The constructor fills purviewList from the database, with one
 * PurviewData per assigned menu or a single placeholder for user 0, and then derives auditList
 * from it, so MakePurviewList must run before GetAuditList. Callers read a menu's rights through
 * GetPurView. It returns a clone and, for menus whose template code is "Contribute", narrows the
 * clone's flags by manuscript state. Breadcrumb text, template codes and move targets are also
 * resolved here through DataAccess.GetData.
 */
using System;
using System.Collections.Generic;
using System.Data;
namespace Web
{
    /// <summary>
    /// 操作员权限
    /// </summary>
    [Serializable]
    public class PurviewUtility
    {
        /// <summary>
        /// Subset of purviewList whose CanAudit is true, rebuilt by GetAuditList; it stays null on
        /// an instance made by the parameterless constructor.
        /// </summary>
        List<PurviewData> auditList;
        /// <summary>
        /// One PurviewData per menu the user holds rights on. Lookups scan it in order and take the
        /// first match, so a duplicate menu id or name resolves to the earliest row. It is null
        /// after the parameterless constructor, so GetPurView and MoveTarget need the full
        /// constructor.
        /// </summary>
        List<PurviewData> purviewList;
        int _userId;
        string _userName;
        int _gradeId;
        int _networkTest;
        int _manageAll;
        int  _recommandRight;   //推荐权限
        int _readInfoType;
        int _department;
        int _usersGroupId;
        string _fullName;
        int _isCalderoUser;
        string _photo;

        /// <summary>
        /// 初始化信息
        /// </summary>
        /// <param name="userId">操作员ID</param>
        /// <param name="userName">操作员姓名</param>
        /// <param name="gradeId">操作员级别</param>
        /// <param name="networkTest">网站测试权限</param>
        /// <param name="manageAll">管理员权限</param>
        /// <param name="auditing">审稿权限</param>
        /// <param name="topRight">置顶权限</param>
        /// <param name="recommandRight">推荐权限</param>
        /// <param name="readInfoType">看稿权限</param>
        /// <param name="department">部门</param>
        /// <param name="usersGroupId">权限组ID</param>
        public PurviewUtility(int userId,string userName,int gradeId,int networkTest,int manageAll,
            int auditing,int topRight,int recommandRight,int readInfoType,int department,int usersGroupId,
            string fullName,
           int isCalderoUser,
            string photo)
        {
            _userId = userId;
            _userName = userName;
            _gradeId = gradeId;
            _networkTest = networkTest;
            _manageAll = manageAll;
            _recommandRight = recommandRight;    //推荐权限
            _readInfoType = readInfoType;
            _department = department;           //部门
            _usersGroupId = usersGroupId;       //权限组ID
            _fullName = fullName;
            _isCalderoUser = isCalderoUser;
            _photo = photo;
            // The list must exist before MakePurviewList clears and fills it, and GetAuditList
            // must come after because it filters this list.
            purviewList = new List<PurviewData>();
            // The bool result is ignored: if the query fails, the list stays empty or partly
            // filled and lookups for the missing menus return null.
            MakePurviewList(userId, usersGroupId);
            GetAuditList();
        }
       
        public PurviewUtility()
        {
        }

        /// <summary>
        /// Copies references, not clones, so a flag changed on an auditList entry also changes the
        /// same entry in purviewList.
        /// </summary>
        private void GetAuditList()
        {
            auditList = new List<PurviewData>();
            foreach (PurviewData data in purviewList)
            {
                if (data.CanAudit)
                {
                    auditList.Add(data);
                }
            }
        }
        /// <summary>
        /// 产生权限列表
        /// </summary>
        /// <param name="userId">系统管理员用户ID</param>
        /// <param name="usersGroupId">管理员组ID</param>
        /// <returns>产生权限列表是否成功(true为成功，false为失败)</returns>
        private bool MakePurviewList(int userId, int usersGroupId)
        {
            bool isSucceed = false;
            // User id 0 skips the database and gets one placeholder record with menuId -1, all
            // flags false, and the same -1000 ids that ConvertToPurviewData keeps when a menu has
            // no template row; GetPurView finds it only for menuId -1.
            if (userId == 0) //超级管理员
            {
                purviewList.Clear();
                PurviewData data = new PurviewData(-1, false, false, false, false, false, false,
                    0, 0, 0, "", -1000, -1000, "", false, false, false, false, 0);  
                purviewList.Add(data);
                return true;
            }
            
            // Any exception from the query or from converting a row is swallowed and reported as
            // false, leaving the rows added so far in the list.
            try
            {
                purviewList.Clear();
                DataSet dataSet = GetPurviewDataByUserId(userId, usersGroupId);
                PurviewData data;
                // Expects the DataSet to hold a table named "table"; each row becomes one
                // PurviewData, in query order.
                foreach (DataRow row in dataSet.Tables["table"].Rows)
                {
                    data = ConvertToPurviewData(row);
                    purviewList.Add(data);
                }
                isSucceed = true;
            }
            catch
            {
                isSucceed = false;
            }
            return isSucceed;
        }

        /// <summary>
        /// 通过用户ID取得模块权限集合（DataSet），如果用户集合ID=1则按模块列表，不等于则按用户组列表
        /// </summary>
        /// <param name="userId">管理员ID</param>
        /// <returns>模块权限集合（DataSet）</returns>
        private DataSet GetPurviewDataByUserId(int userId, int usersGroupId)
        {
            DataSet dataSet = new DataSet();
            // Group id 1 loads assignments for this individual user; any other group id loads that
            // group's shared assignments, and userId is then not used.
            if (usersGroupId == 1)
            {
                dataSet = new DataAccess.GetData().ModuleAssignByusersId(userId);
            }
            else
            {
                dataSet = new DataAccess.GetData().GroupAssignByGroupId(usersGroupId);
            }
            return dataSet;
        }

        /// <summary>
        /// 转换成权限数据类型
        /// </summary>
        private PurviewData ConvertToPurviewData(DataRow row)
        {
            // Every flag starts at its denied value, so a privilege missing from privilegeSet
            // stays denied and role stays 0.
            bool canAudit = false;
            bool canSetRecommand = false;
            bool canSetTop = false;
            bool canAdd = false;
            bool canEdit = false;
            bool canDelete = false;
            int role = 0;
            int defaultPassed = 0; //管理员审稿是默认通过
            int manageAll = 0;     //管理所有稿件权限
            bool totalGroupTasksAudit = false;
            bool leadingGroupTasksAudit = false;
            bool tasksOver = false;
            bool canReplyAudit = false;
            int defaultReplyPassed = 0;
            int menuId = 0;
            // Both ids keep -1000 when the menu has no template row.
            int bigClassId = -1000;
            int templateId = -1000;
            string navNames = "";
            string menuName = string.Empty;
            // Parses through the string form, so a DBNull menuId becomes "" and throws
            // FormatException, which MakePurviewList catches.
            menuId = Convert.ToInt32(row["menuId"].ToString());
            //当前栏目名称
            DataAccess.GetData dataAccess = new DataAccess.GetData();
            // The name lookup is filtered by this operator's grade; with no row, menuName stays
            // empty.
            DataSet dsMenu = dataAccess.MenuByPkIdAndGradeId(menuId, GradeId);
            if (dsMenu.Tables[0].Rows.Count != 0)
            {
                menuName = dsMenu.Tables[0].Rows[0]["name"].ToString();
            }
            //取得栏目模板信息
            DataAccess.GetData ga = new DataAccess.GetData();
            DataSet dsTemplateByMenuId = ga.GetTemplateByMenuId(menuId);
            if (dsTemplateByMenuId.Tables.Count > 0 && dsTemplateByMenuId.Tables[0].Rows.Count > 0)
            {
                DataRow drTemplateByMenuId = dsTemplateByMenuId.Tables[0].Rows[0];
                templateId = Convert.ToInt32(drTemplateByMenuId["templateId"]);
                bigClassId = Convert.ToInt32(drTemplateByMenuId["bigClassId"]);
            }
            //取得栏目上下文名称
            menuNavBuild(menuId, ref navNames, "-->");
            // Drops the trailing three-character separator ("Home-->News-->" becomes
            // "Home-->News"); an empty result for menuId <= 0 is left as it is.
            if (navNames.Length > 3)
            {
                navNames = navNames.Substring(0, navNames.Length - 3);
            }
            //读取栏目其它一些权限设置
            if (!row["privilegeSet"].ToString().Equals(string.Empty))
            {
                // privilegeSet is a '|'-separated list of name=value pairs; e.g.
                // "canAdd=1|canEdit=0|canDelete=1" gives canAdd true, canEdit false, canDelete
                // true.
                string[] privileges = row["privilegeSet"].ToString().Split('|');
                for (int i = 0; i < privileges.Length; i++)
                {
                    // Unknown keys fall through the switch and are ignored, and a later pair for
                    // the same key overrides an earlier one.
                    string key = privileges[i].Split('=')[0];   //权限名称 
                    int value;    //权限值
                    try
                    {
                        // A pair without '=' throws on the missing index, and a non-numeric value
                        // fails to parse; both are caught and read as 0, which is the denied value
                        // for every key.
                        value = Convert.ToInt32(privileges[i].Split('=')[1]);
                    }
                    catch
                    {
                        value = 0;
                    }
                    switch (key)
                    {
                        // Sets both role and canAudit, so when canAuditNews is also present,
                        // whichever pair comes last decides canAudit. Values other than 0 or 1
                        // leave both unchanged.
                        case "canAuditContribute":  //投稿审核权限
                            if (value == 0)
                            {
                                role = (int)TemplatePrivilegeSet.ContributeAudit.notAudit;
                                canAudit = false;
                            }
                            else
                                if (value == 1)
                                {
                                    role = (int)TemplatePrivilegeSet.ContributeAudit.audited;
                                    canAudit = true;
                                }
                            break;

                        // For this key and the ones down to manageAll, only 0 or 1 changes the
                        // result; any other number keeps the previous value.
                        case "canAuditNews":    //是否有审核稿件的权限
                            if (value == 1)
                            {
                                canAudit = true;
                            }
                            else if (value == 0)
                            {
                                canAudit = false;
                            }
                            break;

                        case "canSetRecommand": //是否可以设置推荐信息
                            if (value == 1)
                            {
                                canSetRecommand = true;
                            }
                            else if (value == 0)
                            {
                                canSetRecommand = false;
                            }
                            break;

                        case "canSetTop":       //是否可以设置置顶信息
                            if (value == 1)
                            {
                                canSetTop = true;
                            }
                            else if (value == 0)
                            {
                                canSetTop = false;
                            }
                            break;

                        case "canAdd":          //是否可以新增稿件
                            if (value == 1)
                            {
                                canAdd = true;
                            }
                            else if (value == 0)
                            {
                                canAdd = false;
                            }
                            break;

                        case "canEdit":         //是否可以修改稿件
                            if (value == 1)
                            {
                                canEdit = true;
                            }
                            else if (value == 0)
                            {
                                canEdit = false;
                            }
                            break;

                        case "canDelete":       //是否有删除权限
                            if (value == 1)
                            {
                                canDelete = true;
                            }
                            else if (value == 0)
                            {
                                canDelete = false;
                            }
                            break;

                        case "defaultPassed":   //管理员审稿是否默认通过
                            if (value == 1)
                            {
                                defaultPassed = 1;
                            }
                            else if (value == 0)
                            {
                                defaultPassed = 0;
                            }
                            break;

                        case "manageAll":       //管理所有稿件权限
                            if (value == 1)
                            {
                                manageAll = 1;
                            }
                            else if (value == 0)
                            {
                                manageAll = 0;
                            }
                            break;

                        // This key and the next three treat any nonzero value as granted, unlike
                        // the keys above, which grant only on 1.
                        case "totalGroupTasksAudit":    //总稿签的总审权限
                            if (value != 0)
                            {
                                totalGroupTasksAudit = true;
                            }
                            else
                            {
                                totalGroupTasksAudit = false;
                            }
                            break;

                        case "leadingGroupTasksAudit":  //总稿签的主审权限
                            if (value != 0)
                            {
                                leadingGroupTasksAudit = true;
                            }
                            else
                            {
                                leadingGroupTasksAudit = false;
                            }
                            break;
                                
                                
                        case "tasksOver":                 //稿签结束
                            if (value != 0)
                            {
                                tasksOver = true;
                            }
                            else
                            {
                                tasksOver = false;
                            }
                            break;

                        case "canAuditReply":   //留言回复审核权限
                            if (value != 0)
                            {
                                canReplyAudit = true;
                            }
                            else
                            {
                                canReplyAudit = false;
                            }
                            break;

                        // Back to strict handling: only 0 or 1 changes the value.
                        case "defaultReplyPassed":   //管理员审查是否默认通过
                            if (value == 1)
                            {
                                defaultReplyPassed = 1;
                            }
                            else if (value == 0)
                            {
                                defaultReplyPassed = 0;
                            }
                            break;
                    }
                }
            }
            return new PurviewData(menuId, canAudit, canSetRecommand, canSetTop, canAdd, canEdit,
                canDelete, role, defaultPassed, manageAll, menuName, bigClassId, templateId, navNames,
                totalGroupTasksAudit, leadingGroupTasksAudit, tasksOver, canReplyAudit, defaultReplyPassed);
        }

        /// <summary>
        /// 取菜单栏目权限
        /// </summary>
        public PurviewData GetPurView(int menuId, int state)
        {
            PurviewData purviewData = null;
            // IsContributeClass runs its own template query on every call, even when the user has
            // no record for the menu.
            purviewData = GetPurViewByDetails(menuId, state, IsContributeClass(menuId));
            return purviewData;
        }

        /// <summary>
        /// 取菜单栏目权限
        /// </summary>
        public PurviewData GetPurView(int menuId)
        {
            // State 0 equals ContributeAudit.forAuditing, so contribution menus are narrowed as
            // for a manuscript awaiting review.
            return GetPurView(menuId, 0);
        }

        /// <summary>
        /// 获取菜单栏目权限：通过菜单名称
        /// </summary>
        /// <param name="menuName">菜单名称</param>
        /// <returns>菜单栏目权限</returns>
        public PurviewData GetPurView(string menuName)
        {
            // Matches by menu name and never applies the contribution narrowing, so the clone
            // carries the stored flags unchanged.
            return GetPurViewByDetails(menuName, 0, false);
        }

        /// <summary>
        /// 获取菜单栏目权限
        /// </summary>
        /// <param name="menuId">菜单Id</param>
        /// <param name="state">稿件状态</param>
        /// <returns>菜单栏目权限</returns>
        private PurviewData GetPurViewByDetails(int menuId, int state, bool isContributeClass)
        {
            PurviewData purviewPurviewData = null;

            // The stored entry is cloned so the narrowing below can overwrite flags without
            // altering purviewList.
            foreach (PurviewData data in purviewList)
            {
                if (data.MenuId == menuId)
                {
                    purviewPurviewData = data.Clone();
                    break;
                }
            }

            // A null result means the menu is not in this user's list.
            if (isContributeClass && purviewPurviewData != null)
            {
                purviewPurviewData = ConvertPurviewData(purviewPurviewData, state);
            }

            return purviewPurviewData;
        }

        /// <summary>
        /// 获取菜单栏目权限：通过菜单名称
        /// </summary>
        /// <param name="menuName">菜单名称</param>
        /// <param name="state">稿件状态</param>
        /// <returns>菜单栏目权限</returns>
        private PurviewData GetPurViewByDetails(string menuName, int state, bool isContributeClass)
        {
            PurviewData purviewPurviewData = null;

            foreach (PurviewData data in purviewList)
            {
                if (data.MenuName == menuName)
                {
                    purviewPurviewData = data.Clone();
                    break;
                }
            }

            if (isContributeClass)
            {
                purviewPurviewData = ConvertPurviewData(purviewPurviewData, state);
            }

            return purviewPurviewData;
        }

        /// <summary>
        /// 转换为范围权限
        /// </summary>
        private PurviewData ConvertPurviewData(PurviewData data, int state)
        {
            PurviewData purviewPurviewData = null;

            // Role comes only from the canAuditContribute key: 1 gives audited (reviewer rules), 0
            // gives notAudit (contributor rules). A record without that key keeps role 0 and is
            // returned unchanged.
            if (data.Role == (int)TemplatePrivilegeSet.ContributeAudit.audited)
            {
                purviewPurviewData = ConvertCheckPurviewData(data, state);
            }
            else if (data.Role == (int)TemplatePrivilegeSet.ContributeAudit.notAudit)
            {
                purviewPurviewData = ConvertContributePurviewData(data, state);
            }
            else
            {
                purviewPurviewData = data;
            }

            return purviewPurviewData;
        }

        /// <summary>
        /// 审查稿转换范围权限
        /// </summary>
        private PurviewData ConvertCheckPurviewData(PurviewData data, int state)
        {
            int currentState = state;
            // Reviewer view: for audited, rejected, locked or onEdit manuscripts, the audit, edit,
            // recommend and top rights are dropped; forAuditing and any other state keep them as
            // stored. E.g. state 3 leaves every flag false.
            switch (currentState)
            {
                case (int)TemplatePrivilegeSet.ContributeAudit.audited:     //已审
                case (int)TemplatePrivilegeSet.ContributeAudit.rejected:    //退稿
                case (int)TemplatePrivilegeSet.ContributeAudit.locked:      //锁定
                case (int)TemplatePrivilegeSet.ContributeAudit.onEdit:      //修改中
                    data.CanAudit = false;
                    data.CanEdit = false;
                    data.CanSetRecommand = false;
                    data.CanSetTop = false;
                    break;
                case (int)TemplatePrivilegeSet.ContributeAudit.forAuditing: //待审
                    break;
            }
            // Add and delete are removed for reviewers in every state.
            data.CanDelete = false;
            data.CanAdd = false;

            return data;
        }

        /// <summary>
        /// 投稿转换范围权限
        /// </summary>
        private PurviewData ConvertContributePurviewData(PurviewData data, int state)
        {
            int currentState = state;
            // Contributor view: forAuditing, audited and notAudit drop edit and delete; locked
            // drops only edit; onEdit and rejected keep both. E.g. state 5 with canEdit and
            // canDelete stored true keeps both.
            switch (currentState)
            {
                case (int)TemplatePrivilegeSet.ContributeAudit.forAuditing: //待审
                case (int)TemplatePrivilegeSet.ContributeAudit.audited:     //已审
                case (int)TemplatePrivilegeSet.ContributeAudit.notAudit:
                    data.CanDelete = false;
                    data.CanEdit = false;
                    break;
                case (int)TemplatePrivilegeSet.ContributeAudit.locked:      //锁定
                    data.CanEdit = false;
                    break;
                case (int)TemplatePrivilegeSet.ContributeAudit.onEdit:      //修改中
                    break;
            }
            // Audit, recommend and top are removed for contributors in every state.
            data.CanAudit = false;
            data.CanSetRecommand = false;
            data.CanSetTop = false;

            return data;
        }

        /// <summary>
        /// 是否投稿栏目
        /// </summary>
        public bool IsContributeClass(int menuId)
        {
            // The query runs outside the try, so only failures reading the first row (no table or
            // no row) become false. The match against "Contribute" is exact and case-sensitive.
            DataSet templateDataSet = new DataAccess.GetData().GetTemplateByMenuId(menuId);
            try
            {
                string templateCode = templateDataSet.Tables[0].Rows[0]["templateCode"].ToString();
                if (templateCode.Equals("Contribute")) //投稿栏目
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 取栏目模板标识
        /// </summary>
        public string GetTemplateCodeByMenuId(int menuId)
        {
            // Returns an empty string when there is no template row; an exception from the query
            // itself is not caught because it runs before the try.
            DataSet dsTemplate = new DataAccess.GetData().GetTemplateByMenuId(menuId);
            try
            {

                string templateCode = dsTemplate.Tables[0].Rows[0]["templateCode"].ToString();
                return templateCode;
            }
            catch
            { 
                return "";

            }
        }

        /// <summary>
        /// 可以移动到的栏目
        /// </summary>
        public List<PurviewData> MoveTarget(int templateID)
        {
            List<PurviewData> dataList = new List<PurviewData>();

            foreach (PurviewData data in purviewList)
            {
                // Entries are added by reference, not cloned, so a caller changing them changes
                // this user's stored permissions.
                if (data.TemplateID == templateID && data.CanAdd) //相同的模板，且具有添加的权限才可以移动
                {
                    dataList.Add(data);
                }
            }
            return dataList;
        }

        /// <summary>
        /// 取上下文
        /// </summary>
        /// <param name="pkId">节点ID</param>
        /// <param name="m">结果集</param>
        /// <param name="separate">分隔符</param>
        public bool menuNavBuild(int pkId, ref string m, string separate)
        {
            // Non-positive ids stop at once and leave m unchanged.
            if (pkId <= 0)
            {
                return false;
            }
            DataSet ds = new DataSet();
            int parentId;
            DataAccess.GetData ga = new DataAccess.GetData();
            ds = ga.MenuByPkId(pkId);
            // Expects a row for every id on the parent chain; a missing row throws.
            parentId = Convert.ToInt32(ds.Tables["table"].Rows[0]["parentId"].ToString());
            m = ds.Tables["table"].Rows[0]["name"].ToString() + separate + m;
            // Parent 0 ends the walk. The result is false when pkId is itself a root and true once
            // at least one parent has been visited.
            if (parentId == 0)
            {
                return false;
            }
            menuNavBuild(parentId, ref m, separate);
            return true;
        }

        public string UserName
        {
            get { return _userName; }
        }
        public int UserId
        {
            get { return _userId; }
        }
        public int GradeId
        {
            get { return _gradeId; }
        }
        public int NetWorkTest
        {
            get { return _networkTest; }
        }
        /// <summary>
        /// Operator-level value from the constructor, separate from the per-menu manageAll inside
        /// each PurviewData.
        /// </summary>
        public int ManageAll
        {
            get { return _manageAll; }
        }
        public int RecommandRight
        {
            get { return _recommandRight; }
        }
        public int ReadInfoType
        {
            get { return _readInfoType; }
        }
        /// <summary>
        /// Null until the full constructor has run.
        /// </summary>
        public List<PurviewData> AuditList
        {
            get { return auditList; }
        }

        public int Department
        {
            get { return _department; }
        }
        //权限组ID
        public int UsersGroupId
        {
            get { return _usersGroupId; }
        }
        /// <summary>
        /// 全名
        /// </summary>
        public string FullName
        {
            get { return _fullName; }
        }
        /// <summary>
        /// 是否系统内置用户
        /// </summary>
        public int IsCalderoUser
        {
            get { return _isCalderoUser; }
        }
        /// <summary>
        /// 头像
        /// </summary>
        public string Photo
        {
            get { return _photo; }
        }
    }
}
