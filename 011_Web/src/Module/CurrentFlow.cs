/*
 * Shows a site's total visit count and the number of visitors currently online in two labels.
 * Page_Load first unpacks the positional parameter string in itemParameters. On the first request
 * only, it reads the total from GetData.Stat and the online count from application state, colors
 * both labels and binds.
 */
namespace Web.Module {
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Data;
    using System.Drawing;
    using DataAccess;
    using Common;

    /// <summary>
    ///    当前人数
    /// </summary>
    public class CurrentFlow : ModuleBase {

        protected System.Web.UI.WebControls.Label TotalLabel;

        protected System.Web.UI.WebControls.Label CurrentLabel;

        protected System.Web.UI.WebControls.TextBox itemParameters;

        /// <summary>
        ///   模块使用参数 
        /// </summary>
        public int Width;
        public int Height;
        public string FontColor;
        public string BackgroundColor;
        public string BackgroundPic;


        /// <summary>
        ///   页面初始化 
        /// </summary>

        protected void Page_Load(object sender, System.EventArgs e) {
            // Runs on postbacks too, so Width, Height and the colors are set on every request, not
            // only the first.
            getAparams();
            //绑定数据到页面
            if(!IsPostBack) {

                // A blank picture name is left as is; a name such as "sky.jpg" becomes PathPrefix
                // plus "images/background/sky.jpg".
                if(BackgroundPic.Trim() != "") {
                    BackgroundPic = PathPrefix + "images/background/" + BackgroundPic;
                }

                GetData obj = new GetData();
                DataSet ds = obj.Stat();

                DataRow dr = ds.Tables["table"].Rows[0];
                int timeAll = 0;


                // The total is the first column of the first row of the "table" result, so that
                // table must hold at least one row.
                timeAll = Convert.ToInt32(dr[0].ToString());

                TotalLabel.Text = "本站访问人次：" + timeAll.ToString();
                CurrentLabel.Text = "当前在线：" + Application["currentOnline"].ToString();

                // FontColor must be an HTML color such as "#336699", or a named color that
                // ColorTranslator.FromHtml can parse.
                TotalLabel.ForeColor = System.Drawing.ColorTranslator.FromHtml(FontColor);
                CurrentLabel.ForeColor = System.Drawing.ColorTranslator.FromHtml(FontColor);

                this.DataBind();
            }
        }

        protected override void OnInit(EventArgs e) {

            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent() {

        }


        /// <summary>
        /// 得到模块参数
        /// </summary>
        private void getAparams() {
            //上部采用自动拆分字符串
            string[] tempstr = itemParameters.Text.Trim().Split('@');

            int nums = tempstr.Length;
            string[] aparams = new string[nums];
            string[] avalue = new string[nums];

            // Parameters are read by position, not by name, and the text after the last '@' is
            // skipped: "w=200@c=#000@b=#fff@p=@h=30@" splits into six parts and only the first
            // five are parsed.
            for(int i = 0; i < tempstr.Length - 1; i++) {
                string[] tempstrs = tempstr[i].Split('=');
                aparams[i] = tempstrs[0];
                avalue[i] = tempstrs[1];
            }
            //对参数赋值
            Width = Convert.ToInt32(avalue[0]);
            FontColor = avalue[1];
            BackgroundColor = avalue[2];
            BackgroundPic = avalue[3];
            Height = Convert.ToInt32(avalue[4]);
        }


    }
}
