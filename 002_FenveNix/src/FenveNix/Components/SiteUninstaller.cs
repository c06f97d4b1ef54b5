/*
 * Removes an installed site in three separate steps: its database and login, its folder on disk,
 * and its IIS metabase entry. Each step returns whether it acted.
 */
using System;
using System.DirectoryServices;

namespace FenveNix.Components
{
	public class SiteUninstaller
	{
		public SiteUninstaller()
		{
		}

		public bool DeleteDB(SiteBase siteBase) {
			// The database name is taken from the EPsConnection setting. An empty name drops
			// nothing and returns false.
			string db = DbUtil.GetDatabasePart(siteBase.Config["EPsConnection"], "Database");
			if (db.Length > 0)
			{
				DbUtil.DropDatabaseAndLogin(siteBase);
				return true;
			}
			return false;
		}

		public bool DeleteDir(SiteBase siteBase) {
			try {
				System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(siteBase.Path);
				if (di != null) {
					// Deletes the folder recursively. A failure is shown to the user and gives
					// false.
					di.Delete(true);
					return true;
				}
			}
			catch (Exception e) {
				ApplicationInfo.ShowError("Error when deleting directory \""+siteBase.Path+"\": "+e.Message);
			}
			return false;
		}

		public bool DeleteWeb(SiteBase siteBase) {
			try {
				using (DirectoryEntry entry = new DirectoryEntry(siteBase.IIsPath)) {
					if (entry != null) {
						using (DirectoryEntry parent = entry.Parent) {
							// The site's metabase node is removed through its parent, and the
							// parent commits the change.
							parent.Children.Remove(entry);
							parent.CommitChanges();
							return true;
						}
					}
				}
			}
			catch (Exception e) {
				ApplicationInfo.ShowError("Error when deleting site \""+siteBase.Name+"\": "+e.Message);
			}
			return false;
		}
	}
}
