/*
 * Holds login credentials. The name setter rejects null or empty input and stores the trimmed
 * text. The password setter stores only the result of MD5.GetMd5String on the trimmed text.
 */
using System;

namespace PostMsg_Net
{
    /// <summary>
    /// 账户信息
    /// </summary>
    public class Account
    {
        private string _name;

        /// <summary>
        /// 用户名
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentException("用户名不能为空");
                _name = value.Trim();
            }
        }

        private string _password;

        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                // The 50-character limit is checked on the trimmed text, which is the same text
                // later passed to MD5.GetMd5String.
                if(value.Trim().Length>50)
                    throw new ArgumentException("密码长度不能超过50字符");
                if(string.IsNullOrEmpty(value))
                    throw new ArgumentException("密码不能为空");
                // The getter therefore returns the converted string and never the text that was
                // assigned.
                _password = MD5.GetMd5String(value.Trim());
            }
        }
    }
}
