/*
 * Fills its area with a read-only, multiline text box that explains why a site's configuration
 * failed to load. Setting ExceptionMessage stores the exception and writes its type, message and
 * stack trace into the box.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FenveNix.Controls.Tabs
{
	public class LoadErrorControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.TextBox ErrorMessageTextBox;
		private System.Exception _exception;

		public LoadErrorControl()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.ErrorMessageTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();

			this.ErrorMessageTextBox.Location = new System.Drawing.Point(0, 10);
			this.ErrorMessageTextBox.Name = "ErrorMessage";
			this.ErrorMessageTextBox.TabIndex = 1;
			this.ErrorMessageTextBox.Dock = DockStyle.Fill;
			this.ErrorMessageTextBox.Multiline = true;
		    this.ErrorMessageTextBox.ReadOnly = true;
			this.BorderStyle = BorderStyle.FixedSingle;
			
			this.Controls.Add(this.ErrorMessageTextBox);

			this.Name = "LoadErrorTab";
			this.Dock = DockStyle.Fill;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public Exception ExceptionMessage
		{
			get
			{
				return _exception;
			}
			set
			{
				_exception = value;
				this.ErrorMessageTextBox.Text = string.Format("The site configuration could not be loaded:\r\n\r\n{0}:\r\n\r\n{1}\r\n\r\n{2}",
					_exception.GetType().ToString(),
					_exception.Message, 
					_exception.StackTrace);

				PerformLayout();
				}
			}

	}
}
