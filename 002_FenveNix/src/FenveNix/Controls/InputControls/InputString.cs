/*
 * Text-box input for a setting. Each change to the text runs the base class's RaiseChanged, which
 * converts and validates the value, then hands it on or shows the error.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FenveNix.Controls.InputControls
{
	/// <summary>
	/// An input for a setting written as text: a caption and a text box.
	/// </summary>
	public class InputString : ConfigInputControlBase
	{
		private Label InputLabel;
		private TextBox InputTextBox;

		public InputString()
		{
			InitializeComponent();
			// LoadValue also sets the text and so fires TextChanged. The base's loading flag keeps
			// that load from being handed on as an edit.
			InputTextBox.TextChanged += new System.EventHandler(RaiseChanged);
		}

		public override string Caption
		{
			get { return InputLabel.Text; }
			// A colon is added when missing, so "Port" shows as "Port:". A null value stays null.
			set { InputLabel.Text = value != null && !value.EndsWith(":") ? value + ":" : value; }
		}

		public override string InputValue
		{
			get { return InputTextBox.Text; }
			set { InputTextBox.Text = value; }
		}

		public override bool ReadOnly
		{
			get { return InputTextBox.ReadOnly; }
			set { InputTextBox.ReadOnly = value; }
		}

		protected override void RefreshControls()
		{
			// Each refresh sets read-only from IsInheritedValueReadOnly, which replaces any value
			// set through ReadOnly.
			InputTextBox.ReadOnly = IsInheritedValueReadOnly;
			InputTextBox.ForeColor = InputForeColor;
			InputLabel.ForeColor = LabelForeColor;
			// Only the label moves in enterprise edit mode, by ControlsOffsetLeft.
			InputLabel.Left = EnterpriseEditMode ? ControlsOffsetLeft : 0;
		}

		private void InitializeComponent()
		{
			this.InputLabel = new Label();
			this.InputTextBox = new TextBox();
			this.SuspendLayout();
			this.InputLabel.Location = new Point(0, 2);
			this.InputLabel.Size = new Size(196, 16);
			this.InputLabel.Name = "InputLabel";
			this.InputTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.InputTextBox.Location = new Point(200, 0);
			this.InputTextBox.Size = new Size(248, 20);
			this.InputTextBox.Name = "InputTextBox";
			this.Controls.Add(this.InputLabel);
			this.Controls.Add(this.InputTextBox);
			this.Name = "InputString";
			this.Size = new Size(448, 20);
			this.ResumeLayout(false);
		}
	}
}
