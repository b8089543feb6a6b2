/*
 * Describes one delivery status report, tying a batch Guid to a phone number, two message IDs, an
 * integer state and two timestamps, plus optional raw result and reserve texts. The class is
 * marked Serializable so instances can go through .NET serialization, and every property simply
 * reads or writes its backing field with no checks. The field comments give the times as
 * YYYYMMDDHHMMSS, but the fields hold DateTime values, not that text.
 */
using System;

namespace PostMsg_Net
{
    /// <summary>
    /// 状态报告实体类。
    /// </summary>
    [Serializable]
    public class MTReport
    {
        /// <summary>
        /// The empty constructor leaves every field at its default: Guid.Empty for batchID, null
        /// for the strings, 0 for state and DateTime.MinValue for both times.
        /// </summary>
        public MTReport()
        {
        }

        #region 变量
        private Guid _batchid;      //   批次ID
        private string _phone;     //   下行手机号
        private string _msgid;       //   下行士当量ID
        private string _custommsgid; //   下行自定义ID
        /// <summary>
        /// state is a raw integer with no mapping to meanings here, while originResult holds the
        /// separate text form of the result.
        /// </summary>
        private int _state;         //   状态
        /// <summary>
        /// DateTime is a value type, so a time that was never set reads as DateTime.MinValue rather
        /// than null, and code that treats submitTime as possibly empty has to test for that value.
        /// </summary>
        private DateTime _submittime;//   CMPP网关提交时间，规范：YYYYMMDDHHMMSS
        private DateTime _donetime;  //   CMPP网关完成时间，规范：YYYYMMDDHHMMSS
        private string _originresult;//   原始结果描述（允许为空）
        private string _reserve;     //   保留字段（允许为空）

        #endregion

        #region  属性

        /// <summary>
        /// 与MTMessage信息对应的批次ID
        /// </summary>
        public Guid batchID
        {
            get
            {
                return _batchid;
            }
            set
            {
                _batchid = value;
            }
        }

        /// <summary>
        /// 下行手机号
        /// </summary>
        public string phone
        {
            get
            {
                return _phone;
            }
            set
            {
                _phone = value;
            }
        }

        /// <summary>
        /// 士当量ID
        /// </summary>
        public string msgID
        {
            get
            {
                return _msgid;
            }
            set
            {
                _msgid = value;
            }
        }

        /// <summary>
        /// 自定义ID 
        /// </summary>
        public string customMsgID
        {
            get
            {
                return _custommsgid;
            }
            set
            {
                _custommsgid = value;
            }
        }

        /// <summary>
        /// 结果状态描述
        /// </summary>
        public int state
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }

        /// <summary>
        /// CMPP网关提交时间，规范：YYYYMMDDHHMMSS，下行发送结果反馈该协议内容可以为空
        /// </summary>
        public DateTime submitTime
        {
            get
            {
                return _submittime;
            }
            set
            {
                _submittime = value;
            }
        }


        /// <summary>
        /// 状态刷新时间，规范：YYYYMMDDHHMMSS
        /// </summary>
        public DateTime doneTime
        {
            get
            {
                return _donetime;
            }
            set
            {
                _donetime = value;
            }
        }

        /// <summary>
        /// 原始结果描述（CMPP状态码有16、32系列，根据客户指定返回）
        /// </summary>
        public string originResult
        {
            get
            {
                return _originresult;
            }
            set
            {
                _originresult = value;
            }
        }

        /// <summary>
        /// 保留字段
        /// </summary>
        public string reserve
        {
            get
            {
                return _reserve;
            }
            set
            {
                _reserve = value;
            }
        }

        #endregion
    }
}
