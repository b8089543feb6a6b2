/*
 * Generates a four-character verification code, stores it in the session under "u_verifycode", and
 * returns it as a GIF drawn on the fly. Page_Load turns off caching and calls init, which gets the
 * code from GenVerifycode, saves it in the session before drawing, paints lines, gradient text,
 * noise and a border, then streams the image.
 */
using System;
using System.Web;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Web.User
{
    /// <summary>
    /// 生成验证码图片
    /// </summary>
    public class verifyImg : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        public void Page_Load(object sender, System.EventArgs e)
        {
            // Each load stores a new code in the session, so a cached image could show text that
            // no longer matches it.
            Context.Response.Cache.SetCacheability(HttpCacheability.NoCache);

            init();
        }

        /// <summary>
        /// 初始化页面
        /// </summary>
        private void init()
        {
            string code = GenVerifycode();
            Session["u_verifycode"] = code;
            // The width grows 14 pixels per character plus 8 of padding; four characters give a 64
            // by 25 image.
            Bitmap image = new Bitmap(code.Length * 14 + 8, 25);
            Graphics g = Graphics.FromImage(image);

            try
            {
                g.Clear(System.Drawing.Color.White);
                Random random = new Random();
                for (int i = 0; i < 8; i++)//背景
                {
                    int x1 = random.Next(image.Width);
                    int x2 = random.Next(image.Width);
                    int y1 = random.Next(image.Height);
                    int y2 = random.Next(image.Height);
                    // The first six lines are silver and the last two sky blue.
                    if (i < 6)
                        g.DrawLine(new Pen(Color.Silver), x1, y1, x2, y2);
                    else
                        g.DrawLine(new Pen(Color.SkyBlue), x1, y1, x2, y2);
                }
                System.Drawing.Font f = new System.Drawing.Font("Arial", 14, System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Bold);
                LinearGradientBrush LBrush = new LinearGradientBrush(new Rectangle(0, 0, image.Width, image.Height),
                    Color.DarkCyan, Color.Blue, 1.2f, true);//颜色渐变
                g.DrawString(code, f, LBrush, 2, 2);

                for (int i = 0; i < 50; i++)//噪点
                {
                    int x = random.Next(image.Width);
                    int y = random.Next(image.Height);
                    // Random.Next returns a non-negative int used as ARGB, so the alpha byte is at
                    // most 127.
                    image.SetPixel(x, y, Color.FromArgb(random.Next()));
                }
                // The border uses Width - 1 and Height - 1 so the right and bottom edges stay
                // inside the bitmap.
                g.DrawRectangle(new Pen(Color.Silver), 0, 0, image.Width - 1, image.Height - 1);

                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                ms.WriteTo(Response.OutputStream);
                ms.Close();
                Response.ContentType = "image/gif";

            }
            finally
            { 
                // Runs even if drawing or saving throws, so the bitmap and graphics are always
                // released.
                image.Dispose();
                g.Dispose();
            }
        }

        /// <summary>
        /// 生成验证码
        /// </summary>
        /// <returns>随机字母和数字串</returns>
        private string GenVerifycode()
        {
            int num;
            char cha;
            string code = string.Empty;
            byte[] buffer = new byte[4];
            using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                for (int i = 0; i < 4; ++i)
                {
                    // The buffer is refilled for every character.
                    rng.GetBytes(buffer);
                    // The mask clears the sign bit, so the remainders below stay non-negative.
                    num = BitConverter.ToInt32(buffer, 0) & int.MaxValue;
                    // A remainder of 0 gives a lowercase letter, otherwise a digit: num 30 gives
                    // 30 % 26 = 4, which is 'e'; num 7 gives the digit '7'.
                    if ((num % 3) == 0)
                    {
                        cha = (char)(97 + (ushort)(num % 26));
                    }
                    else
                    {
                        cha = (char)(48 + (ushort)(num % 10));
                    }
                    code += cha;
                }
            }
            return code;
        }
    }
}
