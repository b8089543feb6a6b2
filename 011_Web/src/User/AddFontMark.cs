/*
 * Writes a text watermark onto an uploaded image in images/SignUpUploadFiles/<tableName>. The text
 * is drawn once in the configured colour, then again offset by the shadow size in the shadow
 * colour. The result is saved under a new timestamped name, the original file is deleted, and the
 * new name is returned. Any failure returns "".
 */
using System;
using System.IO;
using System.Drawing;
using System.Web;
using Common;

namespace Web.User
{
    /// <summary>
    /// 字符水印的处理过程
    /// </summary>
    public class AddFontMark
    {

        private string _tableName = "";//表名
        private string _fontText = "";//水印文字

        private string _fileName = "";//文件名
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="fontText"></param>
        /// <param name="fileName"></param>
        public AddFontMark(string tableName, string fontText, string fileName)
        {
            this._tableName = tableName;
            this._fontText = fontText;
            this._fileName = fileName;
        }
        /// <summary>
        /// 处理后的图片文件名，如果处理失败，则返回空字符串
        /// </summary>
        /// <returns></returns>
        public string AddMark()
        {
            string _reFileName = "";                          //处理生成的图片文件名	
            try
            {
                //处理该图片
                string extension = Path.GetExtension(this._fileName).ToUpper();       //取得图片文件的扩展名
                // The name uses the 24-hour "HH" plus a unique suffix, so uploads in one folder
                // get distinct names.
                string newfileName = DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + Guid.NewGuid().ToString("N") + "_new" + extension;      //生成一个新的文件名
                // tableName picks the subfolder, and the source file and the new file both live in
                // it.
                string _filePath = HttpContext.Current.Server.MapPath("~/images/SignUpUploadFiles/" + this._tableName); //获得图片文件所在路径
                string newfilePath = _filePath + "/" + newfileName;  //增加水印之后保存的文件名，添加"_new"部分
                _filePath = _filePath + "/" + this._fileName;             //图片文件完整磁盘路径及文件名,固定化
                // Image.FromFile keeps the file locked until the image is disposed, which is why
                // the delete below comes after Dispose.
                System.Drawing.Image image = System.Drawing.Image.FromFile(_filePath);
                // Graphics.FromImage throws for indexed pixel formats. The catch then turns that
                // into an empty result.
                Graphics g = Graphics.FromImage(image);
                g.DrawImage(image, 0, 0, image.Width, image.Height);         //将文件以image格式保存到g里面
                //开始在g上处理
                int x = image.Width;            
                int y = image.Height;
                int wordx;                          //字符占用的宽度
                int wroidy = Config.watermarkFontSize;  //字符占用的高度
                // The width is estimated as font size times character count, so size 12 with 5
                // characters gives 60.
                wordx = Config.watermarkFontSize * this._fontText.Length;                      //估算字符占用的宽度
                int[] places = new int[2];                    //存储计算出的位置
                places = watermarkPlace(x, y, wordx, wroidy);  //计算位置
                x = places[0];                                //设置X 位置
                y = places[1];								  //设置Y 位置
                System.Drawing.Font crFont = new System.Drawing.Font(Config.watermarkFont, Config.watermarkFontSize); //使用字体
                System.Drawing.Brush crBrush = new SolidBrush(ColorTranslator.FromHtml(Config.watermarkFontColor));   //打印字体
                System.Drawing.Brush crBrushShadow = new SolidBrush(ColorTranslator.FromHtml(Config.watermarkShadowColor));       //打印字体(阴影)
                string strText = this._fontText;                                               //打印文本
                // The shadow pass is drawn after the main text, so it lies on top wherever the two
                // overlap.
                g.DrawString(strText, crFont, crBrush, x, y);       //输出字符串
                x += Config.watermarkShadowSize;                                 //位置偏移(阴影)
                y += Config.watermarkShadowSize;                                 //位置偏移
                g.DrawString(strText, crFont, crBrushShadow, x, y); //输出字符串(阴影)
                g.Dispose();                                                    //释放所有空间
                //处理完毕
                image.Save(newfilePath); //保存处理完毕之后的文件
                image.Dispose();                                               //释放图片文件空间
                // The original is deleted only after the new file has been saved.
                if (File.Exists(_filePath))
                {
                    File.Delete(_filePath);                                    //将原始文件删除
                }
                _reFileName = newfileName;                                     //返回处理过之后的文件名
            }
            catch
            {

            }
            // Any exception above lands in the empty catch and leaves "" as the result.
            return _reFileName;                                   //返回结果

        }

        /// <summary>
        /// 根据设置参数，返回字符水印输出的X，Y坐标
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="wx"></param>
        /// <param name="wy"></param>
        /// <returns></returns>
        protected int[] watermarkPlace(int x, int y, int wx, int wy)
        {
            // Positions use 10%, 50% or 90% of the image size. For example, MM on a 400x300 image
            // with text 60 wide gives x=200-30=170 and y=150. RB with text height 12 gives
            // x=360-60=300 and y=270-12=258.
            switch (Config.watermarkPlace)
            {
                case "LT":              //左上角
                    x = (int)(x * 0.1);
                    y = (int)(y * 0.1);
                    break;
                case "LM":              //左中
                    x = (int)(x * 0.1);
                    y = (int)(y * 0.5);
                    break;
                case "LB":              //左下
                    x = (int)(x * 0.1);
                    y = (int)(y * 0.9);
                    break;
                case "TM":              //顶部中间
                    x = (int)((x * 0.5) - (wx * 0.5));
                    y = (int)(y * 0.1);
                    break;
                case "MM":              //中间
                    x = (int)((x * 0.5) - (wx * 0.5));
                    y = (int)(y * 0.5);
                    break;
                case "BM":              // 底部中间
                    x = (int)((x * 0.5) - (wx * 0.5));
                    y = (int)(y * 0.9);
                    break;
                case "RT":              //右边顶部
                    x = (int)((x * 0.9) - (wx * 1));
                    y = (int)(y * 0.1);
                    break;
                case "RM":              //右边中间
                    x = (int)((x * 0.9) - (wx * 1));
                    y = (int)((y * 0.5) - (wy * 0.5));
                    break;
                case "RB":              //右边底部
                    x = (int)((x * 0.9) - (wx * 1));
                    y = (int)((y * 0.9) - (wy * 1));
                    break;
                // An unknown setting leaves x and y at the full width and height, the image's
                // bottom-right corner.
                default:
                    break;

            } //end switch

            return new int[] { x, y };

        }


    }
}
