using System;
using System.Data;
using System.Timers;
using DataAccess;

namespace Common
{
	/// <summary>
	/// 站点的定时任务和访问者网络判断
	/// </summary>
	public class Utility
	{
		private static System.Collections.Generic.List<Timer> timers = new System.Collections.Generic.List<Timer>();

		/// <summary>
		/// 每隔 interval 毫秒执行一次 handler（随应用程序一直运行）
		/// </summary>
		public static void Timer(double interval, ElapsedEventHandler handler)
		{
			Timer timer = new Timer(interval);
			timer.Elapsed += handler;
			timer.AutoReset = true;
			timer.Enabled = true;
			lock (timers)
			{
				timers.Add(timer);
			}
		}

		/// <summary>
		/// 每日一统计（每天第一次访问首页时执行）。访问数由 UpDateStat 在每个新会话时按日记入 Stat 表，
		/// 不需要换日处理，这里没有要做的事。
		/// </summary>
		public static void oneDay()
		{
		}

		/// <summary>
		/// 信息有效期每日递减：validDays 大于 0 的信息减一天，到 0 即为“已结束”（-1 为长期有效）。
		/// </summary>
		public static void InfoValidUpdate()
		{
			new ModifyDataBase().RunProcForText("update news set validDays = validDays - 1 where validDays > 0", null);
		}

		/// <summary>
		/// ip 落在 lockIp 表的某个地址段（ip1..ip2）内时为内网，返回 1；否则返回 0。
		/// </summary>
		public static int internalNetwork(string ip)
		{
			long value = webBase.ConvertString.stringToIp(ip);
			foreach (DataRow dr in new GetData().LockIp().Tables[0].Rows)
			{
				if (Convert.ToDouble(dr["ip1"]) <= value && value <= Convert.ToDouble(dr["ip2"]))
				{
					return 1;
				}
			}
			return 0;
		}
	}
}
