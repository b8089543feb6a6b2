/*
 * Lets a caller holding a key insert, delete or update sensitive words. Each method acts only when
 * SensitiveWords.Check(key) returns true, and otherwise returns without any signal. Insert and
 * Update parse the XML payload with Populate into words whose pkId is 0. Update then looks each
 * word up by its ID to fill in pkId before saving it.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Xml;

using DataAccess.Model;

namespace Web.Service
{
    /// <summary>
    /// Summary source file.
    /// </summary>
    [WebService(Namespace = "http://www.galdaza.com/WebService")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class SensitiveWordMonitor : System.Web.Services.WebService
    {
        [WebMethod]
        public void Insert(string xml, string key)
        {
            if (SensitiveWords.Check(key) == true)
            {
                List<SensitiveWord> words = Populate(xml);
                foreach (SensitiveWord word in words)
                {
                    SensitiveWords.Insert(word);
                }
            }
        }

        [WebMethod]
        public void Delete(string id, string key)
        {
            if (SensitiveWords.Check(key) == true)
            {
                SensitiveWords.Delete(id);
            }
        }

        [WebMethod]
        public void Update(string xml, string key)
        {
            if (SensitiveWords.Check(key) == true)
            {
                List<SensitiveWord> words = Populate(xml);
                SensitiveWord existedWord = null;
                for (int i = 0; i < words.Count; i++)
                {
                    // Populate always sets pkId to 0, so the lookup runs for every word. When no
                    // stored word matches, the update goes through with pkId 0.
                    if (words[i].pkId == 0)
                    {
                        existedWord = SensitiveWords.Get(words[i].ID);
                        if (existedWord != null)
                        {
                            words[i].pkId = existedWord.pkId;
                        }
                    }
                    SensitiveWords.Update(words[i]);
                }
            }
        }

        private List<SensitiveWord> Populate(string xml)
        {
            List<SensitiveWord> result = new List<SensitiveWord>();
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external resources referenced by the XML are not fetched during
            // loading.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(xml);

                // Expects a root named SensitiveWords whose children each hold ID, Level and Word
                // elements; a differently named root makes node null.
                XmlNode node = xmlDoc.SelectSingleNode("SensitiveWords");

                foreach (XmlNode item in node.ChildNodes)
                {
                    result.Add(new SensitiveWord() { pkId = 0, ID = item["ID"].InnerText, Level = Convert.ToInt32(item["Level"].InnerText), Word = item["Word"].InnerText });
                }
            }
            catch { }

            // Any parse error stops the loop but keeps the words already added. Example: a
            // non-numeric Level on the third child returns the first two words.
            return result;
        }
    }
}
