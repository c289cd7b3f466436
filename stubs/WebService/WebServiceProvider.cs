// Stand-in for the maker's app web service, which can't be had here. AppSelect answers from an XML
// data file that the environment variable WEBSERVICE_STANDIN names:
//   <apps imgDomain="..."><app id="1" name="..." ios="download URL" poto="image" /></apps>
// With no file, or no app of that id, there is no app (null).
using System;
using System.Linq;
using System.Xml.Linq;

namespace U.Tool
{
    public static class WebServiceProvider
    {
        public static SysWebServices.BaseInfo baseinfo
        {
            get
            {
                XElement apps = Load();
                return new SysWebServices.BaseInfo { BaseImgDomain = apps == null ? "" : (string)apps.Attribute("imgDomain") ?? "" };
            }
        }

        public static SysWebServices.AppInfo AppSelect(int sourceId)
        {
            XElement apps = Load();
            if (apps == null)
            {
                return null;
            }
            XElement app = apps.Elements("app").FirstOrDefault(a => (int)a.Attribute("id") == sourceId);
            if (app == null)
            {
                return null;
            }
            return new SysWebServices.AppInfo
            {
                AppName = (string)app.Attribute("name"),
                AppIos = (string)app.Attribute("ios"),
                AppPoto = (string)app.Attribute("poto")
            };
        }

        static XElement Load()
        {
            string file = Environment.GetEnvironmentVariable("WEBSERVICE_STANDIN");
            if (string.IsNullOrEmpty(file) || !System.IO.File.Exists(file))
            {
                return null;
            }
            return XDocument.Load(file).Root;
        }
    }
}

namespace U.Tool.SysWebServices
{
    public class AppInfo
    {
        public string AppIos { get; set; }
        public string AppName { get; set; }
        public string AppPoto { get; set; }
    }

    public class BaseInfo
    {
        public string BaseImgDomain { get; set; }
    }
}
