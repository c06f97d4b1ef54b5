using System;
using System.Windows.Forms;
using FenveNix.Forms;

namespace FenveNix
{
	/// <summary>
	/// Starts the program's main window.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new MainForm());
		}
	}
}
