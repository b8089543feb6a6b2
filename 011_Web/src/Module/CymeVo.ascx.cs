/*
 * Reads paging and display settings from the itemParameters text, then loads one page of CymeVo
 * records for the configured big class during Page_Load. The results and totals are exposed as
 * public fields for the markup to use. getAparams must run first, because Gets uses the
 * currentPage, recordNum and bigClassID values that it sets.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess.Model;

namespace Web.Module
{
    public partial class CymeVo : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.TextBox itemParameters;
        public int bigClassID;
        public int layoutTemplateId;
        public int recordNum;
        public int recordCount;
        public int pageCount;
        public int width;
        public string bottomMoreInfoImageVar;
        public string titlepic;
        public bool userIntercept;
        /// <summary>
        /// Keeps this default of 10 unless userIntercept is on and an interceptNums value is given.
        /// </summary>
        public int interceptNums = 10;
        public int currentPage;
        public int pageSize;
        
        public IList<DataAccess.Model.CymeVo> _list;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            getAparams();
            // Filters on "BigClassID = " plus the id; Gets fills recordCount and pageCount through
            // out parameters.
            _list = DataAccess.Model.CymeVo.Gets(currentPage, recordNum, "BigClassID = " + bigClassID, "", "", out recordCount, out pageCount);
        }

        /// <summary>
        /// Reads the first five values by position (width, bigClassID, recordNum, layoutTemplateId,
        /// titlepic) and the rest by key. Array.IndexOf returns -1 for a missing key, so indexing
        /// with it throws IndexOutOfRangeException.
        /// </summary>
        private void getAparams()
        {
            string[] itemSplit = this.itemParameters.Text.Trim().Split('@');
            int splitLen = itemSplit.Length;
            string[] itemKey = new string[splitLen];
            string[] itemValue = new string[splitLen];
            for (int i = 0; i < splitLen; i++)
            {
                string[] tempSplit = itemSplit[i].Split('=');
                itemKey[i] = tempSplit[0];
                itemValue[i] = tempSplit.Length > 1 ? tempSplit[1] : "";
            }
            this.bigClassID = Convert.ToInt32(itemValue[1]);
            this.layoutTemplateId = Convert.ToInt32(itemValue[3]);
            this.recordNum = Convert.ToInt32(itemValue[2]);
            this.width = Convert.ToInt32(itemValue[0]);
            this.titlepic = itemValue[4].ToString();
            this.bottomMoreInfoImageVar = itemValue[Array.IndexOf(itemKey, "topMoreInfoImageVar")];
            // Any value other than "0", even an empty one, turns interception on.
            this.userIntercept = itemValue[Array.IndexOf(itemKey, "userIntercept")] == "0" ? false : true;
            if (userIntercept)
            {
                this.interceptNums = Convert.ToInt32(itemValue[Array.IndexOf(itemKey, "interceptNums")]);
            }
            this.currentPage = Convert.ToInt32(itemValue[Array.IndexOf(itemKey, "currentPage")]);
            this.pageSize = Convert.ToInt32(itemValue[Array.IndexOf(itemKey, "pageSize")]);
        }
	}
}
