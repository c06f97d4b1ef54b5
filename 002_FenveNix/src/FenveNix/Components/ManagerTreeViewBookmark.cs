using System.Collections;

namespace FenveNix.Components
{
	/// <summary>
	/// Used to bookmark a specific nodename in upgrade object tree.
	/// </summary>
	public sealed class ManagerTreeViewBookmark
	{
		// Holds the parts of the treeview path to a specific treenode
		private ArrayList _bookmarkParts;

		public ManagerTreeViewBookmark()
		{
			this._bookmarkParts = new ArrayList();
		}

		/// <summary>
		/// Inserts a bookmark at the start of the bookmark parts
		/// </summary>
		/// <param name="part"></param>
		public void InsertPart(string part)
		{
			this._bookmarkParts.Insert(0, part);
		}

		/// <summary>
		/// Appends a bookmark to the bookmark parts
		/// </summary>
		/// <param name="part"></param>
		public void AppendPart(string part)
		{
			this._bookmarkParts.Add(part);
		}

		public string[] GetParts()
		{
			return (string[])this._bookmarkParts.ToArray(typeof(string));
		}
	}
}
