/*
 * Holds a gateway account's settings in plain get/set properties: a list of gateway IP endpoints,
 * an array of route strings, a signature text and two integer fee amounts. Nothing is validated or
 * computed on assignment. The only logic is ToString, which renders the signature and both amounts
 * as three lines of text.
 */
using System;
using System.Net;

namespace PostMsg_Net
{
    /// <summary>
    /// 网关参数
    /// </summary>
    public class ConfigInfo
    {
        //网关IP列表
        private IPEndPoint[] ipInfo;
        //参数变量
        private String[] canumber;
        /// <summary>
        /// Both amounts are whole integers that ToString labels with 分, so a value of 1250 prints
        /// as 1250分 with no decimal conversion.
        /// </summary>
        private int remainFee;
        private int alretFee;
        private string userBrief;
        private string configinfo;

        #region 属性

        /// <summary>
        /// 获取或设置网关IP列表
        /// </summary>
        public IPEndPoint[] IpInfo
        {
            get { return ipInfo; }
            // The setter keeps the caller's array reference rather than a copy, so later changes
            // to that array's elements show through the getter.
            set { ipInfo = value; }
        }
        /// <summary>
        /// 获取或设置路由编号
        /// </summary>
        public String[] Canumber
        {
            get { return canumber; }
            set { canumber = value;; }
        }
        /// <summary>
        /// 获取或设置账户简短说明或者签名
        /// </summary>
        public string UserBrief
        {
            get { return userBrief; }
            set { userBrief = value; }
        }
        /// <summary>
        /// 获取或设置账户余额
        /// </summary>
        public int RemainFee
        {
            get { return remainFee; }
            set { remainFee = value; }
        }
        /// <summary>
        /// 获取或设置报警余额
        /// </summary>
        public int AlertFee
        {
            get { return alretFee; }
            set { alretFee = value; }
        } 
        #endregion
        /// <summary>
        /// 返回对象信息串
        /// </summary>
        /// <returns>对象信息串  </returns>
        public override string ToString()
        {
            // Lines are joined with \r\n, so UserBrief "abc", RemainFee 500 and AlertFee 100 give
            // 签名：abc, 账户余额：500分 and 报警余额：100分, with one space before the first and after the last.
            return string.Format(" 签名：{0}\r\n账户余额：{1}分\r\n报警余额：{2}分 ", this.UserBrief, this.remainFee, this.AlertFee);
        }

    }
}
