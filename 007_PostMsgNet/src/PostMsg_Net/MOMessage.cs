/*
 * Carries one message sent up from a handset: an ID, a destination ID, the sending phone number,
 * the text and a receive time. All five values are plain strings behind pass-through properties,
 * so no format is checked, and ReceiveTime is kept as text rather than parsed into a date.
 */
namespace PostMsg_Net
{
    /// <summary>
    /// 手机提交上行对象
    /// </summary>
    public class MOMessage
    {
        #region 字段变量
        /// <summary>
        /// Fields that are never set stay null, since no constructor assigns defaults.
        /// </summary>
        private string id;
        private string destid;
        private string srcterminalid;
        private string msgcontent;
        private string receivetime;

        #endregion

        #region 属性
        /// <summary>
        /// 信息ID
        /// </summary>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// 目的ID
        /// </summary>
        public string DestId
        {
            get { return destid; }
            set { destid = value; }
        }
        /// <summary>
        /// 手机号
        /// </summary>
        public string SrcTerminalId
        {
            get { return srcterminalid; }
            set { srcterminalid = value; }
        }
        /// <summary>
        /// 短信内容
        /// </summary>
        public string MsgContent
        {
            get { return msgcontent; }
            set { msgcontent = value; }
        }
        /// <summary>
        /// 接收时间
        /// </summary>
        public string ReceiveTime
        {
            get { return receivetime; }
            set { receivetime = value; }
        } 
        #endregion
    }
}
