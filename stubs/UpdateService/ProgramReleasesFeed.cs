// Stand-in for the feed of the management program's releases that its update check reads: an
// RSS channel with an item for each version listed in releases.txt beside it.
using System.IO;
using System.Web;
using System.Xml;

namespace UpdateService
{
	public class ProgramReleasesFeed : IHttpHandler
	{
		public bool IsReusable
		{
			get { return true; }
		}

		public void ProcessRequest(HttpContext context)
		{
			string baseUrl = context.Request.Url.GetLeftPart(System.UriPartial.Authority) + context.Request.ApplicationPath.TrimEnd('/') + "/";
			context.Response.ContentType = "text/xml";
			using (XmlWriter writer = XmlWriter.Create(context.Response.Output))
			{
				writer.WriteStartElement("rss");
				writer.WriteAttributeString("version", "2.0");
				writer.WriteStartElement("channel");
				writer.WriteElementString("title", "Latest versions");
				writer.WriteElementString("link", baseUrl);
				foreach (string line in File.ReadAllLines(context.Server.MapPath("~/releases.txt")))
				{
					string version = line.Trim();
					if (version.Length == 0)
						continue;
					writer.WriteStartElement("item");
					writer.WriteElementString("title", "EPiServer Manager " + version);
					writer.WriteElementString("link", baseUrl + "releases/" + version + "/");
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
	}
}
