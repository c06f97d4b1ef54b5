using System;
using System.Windows.Forms;
using FenveNix.Components;

namespace FenveNix.Components
{
	public class SiteServicesEntity : ManagerEntityBase
	{
		public SiteServicesEntity( IManagerEntity parent, string name ) : base( name )
		{
			this.Parent = parent;
		}

		/// <summary>
		/// Checks that a TreeNode has a SiteBase object in its Tag property.
		/// </summary>
		/// <param name="obj">An object that should be validated.</param>
		/// <returns>True if the object is a valid site, else false.</returns>
		public static bool IsValidParent( object obj ) {
			TreeNode node = obj as TreeNode;
			SiteBase siteBase = null;
			if (node != null)
				siteBase = node.Tag as SiteBase;

			if (siteBase == null)
				return false;
			
			try {
				// The version is compared as a string, so "4.50" and later ordinal values pass.
				// For example, "4.6" passes, because '6' is greater than '5'.
				if (siteBase.Version.StartsWith("4") && String.Compare(siteBase.Version, "4.50")>=0) {
					return true;
				}
			} catch {}
			return false;
		}
	}
}
