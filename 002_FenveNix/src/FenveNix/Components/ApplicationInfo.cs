/*
 * Static helpers for a Windows Forms tool: they format the executing assembly's version, show
 * message boxes captioned with a fixed title, and pump pending UI messages without losing the
 * current cursor.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

namespace FenveNix.Components
{
	public class ApplicationInfo
	{
		public static string Title
		{
			get { return _title; }
		}

		public static string Version
		{
            // Reads the version of the assembly that holds this code, not of the entry program.
            get { return FormatVersion(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version); }
		}
        public static string FormatVersion(System.Version version)
        {
            return
                version.Major.ToString() + "." +
                version.Minor.ToString() + "." +
                version.Build.ToString() + "." +
                version.Revision.ToString();
        }
		public static void ShowError(string msg)
		{
			// DefaultDesktopOnly shows the box on the active desktop; ShowWarning uses the same "
			// error" caption suffix.
			MessageBox.Show(msg, Title + " error", MessageBoxButtons.OK, MessageBoxIcon.Error,
				MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
		}

		public static void ShowMsg(string msg)
		{
			MessageBox.Show(msg, Title, MessageBoxButtons.OK, MessageBoxIcon.Information,
				MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
		}

		public static void ShowMsg(string msg, string title)
		{
			MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Information,
				MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
		}

		public static void ShowWarning(string msg)
		{
			MessageBox.Show(msg, Title + " error", MessageBoxButtons.OK, MessageBoxIcon.Warning,
				MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
		}

		public static DialogResult ShowYesNoQuestion(string msg)
		{
			return ShowYesNoQuestion(msg, true);
		}

		public static DialogResult ShowYesNoQuestion(string msg, bool defaultYes)
		{
			// With defaultYes false, No (Button2) is the default, so pressing Enter answers No.
			MessageBoxDefaultButton defaultButton = (defaultYes) ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2;
			return MessageBox.Show(msg, Title, MessageBoxButtons.YesNo, 
				MessageBoxIcon.Question, defaultButton);
		}

		public static DialogResult ShowYesNoWarning(string msg)
		{
			return MessageBox.Show(msg, Title, MessageBoxButtons.YesNo, 
				MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
		}

		public static DialogResult ShowOkCancel(string msg)
		{
			return MessageBox.Show(msg, Title, MessageBoxButtons.OKCancel, 
				MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
		}

		public static void Refresh()
		{
			// A handler run by DoEvents can change the cursor; saving and restoring it keeps a
			// wait cursor set by the caller.
			Cursor saveCursor = Cursor.Current;
			Application.DoEvents();
			Cursor.Current = saveCursor;
		}

		private static readonly string _title = "EPiServer Manager";
	}
}
