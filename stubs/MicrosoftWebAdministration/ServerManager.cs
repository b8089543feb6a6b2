// Stand-in for Microsoft.Web.Administration (the IIS 7+ management library, which no package registry serves and
// which only exists where IIS is installed). It holds only what 006 IIS7Utility calls: ServerManager.Sites,
// Site.Name/.Applications, Application.VirtualDirectories, VirtualDirectory.PhysicalPath. Like the real library it
// reads the sites from IIS's own applicationHost.config (%windir%\System32\inetsrv\config); where that file is
// absent (no IIS, as on Linux) there are no sites.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Microsoft.Web.Administration
{
    public class ServerManager
    {
        private readonly List<Site> sites = new List<Site>();

        public ServerManager()
        {
            string config = Path.Combine(Environment.GetEnvironmentVariable("windir") ?? "",
                Path.Combine("System32", Path.Combine("inetsrv", Path.Combine("config", "applicationHost.config"))));
            if (!File.Exists(config)) return;
            XmlDocument doc = new XmlDocument();
            doc.Load(config);
            foreach (XmlElement s in doc.SelectNodes("/configuration/system.applicationHost/sites/site"))
            {
                Site site = new Site(s.GetAttribute("name"));
                foreach (XmlElement a in s.SelectNodes("application"))
                {
                    Application app = new Application();
                    foreach (XmlElement v in a.SelectNodes("virtualDirectory"))
                        app.VirtualDirectories.Add(new VirtualDirectory(Environment.ExpandEnvironmentVariables(v.GetAttribute("physicalPath"))));
                    site.Applications.Add(app);
                }
                sites.Add(site);
            }
        }

        public IList<Site> Sites { get { return sites; } }
    }

    public class Site
    {
        private readonly List<Application> applications = new List<Application>();

        public Site(string name) { Name = name; }

        public string Name { get; private set; }

        public IList<Application> Applications { get { return applications; } }
    }

    public class Application
    {
        private readonly List<VirtualDirectory> virtualDirectories = new List<VirtualDirectory>();

        public IList<VirtualDirectory> VirtualDirectories { get { return virtualDirectories; } }
    }

    public class VirtualDirectory
    {
        public VirtualDirectory(string physicalPath) { PhysicalPath = physicalPath; }

        public string PhysicalPath { get; private set; }
    }
}
