/*
 * Shows a download link for a prepared file. Type 1 reports an Excel export, 2 a compressed file
 * and any other value a failure; in every case the link points to Down.aspx with Path and Name.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class User_DownSinUp : System.Web.UI.Page
{
    protected HtmlForm form1;
    protected HyperLink hyDown;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (Type == "1")
            {
                hyDown.Text = "已导出Excel数据，点击下载，下载完毕请关闭！";
            }
            else if (Type == "2")
            {
                hyDown.Text = "已压缩文件，点击下载，下载完毕请关闭！";
            }
            else
            {
                hyDown.Text = "下载失败！";
            }

            hyDown.NavigateUrl = "Down.aspx?path=" + Path + "&fileName=" + Name;
        }
    }

	/// <summary>
	/// Values come from query-string positions: Path 0, Name 1, Type 2; a missing entry gives an
	/// empty string.
	/// </summary>
	public string Type
	{
		get
		{
			try
			{
				return Request.QueryString[2];
			}
			catch
			{
				return string.Empty;
			}
		}
	}


    public string Path
    {
        get
        {
            try
            {
               return Request.QueryString[0];
            }
            catch {
                return string.Empty;
            }
        }
    }

    public string Name
    {
        get
        {
            try
            {
                return Request.QueryString[1];
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
