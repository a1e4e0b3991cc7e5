// Stand-in for IIS's Microsoft.Web.Administration (not served by the package registry here):
// only the members that CompleteSetup calls. It keeps IIS's sites and their applications in
// applicationHost.xml beside this library; a new store holds "Default Web Site".
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public class ServerManager
    {
        private readonly string storePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "applicationHost.xml");
        private readonly XDocument store;

        public ServerManager()
        {
            store = File.Exists(storePath)
                ? XDocument.Load(storePath)
                : new XDocument(new XElement("sites", new XElement("site", new XAttribute("name", "Default Web Site"))));
            Sites = new SiteCollection(store.Root);
        }

        public SiteCollection Sites { get; }

        public void CommitChanges()
        {
            store.Save(storePath);
        }
    }

    public class SiteCollection
    {
        private readonly XElement sites;

        internal SiteCollection(XElement sites)
        {
            this.sites = sites;
        }

        public Site this[string name]
        {
            get
            {
                XElement site = sites.Elements("site").FirstOrDefault(s => (string)s.Attribute("name") == name);
                return site == null ? null : new Site(site);
            }
        }
    }

    public class Site
    {
        internal Site(XElement site)
        {
            Applications = new ApplicationCollection(site);
        }

        public ApplicationCollection Applications { get; }
    }

    public class ApplicationCollection
    {
        private readonly XElement site;

        internal ApplicationCollection(XElement site)
        {
            this.site = site;
        }

        /// <summary>
        /// Adds an application to the site; a path that the site already has is refused, as IIS does.
        /// </summary>
        public void Add(string path, string physicalPath)
        {
            if (site.Elements("application").Any(a => string.Equals((string)a.Attribute("path"), path, StringComparison.OrdinalIgnoreCase)))
            {
                throw new InvalidOperationException("The site already has an application at " + path + ".");
            }
            site.Add(new XElement("application", new XAttribute("path", path), new XAttribute("physicalPath", physicalPath)));
        }
    }
}
