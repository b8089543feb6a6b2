/*
 * Checks two rules of the web front without running a page. One test fills a module's private
 * settings box by reflection, calls its private parser, and reads the public fields it sets. The
 * other pushes a word list through the monitoring service under the static key
 * SensitiveWords.convention, then runs the static filter over a title and a body. The pushed words
 * stay in shared static state until the finally block deletes them.
 */
using System.Reflection;
using System.Web.UI.WebControls;
using DataAccess.Model;
using Xunit;

namespace Tests
{
    // 011_Web front modules and services: the rules under them that are no page.
    public class WebFrontTests
    {
        // The settings string in the order ArtDesign.loadMoudle hands it to a module that index.aspx loads.
        const string LoaderSettings = "width=300@bigClassId=12@recorderNum=8@layoutTemplateId=5"
            + "@flagPic=./Images/artdesign/itemImage/system_flag.png@newImageVar=./images/artdesign/newImage/system_new.gif"
            + "@hotImageVar=./images/artdesign/hotImage/system_hot.gif@topImageVar=./images/artdesign/topImage/system_top.gif"
            + "@topMoreInfoImageVar=more.gif@currentPage=3@pageSize=20@id=m1@userIntercept=1@interceptNums=12@deslength=40"
            + "@columnNum=2@menuId=7@contributeSortType=0@ef=1@en=1@eh=1@et=1@em=1@ec=1@ert=6@ed=1"
            + "@name=通知@cssname=news@imgWidth=100@imgHeight=100";

        [Fact]
        public void ModuleReadsTheLoaderSettingsByName()
        {
            var module = new Web.Module.CymeVo();
            const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
            // The test builds no page, so the private TextBox that getAparams reads is set here;
            // its Text holds the '@'-separated name=value pairs.
            typeof(Web.Module.CymeVo).GetField("itemParameters", hidden).SetValue(module, new TextBox { Text = LoaderSettings });
            // getAparams takes no parameters, so it is invoked with null arguments.
            typeof(Web.Module.CymeVo).GetMethod("getAparams", hidden).Invoke(module, null);
            Assert.Equal(12, module.bigClassID);
            Assert.Equal(8, module.recordNum);
            Assert.Equal(3, module.currentPage);
            Assert.Equal(20, module.pageSize);
            // The text value userIntercept=1 is read as true.
            Assert.True(module.userIntercept);
            Assert.Equal(12, module.interceptNums);
            // The value given under topMoreInfoImageVar is the one expected in
            // bottomMoreInfoImageVar.
            Assert.Equal("more.gif", module.bottomMoreInfoImageVar);
        }

        // The platform pushes words through Service/SensitiveWordMonitor; itemReview and discussReview then mask
        // level 1-2 words and refuse a post holding a level-3 word.
        [Fact]
        public void PushedSensitiveWordsAreMaskedOrRefuseThePost()
        {
            // The key is set first because Insert and Delete compare their key argument against
            // it.
            SensitiveWords.convention = "front-test-key";
            var service = new Web.Service.SensitiveWordMonitor();
            const string xml = "<SensitiveWords><W><ID>ft-1</ID><Level>1</Level><Word>谣传词</Word></W>"
                + "<W><ID>ft-3</ID><Level>3</Level><Word>禁发词</Word></W></SensitiveWords>";
            try
            {
                // A key other than convention adds nothing, so the word cannot be found
                // afterwards.
                service.Insert(xml, "another-key");
                Assert.Null(SensitiveWords.Get("ft-1"));
                service.Insert(xml, "front-test-key");

                // The filter data is built from the title, body, user and address; each call below
                // masks one text against it and reports the word it hit in record.
                SensitiveWordMonitorData data = SensitiveWords.Filter("谣传词标题", "正文有禁发词", "u1", "127.0.0.1", "");
                SensitiveWordMonitorDataRecord record;
                // The three-character level-1 word becomes three asterisks: "谣传词标题" gives "***标题".
                Assert.Equal("***标题", SensitiveWords.Filter("谣传词标题", data, out record));
                Assert.Equal(1, record.WordLevel);
                // The level-3 word is masked in the returned text as well, and the record carries
                // its level and the word itself.
                Assert.Equal("正文有***", SensitiveWords.Filter("正文有禁发词", data, out record));
                Assert.Equal(3, record.WordLevel);
                Assert.Equal("禁发词", record.Word);
            }
            finally
            {
                // Runs even after a failed assert, using the matching key so the words do not
                // outlive the test.
                service.Delete("ft-1", "front-test-key");
                service.Delete("ft-3", "front-test-key");
            }
        }
    }
}
