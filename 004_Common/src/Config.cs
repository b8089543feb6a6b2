/*
 * Fills the public static fields below from the database by name, using reflection. init walks
 * every sitePara row, mapping SSO-group codes to their SSO field names, then copies the first row
 * of unitInfo and of siteBasicProperty onto fields with the same names, and finally stores the raw
 * buildByAsp value. Later steps overwrite earlier ones when names collide. Any exception in init
 * is swallowed and reported only as false, keeping whatever fields were already set.
 * configSiteBasicProperty, configSSO and configAspProperty2 can each be called alone to reload one
 * group.
 */
using System;
using System.Data;
using System.Reflection;
using DataAccess;

namespace Common
{
	/// <summary>
	/// 站点配置：启动时从数据库读入，页面直接读写这些静态值。
	/// sitePara 表每行 (ptype, pcode, pvalue) 的 pcode 与同名字段对应（不分大小写，SSO 组加前缀 SSO）；
	/// siteBasicProperty、unitInfo 两表首行的列与同名字段对应；AspProperty.buildByAsp 为 encryptString。
	/// 表中没有的值保持下面的默认值。
	/// </summary>
	public class Config
	{
		#region 站点
		public static string siteName = "";
		public static string keyword = "";
		public static string description = "";
		public static int pageSize = 20;
		public static int outputCacheTime = 60;
		public static int newsOpenMode = 1;
		/// <summary>
		/// Converted as a double, so a fractional value such as 1.5 is accepted.
		/// </summary>
		public static double showNewHours = 24;
		public static int showHotClick = 100;
		public static int newsDefaultClick = 0;
		public static bool IsShowinfo = true;
		public static int isAllowNewsUpdtime = 0;
		public static int isAllowCopy = 1;
		public static int isAllowContribute = 0;
		public static int IsAllowCtb = 0;
		public static int defaultPassed = 0;
		public static int IsStatic = 0;
		public static int IsAutoUpdate = 0;
		public static bool IsRefreshNewsTemplate = false;
		public static int IsPushwx = 0;
		public static int IsPushwk = 0;
		public static bool MessageVerifyMode = false;
		public static bool IsCluster = false;
		public static string versionId = "";
		#endregion

		#region 评论
		public static int review = 0;
		public static int reviewCheck = 0;
		public static int reviewAlternation = 0;
		public static string reviewFiltrate = "";
		public static int showIp = 0;
		#endregion

		#region 敏感词
		public static bool SensitiveWordMonitorEnable = false;
		public static bool SensitiveWordMonitorPostPlatform = false;
		public static string SensitiveWordMonitorPostPlatformServiceUrl = "";
		#endregion

		#region 信息共享
		public static string shareNewsUrl = "";
		public static string shareNewsUrlAddress = "";
		public static string shareUrl = "";
		#endregion

		#region 注册
		public static int allowReg = 1;
		public static int allowLogin = 1;
		public static int examine = 0;
		#endregion

		#region 上传（扩展名以|分隔，大小以K计，0为不限）
		public static string picType = "jpg|jpeg|gif|png|bmp";
		public static string flashType = "swf|flv";
		public static string mediaType = "mp3|mp4|wma|wmv|avi|asf|rm|rmvb|mpg|mpeg";
		public static string pdfType = "pdf";
		public static string otherType = "doc|docx|xls|xlsx|ppt|pptx|txt|rar|zip";
		public static int picSize = 2048;
		public static int flashSize = 10240;
		public static int mediaSize = 51200;
		public static int pdfSize = 10240;
		public static int otherSize = 10240;
		#endregion

		#region 水印
		public static int watermarkUseMode = 0;
		public static int watermarkStat = 0;
		public static string watermarkText = "";
		public static string watermarkFont = "宋体";
		public static int watermarkFontSize = 12;
		public static string watermarkFontColor = "#FFFFFF";
		public static string watermarkShadowColor = "#000000";
		public static int watermarkShadowSize = 1;
		public static string watermarkPic = "";
		public static string watermarkPlace = "RB";
		public static int watermarkClarity = 10;
		#endregion

		#region 统一认证
		/// <summary>
		/// SSOType and SSOServerId are strings, so whatever text sitePara holds is kept as is.
		/// </summary>
		public static string SSOType = "0";
		public static string SSOServiceUrl = "";
		public static string SSOPassportUrl = "";
		public static string SSOMemberUrl = "";
		public static string SSOOfficeUrl = "";
		public static string SSOServerId = "0";
		public static string SSOServerKey = "";
		public static string SSOWebUrl = "";
		public static string SSORoot = "";
		/// <summary>
		/// Filled from the pcode "control"; as a bool it becomes true only for "1" or "true".
		/// </summary>
		public static bool SSOControl = false;
		public static bool SSOLoginMode = false;
		#endregion

		#region 授权
		public static bool buildByAsp = false;
		public static bool canChangeSN = false;
		public static string encryptString = "";
		#endregion

		/// <summary>
		/// 读入全部配置；成功返回 true（参数保留，调用处都传 0）。
		/// </summary>
		public static bool init(int type)
		{
			try
			{
				GetData gd = new GetData();
				foreach (DataRow dr in gd.SitePara().Tables[0].Rows)
				{
					string code = dr["pcode"].ToString().Trim();
					// Only ptype "sso", compared trimmed and case-insensitively, is renamed
					// through ssoField; every other pcode must match a field name directly.
					if (dr["ptype"].ToString().Trim().ToLower() == "sso")
					{
						code = ssoField(code);
					}
					set(code, dr["pvalue"]);
				}
				// unitInfo and then siteBasicProperty are applied after sitePara, so any column
				// named like a field replaces the sitePara value.
				setRow(new GetData().UnitInfo());
				configSiteBasicProperty();
				configAspProperty2();
				return true;
			}
			catch
			{
				// Fields set before the failure keep their new values; only the remaining steps
				// are skipped.
				return false;
			}
		}

		/// <summary>
		/// 站点属性（siteBasicProperty 表首行）
		/// </summary>
		public static void configSiteBasicProperty()
		{
			setRow(new GetData().GetSingleTable("siteBasicProperty", ""));
		}

		/// <summary>
		/// 统一认证（sitePara 的 SSO 组）
		/// </summary>
		public static void configSSO()
		{
			// Unlike init, this reloads only the SSO group, fetched by GetSiteparaData with the
			// group name.
			foreach (DataRow dr in new GetData().GetSiteparaData("SSO").Tables[0].Rows)
			{
				set(ssoField(dr["pcode"].ToString().Trim()), dr["pvalue"]);
			}
		}

		/// <summary>
		/// 站点的 ASP 属性：buildByAsp 原值（"0"/"1" 或加密串）
		/// </summary>
		public static void configAspProperty2()
		{
			DataTable dt = new GetData().GetAspProperty().Tables[0];
			if (dt.Rows.Count > 0)
			{
				// Only the first row is used; with no rows, encryptString keeps its previous
				// value.
				encryptString = dt.Rows[0]["buildByAsp"].ToString().Trim();
			}
		}

		// sitePara SSO 组的 pcode 与字段名：control、passportsel 两项为开关。
		private static string ssoField(string pcode)
		{
			// For example, pcode "ServiceUrl" becomes SSOServiceUrl and "ssotype" becomes SSOType,
			// while "passportsel" maps to SSOLoginMode instead of a name with the SSO prefix.
			switch (pcode.ToLower())
			{
				case "ssotype": return "SSOType";
				case "passportsel": return "SSOLoginMode";
				default: return "SSO" + pcode;
			}
		}

		private static void setRow(DataSet ds)
		{
			// A missing table or an empty result leaves every field unchanged.
			if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
			{
				return;
			}
			DataRow dr = ds.Tables[0].Rows[0];
			foreach (DataColumn dc in ds.Tables[0].Columns)
			{
				set(dc.ColumnName, dr[dc]);
			}
		}

		// 按名字（不分大小写）给字段赋值；没有此字段或值不能转换时不变。开关以 "1"/"true" 为真。
		private static void set(string name, object value)
		{
			// IgnoreCase lets a column named SITENAME reach siteName; only public static fields
			// qualify, so columns with no matching field are ignored.
			FieldInfo fi = typeof(Config).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
			// NULL cells are skipped, so a NULL in the database keeps the current value instead of
			// clearing it.
			if (fi == null || value == null || value == DBNull.Value)
			{
				return;
			}
			string s = value.ToString().Trim();
			try
			{
				if (fi.FieldType == typeof(bool))
				{
					// Any other text, such as "yes" or "0", sets false.
					fi.SetValue(null, s == "1" || s.ToLower() == "true");
				}
				else
				{
					// Convert.ChangeType parses with the current culture, so "abc" for an int
					// field throws FormatException and the field keeps its value. Only format and
					// overflow errors are caught here; anything else goes up to init, which
					// returns false.
					fi.SetValue(null, Convert.ChangeType(s, fi.FieldType));
				}
			}
			catch (FormatException)
			{
			}
			catch (OverflowException)
			{
			}
		}
	}
}
