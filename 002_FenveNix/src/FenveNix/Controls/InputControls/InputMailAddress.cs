/*
 * An input control that parses its text as a mail address and shows only the address part.
 */
using System.Net.Mail;

namespace FenveNix.Controls.InputControls
{
	public class InputMailAddress : InputString
	{
        private System.ComponentModel.IContainer components = null;

		public InputMailAddress()
		{
		}

		#region Conversion Methods
		
		protected override object ConvertFrom()
		{
			return new MailAddress(InputValue);
		}
		
		protected override string ConvertTo(object value)
		{
			return ((MailAddress)value).Address;
		}

		#endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
