/*
 * Exercises two back-end helpers: BrineRia.ToExcel, which writes a spreadsheet to the current HTTP
 * response, and ZipUtility, which packs a folder tree into a zip file. Export builds an
 * HttpContext over a hand-made HttpWorkerRequest whose in-memory sends pile up in Body. It runs in
 * a separate AppDomain, and its bytes come back through that domain's data slot. NPOI's
 * HSSFWorkbook then parses those bytes as an xls workbook. The zip test builds a two-file tree
 * under the temp folder, restores the working directory afterwards, and opens the archive with
 * SharpZipLib.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace Tests
{
    // 011_Web/src/User helpers of the editors' back end that are no page.
    public class WebUserTests
    {
        // A request whose response body the test keeps.
        class Request : HttpWorkerRequest
        {
            /// <summary>
            /// Collects every body chunk sent from memory; status, headers and file sends are
            /// dropped, so only an in-memory body can be checked.
            /// </summary>
            public MemoryStream Body = new MemoryStream();
            /// <summary>
            /// Fixed request details HttpContext needs to build its request: a POST to one page
            /// from the local address.
            /// </summary>
            public override string GetUriPath() { return "/Customize/BrineRia/UnitStat.aspx"; }
            public override string GetQueryString() { return ""; }
            public override string GetRawUrl() { return GetUriPath(); }
            public override string GetHttpVerbName() { return "POST"; }
            public override string GetHttpVersion() { return "HTTP/1.0"; }
            public override string GetRemoteAddress() { return "127.0.0.1"; }
            public override int GetRemotePort() { return 0; }
            public override string GetLocalAddress() { return "127.0.0.1"; }
            public override int GetLocalPort() { return 80; }
            public override void SendStatus(int code, string text) { }
            public override void SendKnownResponseHeader(int index, string value) { }
            public override void SendUnknownResponseHeader(string name, string value) { }
            /// <summary>
            /// Chunks are appended in the order the response flushes them.
            /// </summary>
            public override void SendResponseFromMemory(byte[] data, int length) { Body.Write(data, 0, length); }
            public override void SendResponseFromFile(string file, long offset, long length) { }
            public override void SendResponseFromFile(IntPtr handle, long offset, long length) { }
            public override void FlushResponse(bool finalFlush) { }
            public override void EndOfRequest() { }
        }

        // Runs in an AppDomain of its own: an HttpContext made here would turn this domain's configuration over to
        // System.Web, and the other tests' settings (Tests.dll.config) with it.
        static void Export()
        {
            // Two columns and two rows: the sheet should carry a header row plus two data rows.
            DataTable dt = new DataTable();
            dt.Columns.Add("文章标题");
            dt.Columns.Add("作者");
            dt.Rows.Add("校园新闻", "张三");
            dt.Rows.Add("通知", "李四");
            Request request = new Request();
            // ToExcel reaches the response through HttpContext.Current, so the context must be set
            // before the call.
            HttpContext.Current = new HttpContext(request);
            Common.BrineRia.ToExcel(dt, "统计");
            // Flushing pushes the buffered output through SendResponseFromMemory into Body before
            // it is read.
            HttpContext.Current.Response.Flush();
            // A byte array is serializable, so the data slot can carry it out of this domain as a
            // copy.
            AppDomain.CurrentDomain.SetData("body", request.Body.ToArray());
        }

        [Fact]
        public void StatisticsExportSendsAnXlsSheetWithTheRowsGiven()
        {
            // Reusing the current setup information lets the new domain load the same assemblies
            // and configuration file; unloading it in finally drops the context together with it.
            AppDomain domain = AppDomain.CreateDomain("export", null, AppDomain.CurrentDomain.SetupInformation);
            byte[] body;
            try
            {
                // DoCallBack runs the static Export inside the new domain.
                domain.DoCallBack(Export);
                body = (byte[])domain.GetData("body");
            }
            finally { AppDomain.Unload(domain); }

            ISheet sheet = new HSSFWorkbook(new MemoryStream(body)).GetSheetAt(0);
            // LastRowNum is zero-based, so a header plus two data rows gives 2.
            Assert.Equal(2, sheet.LastRowNum);
            // Row 0 holds the column names in column order.
            Assert.Equal("作者", sheet.GetRow(0).GetCell(1).StringCellValue);
            Assert.Equal("校园新闻", sheet.GetRow(1).GetCell(0).StringCellValue);
            Assert.Equal("李四", sheet.GetRow(2).GetCell(1).StringCellValue);
        }

        [Fact]
        public void ZipUtilityPacksEveryFileOfTheFolderTree()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "a.txt"), "报名表");
            File.WriteAllText(Path.Combine(folder, "sub", "b.txt"), "b");
            // The trailing separator matters because the zip name is appended to target directly.
            string target = Path.GetTempPath() + Path.DirectorySeparatorChar;
            // Saved so the finally block restores the process's working directory whatever ZipFile
            // leaves it at.
            string current = Directory.GetCurrentDirectory();
            string name = Path.GetRandomFileName();
            try
            {
                // ZipFile returns only the archive name with ".zip" added, not the full path.
                Assert.Equal(name + ".zip", new Web.User.ZipUtility(folder, name, target).ZipFile());
            }
            finally { Directory.SetCurrentDirectory(current); }

            using (ZipFile zip = new ZipFile(target + name + ".zip"))
            {
                Assert.True(zip.TestArchive(true));
                // Two entries means the two files only, with no separate entry for the sub folder.
                Assert.Equal(2, zip.Count);
                // The entry may be stored with or without a leading "./", so both names are tried.
                ZipEntry a = zip.GetEntry("a.txt") ?? zip.GetEntry("./a.txt");
                Assert.Equal("报名表", new StreamReader(zip.GetInputStream(a)).ReadToEnd());
            }
        }
    }
}
