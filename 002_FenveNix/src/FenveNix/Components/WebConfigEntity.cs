using FenveNix.Components;
using EPiServer.Install;
using System;
using System.DirectoryServices;
using System.IO;
using System.Data.SqlClient;

namespace FenveNix.Components
{
	/// <summary>
	/// Summary description for WebConfigEntity.
	/// </summary>
	public class WebConfigEntity : ManagerEntityBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="name"></param>
		public WebConfigEntity(IManagerEntity parent, string name) : base(name)
		{
			this.Parent = parent;
		}

		/// <summary>
		/// Check that the treenode is a valid parent, a valid parent is a website or a virtual directory
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool IsValidParent(object obj)
		{
			SiteBase siteBase;
			 
			System.Windows.Forms.TreeNode ourTreeNode = obj as System.Windows.Forms.TreeNode;
			if (ourTreeNode != null)
				siteBase = ourTreeNode.Tag as SiteBase;
			else
				return false;

			if (siteBase == null) 
				return false;

			if (!siteBase.Version.StartsWith("4"))
				return false;

			if (siteBase.IsEPiServerSite)
				return true;

			try
			{
				// Check if web.config exists
				if (File.Exists(siteBase.Path.Insert(siteBase.Path.Length, "/web.config")))
					return true;
			}
			catch {}

			return false;
		}
	}
}
