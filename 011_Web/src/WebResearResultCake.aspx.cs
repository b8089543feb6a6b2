/*
 * Renders the survey results of one category as a GIF of pie charts written straight to the
 * response. Init reads the category id from session and calls ShowResult. ShowResult loads the
 * category's questions and sizes one tall bitmap from their number and option counts. For each
 * question not of type 3 it loads the options, draws the stripped title, a pie of option counters
 * and a legend with percentages, moving a shared vertical cursor stepY down the image. ShowResult1
 * instead renders the session verification code as a GIF, and PathPrefix, RConvertUrl, getHeight
 * and getWidth work on URL and attribute text.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using System.IO;

namespace Web
{
    public partial class WebResearResultCake : System.Web.UI.Page
    {
        /// <summary>
        /// Category id taken from session on every request, postbacks included.
        /// </summary>
        protected int bigClassId;
        protected void Page_Load(object sender, EventArgs e)
        {
            Init();
        }
        protected void Init()
        {
            // A missing session value converts to 0.
            bigClassId = Convert.ToInt32(Session["WebResearBigClassPkId"]);
            ShowResult(bigClassId);
        }

        /// <summary>
        /// Measures the text on a 1x1 scratch bitmap first so the real bitmap can be sized exactly
        /// to the text, then draws it dark blue on white and writes it as a GIF; an empty or
        /// missing session code is drawn as "error".
        /// </summary>
        protected void ShowResult1(int bigClassId)//绘制验证码
        {
            Bitmap img = null;
            Graphics g = null;
            string checkCode = (string)Session["u_verifycode"];
            if (checkCode == null || checkCode == "")
            {
                checkCode = "error";
            }
            try
            {
                Font f = new System.Drawing.Font("Courier New", 16, System.Drawing.FontStyle.Bold);
                img = new System.Drawing.Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                g = System.Drawing.Graphics.FromImage(img);
                SizeF s = g.MeasureString(checkCode, f);
                int w = (int)s.Width;
                int h = (int)s.Height;
                g.Dispose();
                img.Dispose();
                img = new System.Drawing.Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                g = System.Drawing.Graphics.FromImage(img);
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                g.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.White), new System.Drawing.Rectangle(0, 0, w, h));
                g.DrawString(checkCode, f, new System.Drawing.SolidBrush(System.Drawing.Color.DarkBlue), 0, 0);
                f.Dispose();
                MemoryStream ms = new MemoryStream();
                img.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                Response.ClearContent();
                Response.ContentType = "image/gif";
                Response.BinaryWrite(ms.ToArray());
                Response.End();
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
            finally
            {
                if (g != null) { g.Dispose(); }
                if (img != null) { img.Dispose(); }
            }
        }

        protected void ShowResult(int bigClassId)//绘制饼图
        {
            DataAccess.GetData get = new DataAccess.GetData();
            DataSet optionscount = get.WebResearQuestionByBigClassId(bigClassId);
            int i = 0;
            // i totals the optionsCount column over questions not of type 3, giving the number of
            // legend rows that each need 30 px in the bitmap height.
            foreach (DataRow dr in optionscount.Tables["table"].Rows)
            {
                if (Convert.ToInt32(dr["optionsType"].ToString()) != 3)
                {
                    i = i + Convert.ToInt32(dr["optionsCount"].ToString());
                }
            }
            // Despite its name this value becomes the bitmap width; it comes from widthNum's text
            // and stays 400 when that text is not an integer.
            int height = 400;//宽
            try
            {
                height = Convert.ToInt32(widthNum.Text.ToLower());
            }
            catch { }

            // Vertical space reserved per question for its title, pie and legend frame.
            int widthIndex = 450;
            int stepY = 0;

            #region  初始化
            Pen myPen = new Pen(Color.Red);
            SolidBrush myBrush = new SolidBrush(Color.YellowGreen);
            SolidBrush myBrushB = new SolidBrush(Color.Blue);
            SolidBrush myBrushBrown = new SolidBrush(Color.Brown);
            Font drawFont = new Font("Courier New", 16, FontStyle.Bold);
            Font drawFontX = new Font("Courier New", 8);

            // Only the first ten slots are filled, so slices and legend entries pick colors with
            // stepx % 10 and repeat after ten options.
            Brush[] bs = new Brush[100];
            bs[0] = new SolidBrush(Color.FromArgb(255, 102, 0));
            bs[1] = new SolidBrush(Color.FromArgb(255, 204, 0));
            bs[2] = new SolidBrush(Color.FromArgb(255, 255, 0));
            bs[3] = new SolidBrush(Color.FromArgb(102, 255, 0));
            bs[4] = new SolidBrush(Color.FromArgb(0, 255, 255));
            bs[5] = new SolidBrush(Color.FromArgb(0, 51, 255));
            bs[6] = new SolidBrush(Color.FromArgb(204, 0, 255));
            bs[7] = new SolidBrush(Color.FromArgb(255, 0, 255));
            bs[8] = new SolidBrush(Color.FromArgb(255, 0, 153));
            bs[9] = new SolidBrush(Color.FromArgb(255, 0, 0));
            #endregion
            Bitmap bitmap = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Graphics graphics = Graphics.FromImage(bitmap);
            bitmap.Dispose();
            graphics.Dispose();
            #region  计算数据
            int w = 0;
            foreach (DataRow drs in optionscount.Tables["table"].Rows)
            {
                Convert.ToInt32(drs["optionsType"].ToString());
            }
            #endregion
            try
            {
                try
                {
                    #region 作图
                    // Height is 450 px per question row plus 30 px per counted option plus 330;
                    // for example, 2 questions with 6 options in all give 900 + 180 + 330 = 1410
                    // px.
                    bitmap = new Bitmap(height, optionscount.Tables["table"].Rows.Count * widthIndex + i * 30 + 30 + 300, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    graphics = Graphics.FromImage(bitmap);
                    graphics.Clear(Color.FromArgb(0, 0, 0));
                    int k = 0;
                    w = 0;
                    foreach (DataRow drs in optionscount.Tables["table"].Rows)
                    {
                        if (Convert.ToInt32(drs["optionsType"].ToString()) != 3)
                        {
                            DataAccess.GetData getoptions = new DataAccess.GetData();
                            DataSet optinos = getoptions.WebResearOptionsByBigClassId(Convert.ToInt32(drs["pkId"].ToString()));
                            if (optinos.Tables["table"].Rows.Count != 0)
                            {
                                int m = optinos.Tables["table"].Rows.Count;
                                Double[] degree = new Double[optinos.Tables["table"].Rows.Count];
                                float[] turn = new float[optinos.Tables["table"].Rows.Count];
                                float startAngle = 0;
                                int stepx = 0;
                                int total = 0;
                                foreach (DataRow optionsdr in optinos.Tables["table"].Rows)
                                {
                                    degree[stepx] = Convert.ToDouble(optionsdr["counter"].ToString());
                                    total = total + (int)degree[stepx];
                                    stepx = stepx + 1;
                                }
                                // When all counters are zero, a total of 1 avoids division by
                                // zero, so every slice spans 0 degrees and every legend entry
                                // shows 0%.
                                if (total == 0)
                                {
                                    total = total + 1;
                                }
                                int x = 100;
                                int y = 100;
                                int width = 150;
                                int height1 = 150;
                                string image = drs["questionName"].ToString();
                                // Matches opening tags and closing tags whose names start with a
                                // lowercase letter; each match is removed from the title before it
                                // is drawn.
                                string pattern = @"(<[a-z]+[^>]*>)|(</[a-z\d]+>)";
                                Regex re = new Regex(pattern);
                                for (Match ma = re.Match(image, 0); ma.Success; ma = ma.NextMatch())
                                {
                                    image = image.Replace(ma.Value, "");
                                }
                                string s = image.Replace("&nbsp;", "") + "调查结果：";
                                int ml = s.Length;
                                int mj = 0;
                                // Wraps the title at 13 characters per line, 20 px apart; a
                                // 30-character string draws 13, 13 and 4 characters and moves
                                // stepY down 60.
                                while (ml > 0)
                                {
                                    graphics.DrawString(s.Substring(mj, ml > 13 ? 13 : ml), drawFont, bs[2],
                                        new Point(80, 20 + stepY));
                                    stepY = stepY + 20;
                                    ml = ml - 13;
                                    mj = mj + 13;
                                }
                                if (optinos.Tables["table"].Rows.Count > 0)
                                {
                                    stepx = 0;
                                    foreach (DataRow optionsDrs in optinos.Tables["table"].Rows)
                                    {
                                        // Each slice angle is 360 / total times its counter, and
                                        // startAngle accumulates so the slices follow each other;
                                        // counters 3 and 1 give 270 and 90 degrees.
                                        turn[stepx] = Convert.ToSingle((360f / Convert.ToSingle(total)) * Convert.ToSingle(degree[stepx]));
                                        graphics.FillPie(bs[stepx % 10], x, stepY + y, width, height1, startAngle, turn[stepx]);
                                        startAngle = startAngle + turn[stepx];
                                        stepx++;
                                    }
                                    // The legend frame starts 300 px below the cursor and grows 30
                                    // px per option, matching the 30 px step of each entry drawn
                                    // below.
                                    graphics.DrawRectangle(myPen, 50, stepY + 300, 300, 50 + optinos.Tables["table"].Rows.Count * 30);
                                    stepx = 0;
                                    foreach (DataRow optionsDrs in optinos.Tables["table"].Rows)
                                    {
                                        graphics.FillRectangle(bs[stepx % 10], 90, stepY + 320, 20, 10);
                                        string imageName = optionsDrs["txtName"].ToString();
                                        string patternName = @"(<[a-z]+[^>]*>)|(</[a-z\d]+>)";
                                        Regex reName = new Regex(patternName);
                                        for (Match maName = reName.Match(imageName, 0); maName.Success; maName = maName.NextMatch())
                                        {
                                            imageName = imageName.Replace(maName.Value, "");
                                        }
                                        // The percentage is counter / total times 100, rounded by
                                        // Convert.ToInt32; counters 3 and 1 show 75% and 25%.
                                        graphics.DrawString("选项" + imageName.Replace("&nbsp;", "") + ":    " + Convert.ToInt32((double)(degree[stepx] / total) * 100) + "%", drawFontX, bs[stepx % 10], 120, stepY + 320);
                                        stepY += 30;
                                        stepx++;
                                    }
                                }
                                // After the last legend entry the cursor moves a further 450 px,
                                // so the next question starts below this block.
                                stepY = stepY + widthIndex;
                                k++;
                            }
                        }
                    }
                    #endregion
                    #region  输出
                    // Encodes the whole bitmap as a GIF and replaces any buffered page output with
                    // it.
                    MemoryStream ms = new MemoryStream();
                    bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                    Response.ClearContent();
                    Response.ContentType = "image/gif";
                    Response.BinaryWrite(ms.ToArray());
                    Response.End();
                    #endregion
                }
                catch (Exception Ex)
                {
                    // Any failure while drawing or encoding is written to the response as text
                    // instead of an image.
                    Response.Write(Ex.Message);
                }
            }
            finally
            {
                if (graphics != null) { graphics.Dispose(); }
                if (bitmap != null) { bitmap.Dispose(); }
            }
        }
        /// <summary>
        /// Replaces every occurrence of "./" in content with the absolute prefix from PathPrefix.
        /// </summary>
        protected string RConvertUrl(string content)
        {
            content = content.Replace("./", PathPrefix);
            return content;
        }

        /// <summary>
        /// Builds an absolute http prefix from the request host, the port unless it is 80, and the
        /// application path, always ending in a slash; port 8080 with application path /app gives
        /// http, the host, :8080, /app and a trailing slash, while a root application path adds
        /// nothing before that slash.
        /// </summary>
        protected string PathPrefix
        {
            get
            {
                // 站点物理根目录的URL映射
                string mapPath = this.Context.Request.ApplicationPath;
                // 端口号
                int port = this.Context.Request.Url.Port;

                // 处理多站点时的物理根目录
                if (mapPath == "/")
                {
                    mapPath = "";
                }

                // 获取到站点根目录的话就直接可以拼接了
                string root;

                // 采用默认的80端口时就不显示端口号
                if (port == 80)
                {
                    root = this.Context.Request.Url.Host + mapPath;
                }
                else // 需要显示80以外的那个端口号
                {
                    root = this.Context.Request.Url.Host + ":" + port.ToString() + mapPath;
                }

                string aPrefix = "http://" + root + "/";

                return aPrefix;
            }
        }
        /// <summary>
        /// Takes the text after the first '=' up to the next space and parses it; for a string such
        /// as height=120 width=80, segment 1 is "120 width", giving 120. Throws when there is no
        /// '=' or the value is not an integer.
        /// </summary>
        protected int getHeight(string image)
        {
            string[] img = image.Split(new char[] { '=' });
            string[] img1 = img[1].Split(new char[] { ' ' });
            int height = Convert.ToInt32(img1[0].ToString().Trim());
            return height;
        }
        /// <summary>
        /// Works like getHeight but reads the segment after the second '='; the same example yields
        /// 80 from segment 2, "80".
        /// </summary>
        protected int getWidth(string image)
        {
            string[] img = image.Split(new char[] { '=' });
            string[] img1 = img[2].Split(new char[] { ' ' });
            int width = Convert.ToInt32(img1[0].ToString().Trim());
            return width;
        }
    }
}
