/*
 * Carries one user's permission settings for one menu as a serializable value object. The
 * constructor copies all nineteen arguments into fields, and Clone rebuilds a copy through that
 * same constructor. Six values (MenuId, Role, DefaultPassed, ManageAll, MenuName,
 * DefaultReplyPassed) have getters only and are fixed once the object exists. The other thirteen
 * have setters, so a caller can adjust flags on a clone without touching the original.
 */
using System;

namespace Web
{
	#region 权限设置（某个用户对某组信息进行编辑之前的权限设置）
	/// <summary>
	/// 保存管理平台的权限设置信息的数据类型（可序列化的）
	/// </summary>
	[Serializable()]
	public class PurviewData
	{
		#region fields
		private int _menuId;
		private bool _canAudit;
		private bool _canSetRecommend;
		private bool _canSetTop;
		private bool _canAdd;
		private bool _canEdit;
		private bool _canDelete;
		private int _role;
		private int _defaultPassed;
		private int _manageAll;
		private string _menuName;
		private int _bigClassID;
		private int _templateID;
		private bool _totalGroupTasksAudit;
		/// <summary>
		/// These two fields can be read and written directly as well as through
		/// LeadingGroupTasksAudit and TasksOver; both paths reach the same storage.
		/// </summary>
		public bool _leadingGroupTasksAudit;
		public bool _tasksOver;
		private bool _canAuditReply;
		private int _defaultReplyPassed;
		/// <summary>
		/// The "" initializer is always overwritten by the constructor, so a null location argument
		/// leaves Location null.
		/// </summary>
		private string _location = "";
		#endregion

		#region constructor
		/// <summary>
		/// 某用户对某菜单的权限
		/// </summary>
		/// <param name="menuId">信息归宿菜单</param>
		/// <param name="canAudit">本菜单信息是否需要审批</param>
		/// <param name="canSetRecommend">是否可推荐</param>
		/// <param name="canSetTop">是否可置顶</param>
		/// <param name="canAdd">是否可添加</param>
		/// <param name="canEdit">是否可编辑</param>
		/// <param name="canDelete">是否可删除</param>
		/// <param name="role">角色(0:一般用户 1:审批者)</param>
		/// <param name="defaultPassed">通过选项的默认值</param>
		/// <param name="manageAll">是否可以管理全局菜单（0:本地 1:全局）</param>
		/// <param name="menuName">菜单名称</param>
		/// <param name="bigClassID">栏目类别ID</param>
		/// <param name="templateID">模板ID</param>
		/// <param name="location">信息所在路径</param>
		/// <param name="totalGroupTasksAudit">总团支部任务审核</param>
		/// <param name="leadingGroupTasksAudit">所领导团支部任务审核</param>
		/// <param name="tasksOver">任务是否完成</param>
		/// <param name="canAuditReply">是否可审批回复</param>
		/// <param name="defaultReplyPassed">回复通过的默认值</param>
		public PurviewData(int menuId,bool canAudit,bool canSetRecommend,bool canSetTop,bool canAdd,bool canEdit,bool canDelete,
			int role, int defaultPassed,int manageAll, string menuName,int bigClassID, int templateID, string location,
			bool totalGroupTasksAudit, bool leadingGroupTasksAudit, bool tasksOver,bool canAuditReply,int defaultReplyPassed)
		{
			// The parameter order differs from the field order: location comes after templateID
			// and before the three task flags, and any caller, Clone included, must follow the
			// parameter order.
			this._menuId=menuId;
			this._canAudit=canAudit;
			this._canSetRecommend=canSetRecommend;
			this._canSetTop=canSetTop;
			this._canAdd=canAdd;
			this._canEdit=canEdit;
			this._canDelete=canDelete;
			this._role=role;
			this._defaultPassed=defaultPassed;
			this._manageAll=manageAll;
			this._menuName=menuName;
			this._bigClassID=bigClassID;
			this._templateID=templateID;
			this._location=location;
			this._totalGroupTasksAudit=totalGroupTasksAudit;
			this._leadingGroupTasksAudit=leadingGroupTasksAudit;
			this._tasksOver=tasksOver;
			this._canAuditReply=canAuditReply;
			this._defaultReplyPassed=defaultReplyPassed;
		}
		#endregion

		#region public Clone Method
		public PurviewData Clone()
		{
			// Arguments are passed in constructor order, not field order. Swapping two same-typed
			// neighbours, such as bigClassID and templateID, would still compile but would
			// exchange their values in the copy.
			PurviewData pd=new PurviewData(this._menuId,this._canAudit,this._canSetRecommend,this._canSetTop,this._canAdd,
				this._canEdit,this._canDelete,this._role, this._defaultPassed,this._manageAll,this._menuName,this._bigClassID ,
				this._templateID, this._location,this._totalGroupTasksAudit,this._leadingGroupTasksAudit,this._tasksOver,
				this._canAuditReply,this._defaultReplyPassed);
			// The copy is independent for every value field; the two strings are shared
			// references, which is harmless because strings are immutable.
			return pd;
		}
		#endregion

		#region properties about purview
		/// <summary>
		/// 菜单ID
		/// </summary>
		public int MenuId
		{
			// No setter, so the menu a record belongs to cannot change; a different menu needs a
			// new instance.
			get{return _menuId;}
		}
		/// <summary>
		/// 审核标志
		/// </summary>
		public bool CanAudit
		{
			// Settable, unlike Role, so a clone's audit flag can be changed while its role stays
			// fixed.
			get{ return _canAudit;}
			set{_canAudit=value;}
		}
		/// <summary>
		/// 设置推荐标志
		/// </summary>
		public bool CanSetRecommand
		{
			get{ return _canSetRecommend;}
			set{_canSetRecommend=value;}
		}
		/// <summary>
		/// 设置置顶标志
		/// </summary>
		public bool CanSetTop
		{
			get{ return _canSetTop;}
			set{_canSetTop=value;}
		}
		/// <summary>
		/// 添加标志
		/// </summary>
		public bool CanAdd
		{
			get{ return _canAdd;}
			set{_canAdd=value;}
		}
		/// <summary>
		/// 编辑标志
		/// </summary>
		public bool CanEdit
		{
			get{ return _canEdit;}
			set{_canEdit=value;}
		}
		/// <summary>
		/// 删除标志
		/// </summary>
		public bool CanDelete
		{
			get{ return _canDelete;}
			set{_canDelete=value;}
		}
		/// <summary>
		/// 角色标志（审核人员或者一般用户）
		/// </summary>
		public int Role
		{
			// Per the constructor docs, 0 is an ordinary user and 1 an approver. The value is
			// stored as is and not range-checked.
			get{return _role;}
		}
		/// <summary>
		/// 编辑信息时相应选项的默认值（对是否通过审核选项的打钩与否有影响）
		/// </summary>
		public int  DefaultPassed
		{
			// Kept as an int rather than a bool, so values beyond 0 and 1 are stored unchanged.
			get{return _defaultPassed;}
		}
		/// <summary>
		/// 是否可以管理全局菜单（0：本地，1：全局）
		/// </summary>
		public int ManageAll
		{
			// Per the constructor docs, 0 means local and 1 means global; nothing here restricts
			// other values.
			get{return _manageAll;}
		}
		/// <summary>
		/// 菜单名称
		/// </summary>
		public string MenuName
		{
			get{return _menuName;}
		}
		/// <summary>
		/// 栏目类别ID
		/// </summary>
		public int BigClassID
		{
			get{return _bigClassID;}
			// Settable, so a clone can be redirected to another column class without rebuilding
			// the whole record.
			set{_bigClassID=value;}
		}
		/// <summary>
		/// 模板ID
		/// </summary>
		public int TemplateID
		{
			get{return _templateID;}
			set{_templateID=value;}
		}
		/// <summary>
		/// 信息所在路径
		/// </summary>
		public string Location
		{
			get{return _location;}
			// Assigning null is accepted and stored as null.
			set{_location=value;}
		}
		/// <summary>
		/// 总团支部任务审核
		/// </summary>
		public bool TotalGroupTasksAudit
		{
			get{return _totalGroupTasksAudit;}
			set{_totalGroupTasksAudit=value;}
		}
		/// <summary>
		/// 所领导团支部任务审核
		/// </summary>
		public bool LeadingGroupTasksAudit
		{
			get{return _leadingGroupTasksAudit;}
			set{_leadingGroupTasksAudit=value;}
		}

		/// <summary>
		/// 任务是否完成
		/// </summary>
		public bool TasksOver
		{
			get{return _tasksOver;}
			set{_tasksOver=value;}
		}
		/// <summary>
		/// 是否可审核回复
		/// </summary>
		public bool CanAuditReply
		{
			get{return _canAuditReply;}
			set{_canAuditReply=value;}
		}
		/// <summary>
		/// 回复通过的默认值（0：未通过，1：通过）
		/// </summary>
		public int DefaultReplyPassed
		{
			// Read-only like DefaultPassed; per its summary, 0 is not passed and 1 is passed.
			get{return _defaultReplyPassed;}
		}
		#endregion
	}
	#endregion

}
