using System.Windows.Forms;

namespace FenveNix.Controls
{
	/// <summary>
	/// A combo box that can be made read-only: its selection then stays as it is.
	/// </summary>
	public class ExtendedComboBox : ComboBox
	{
		private bool _readOnly;

		public bool ReadOnly
		{
			get { return _readOnly; }
			set { _readOnly = value; Enabled = !value; }
		}
	}
}
