/*
 * Serves a JSON HTTP endpoint that checks an access key derived from the application serial number
 * before doing anything else. A POST with type=setapi replaces the siteDataex table with rows sent
 * as an encoded, encrypted JSON array, but only when the sent version matches the unit's
 * versionId. Any other call looks up a siteDataex row by its mcode and runs the SQL text stored in
 * that row. Its parameters come from the row's parameter column, with values taken from the
 * request, and the result sets are returned as JSON. Every outcome writes a reply with a numeric
 * ret and calls Response.End, which stops the request, so only one reply is ever written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Script.Serialization;
using System.Security.Cryptography;
using LitJson;
using DataAccess;

namespace Web.API
{
    /// <summary>
    /// siteDataEX 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class siteDataEX : IHttpHandler
    {
        /// <summary>
        /// Holds the current request's context; each instance serves only one request because
        /// IsReusable returns false.
        /// </summary>
        private HttpContext context;

        public void ProcessRequest(HttpContext context)
        {
            this.context = context;
            // Stays empty when the ak parameter is absent, because the null ToString() throws and
            // the empty catch swallows it, which leads to the ret 1 reply below.
            string ak = "";
            string code = "";
            try
            {
                if (context.Request.RequestType.ToUpper() == "POST")
                {
                    ak = System.Web.HttpUtility.HtmlEncode(context.Request.Params["ak"].ToString());
                }
                else
                {
                    ak = System.Web.HttpUtility.HtmlEncode(context.Request.Params.Get("ak").ToString());
                }
            }
            catch { }
            Hashtable ht = new Hashtable();
            // Reply codes used here: 0 success, 1 empty ak or code, 2 wrong ak, 3 unknown code, 4
            // version mismatch.
            if (ak == "")
            {
                ht["ret"] = 1;
                ht["msg"] = "AK码不能为空";
                context.Response.AddHeader("Content-Type", "text/html; charset=utf-8");
                context.Response.AddHeader("Access-Control-Allow-Origin", "*");
                context.Response.Write(LitJson.JsonMapper.ToJson(ht));
                context.Response.End();
            }
            // The expected key is the MD5 of the serial number in uppercase hex, with a fixed
            // suffix appended, hashed with MD5 again. Equals is case-sensitive, so the caller must
            // send that same uppercase hex string.
            string akMD5 = FormsAuthentication.HashPasswordForStoringInConfigFile(FormsAuthentication.HashPasswordForStoringInConfigFile(SystemFramework.ApplicationConfiguration.SerialNo,"MD5") + "galdaza", "MD5").ToString();
            if (ak.Equals(akMD5))
            {
                // A missing type is treated as empty, so any request without type=setapi falls
                // through to the lookup branch.
                if (context.Request.RequestType.ToUpper() == "POST" && (context.Request.Params["type"] ?? "").ToLower() == "setapi")
                {
                    GetData dGetData = new GetData();
                    DataSet ds = new DataSet();
                    ds = dGetData.UnitInfo();
                    string version = context.Request.Params["version"].ToString();
                    version = System.Web.HttpUtility.UrlDecode(version);
                    // The version is URL-decoded, then Base64-decoded as UTF-8, before it is
                    // compared with versionId from the first UnitInfo row.
                    version = base64Decode(version);
                    if (version.Equals(ds.Tables[0].Rows[0]["versionId"].ToString()))
                    {
                        string jsonStr = context.Request.Params["json"].ToString();
                        SystemFramework.des dd = new SystemFramework.des();
                        jsonStr = System.Web.HttpUtility.UrlDecode(jsonStr);
                        jsonStr = base64Decode(jsonStr);
                        // The json parameter goes through the same URL and Base64 decoding and
                        // then through des.Decrypto, and the result must be a JSON array of
                        // objects for ToDataTable.
                        jsonStr = dd.Decrypto(jsonStr);
                        //ToTadble中的数据也要设置主键
                        DataTable updataTable = ToDataTable(jsonStr);
                        // Both tables are keyed on mcode, so Merge matches incoming rows to stored
                        // rows by that column instead of appending duplicates.
                        updataTable.PrimaryKey = new DataColumn[] { updataTable.Columns["mcode"] };
                        //先删除原表数据
                        string sqlstr = "delete from siteDataex";
                        DeleteData dlt = new DeleteData();
                        // The delete runs before the reload, so once it has emptied the table, the
                        // merge marks every incoming row as added.
                        dlt.DeleteRowForText(sqlstr, 1);
                        //设置MCode作为主键
                        string exsql = "select * from siteDataex";
                        GetData getdata = new GetData();
                        DataSet exds = new DataSet();
                        exds = getdata.FillDataSet(exsql, CommandType.Text, null);
                        DataTable originTable = exds.Tables[0];
                        originTable.PrimaryKey = new DataColumn[] { originTable.Columns["mcode"] };
                        //判断后合并
                        originTable.Merge(updataTable);
                        // Only the changed rows are passed on, keyed by pkid; AcceptChanges then
                        // resets the in-memory row states.
                        ModifyData.updateDtb(originTable.GetChanges(), "siteDataex", "pkid");
                        originTable.AcceptChanges();
                        ht["ret"] = 0;
                        ht["msg"] = "更新成功";
                        context.Response.AddHeader("Content-Type", "text/html; charset=utf-8");
                        context.Response.AddHeader("Access-Control-Allow-Origin", "*");
                        context.Response.Write(LitJson.JsonMapper.ToJson(ht));
                        context.Response.End();
                    }
                    else
                    {
                        ht["ret"] = 4;
                        ht["msg"] = "版本号不匹配";
                        context.Response.AddHeader("Content-Type", "text/html; charset=utf-8");
                        context.Response.AddHeader("Access-Control-Allow-Origin", "*");
                        context.Response.Write(LitJson.JsonMapper.ToJson(ht));
                        context.Response.End();
                    }
                }
                else
                {
                    if (context.Request.RequestType.ToUpper() == "POST")
                    {
                        // HtmlEncode runs before the lookup, so a code containing characters such
                        // as & or < only matches an mcode stored in its encoded form.
                        code = System.Web.HttpUtility.HtmlEncode(context.Request.Params["code"].ToString());
                    }
                    else
                    {
                        code = System.Web.HttpUtility.HtmlEncode(context.Request.Params.Get("code").ToString());
                    }
                    if (code.Trim() == "")
                    {
                        ht["ret"] = 1;
                        ht["msg"] = "输入code参数不正确";
                        context.Response.AddHeader("Content-Type", "text/html; charset=utf-8");
                        context.Response.AddHeader("Access-Control-Allow-Origin", "*");
                        context.Response.Write(LitJson.JsonMapper.ToJson(ht));
                        context.Response.End();
                    }
                    // The code is bound as a parameter, while the looked-up sql column is run as
                    // command text exactly as stored.
                    SqlParameter[] updateparams = { new SqlParameter("mcode", SqlDbType.VarChar) };
                    updateparams[0].Value = code;
                    string updatesql = "select * from siteDataex where mcode=@mcode";
                    GetData gd = new GetData();
                    DataSet dst = new DataSet();
                    dst = gd.FillDataSet(updatesql, CommandType.Text, updateparams);
                    if(dst.Tables[0].Rows.Count > 0)
                    {
                        string proc = dst.Tables[0].Rows[0]["sql"].ToString();
                        string param = dst.Tables[0].Rows[0]["parameter"].ToString();
                        GetData getdata = new GetData();
                        DataSet data = new DataSet();
                        // An empty parameter column runs the stored SQL with no parameters.
                        if (string.IsNullOrEmpty(param))
                        {
                            data = getdata.FillDataSet(proc, CommandType.Text, null);
                        }
                        else
                        {
                            List<SqlParameter> lp = new List<SqlParameter>();
                            // The parameter column has the form name,type separated by |. For
                            // example "id,int|start,datetime" builds @id as Int and @start as
                            // DateTime.
                            foreach (string part in param.Split('|'))
                            {
                                string[] partsplit = part.Split(',');
                                SqlParameter para = new SqlParameter("@" + partsplit[0].ToString(), GetParamDbType(partsplit[1].ToString()));
                                // Each value comes from the request parameter with the same name
                                // and is URL-decoded. A missing request parameter throws here.
                                para.Value = System.Web.HttpUtility.UrlDecode(context.Request.Params[partsplit[0].ToString()].ToString());
                                lp.Add(para);
                            }
                            SqlParameter[] newparam = lp.ToArray();
                            data = getdata.FillDataSet(proc, CommandType.Text, newparam);
                        }
                        string jsonstr;
                        // For code "news" and one table with rows, this writes {"ret":
                        // 0,"news":[...]}; for an empty table it writes "news":null instead.
                        jsonstr = "{\"ret\": 0," + ToJson(code,data) + "}";
                        context.Response.AddHeader("Content-Type", "text/html; charset=utf-8");
                        context.Response.AddHeader("Access-Control-Allow-Origin", "*");
                        context.Response.Write(jsonstr);
                        context.Response.End();
                    }
                    else
                    {
                        ht["ret"] = 3;
                        ht["msg"] = "调用的" + code + "方法不存在";
                        context.Response.AddHeader("Content-Type", "text/html; charset=utf-8");
                        context.Response.AddHeader("Access-Control-Allow-Origin", "*");
                        context.Response.Write(LitJson.JsonMapper.ToJson(ht));
                        context.Response.End();
                    }
                   
                }
            }
            else
            {
                ht["ret"] = 2;
                ht["msg"] = "AK码不正确";
                context.Response.AddHeader("Content-Type", "text/html; charset=utf-8");
                context.Response.AddHeader("Access-Control-Allow-Origin", "*");
                context.Response.Write(LitJson.JsonMapper.ToJson(ht));
                context.Response.End();
            }
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
       
        /// <summary>
        /// Matches the type name case-insensitively; any name other than datetime or int maps to
        /// VarChar.
        /// </summary>
        private SqlDbType GetParamDbType(string strDbType)
        {
            if (strDbType.ToLower() == "datetime")
            {
                return SqlDbType.DateTime;
            }
            else if (strDbType.ToLower() == "int")
            {
                return SqlDbType.Int;
            }
            else
            {
                return SqlDbType.VarChar;
            }
        }

        /// <summary>
        /// Writes one "tablename":value pair per table, joined by commas with the trailing comma
        /// trimmed. Every table uses the same key, so several result sets produce repeated keys.
        /// </summary>
        public string ToJson(string tablename, DataSet dataSet)
        {
            string jsonString = "";
            foreach (DataTable dt in dataSet.Tables)
            {
                if (dt.Rows.Count > 0)
                {
                    jsonString += "\"" + tablename + "\":" + Common.ConvertJson.ToJson(dt) + ",";
                }
                else
                {
                    jsonString += "\"" + tablename + "\":null" + ",";
                }
            }

            jsonString = jsonString.TrimEnd(',');
            return jsonString;
        }

        /// <summary>
        /// Deserializes a JSON array of objects into rows. The columns and their types come from
        /// the first object only.
        /// </summary>
        public static DataTable ToDataTable(string json) {
            DataTable dataTable = new DataTable();
            try
            {
                JavaScriptSerializer jss = new JavaScriptSerializer();
                jss.MaxJsonLength = Int32.MaxValue; //序列化时，设置数据大小超过默认数据长度报的异常
                ArrayList arrayList = jss.Deserialize<ArrayList>(json);
                if (arrayList.Count > 0)
                {
                    foreach (Dictionary<string, object> dictionary in arrayList)
                    {

                        // An object with no keys ends reading, and the rows added so far are
                        // returned.
                        if (dictionary.Keys.Count<string>() == 0)
                        {
                            return dataTable;
                        }

                        if (dataTable.Columns.Count == 0)
                        {
                            foreach (string key in dictionary.Keys)
                            {
                                // Each column type is taken from that key's value in the first
                                // object. A null value there would throw, and a later row with an
                                // extra key fails when it is assigned.
                                dataTable.Columns.Add(key, dictionary[key].GetType());
                            }
                        }

                        DataRow dataRow = dataTable.NewRow();
                        foreach (string key in dictionary.Keys)
                        {
                            dataRow[key] = dictionary[key];
                        }

                        dataTable.Rows.Add(dataRow); //循环添加行到DataTable中
                    }
                }
            }
            catch
            {
                // Rethrows unchanged, so callers see the original serializer or DataTable
                // exception.
                throw;
            }

            return dataTable;
        }
        /// <summary>
        /// Decodes the bytes as UTF-8. A malformed input is rethrown as a plain Exception whose
        /// message has the original message appended directly after the prefix.
        /// </summary>
        public static string base64Decode(string data) 
        { 
            try 
            { byte[] bytes = Convert.FromBase64String(data); 
                return System.Text.Encoding.UTF8.GetString(bytes); 
            } 
            catch (Exception ee) 
            { 
                throw new Exception("Error in base64Decode" + ee.Message); 
            } 
        }
    }
}
