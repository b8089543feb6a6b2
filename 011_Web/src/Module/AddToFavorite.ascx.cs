/*
 * Gives the homePage link a client-side onclick that calls window.external.AddFavorite with the
 * current page's URL and title.
 */
using System;

namespace Web.Module
{
    /// <summary>
    /// AddToFavorite 的摘要说明
    /// </summary>
    public partial class AddToFavorite : ModuleBase
    {
        public int Width;
        public int Height;

        protected void Page_Load(object sender, EventArgs e)
        {
            homePage.Attributes.Add("onclick", "window.external.AddFavorite(location.href,document.title);");
        }
    }
}
