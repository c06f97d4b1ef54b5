/*
 * An input control that accepts only absolute URIs and writes them back through Uri.ToString.
 */
using System;
using System.Net.Mail;

namespace FenveNix.Controls.InputControls
{
	public class InputUri : InputString
	{
        private System.ComponentModel.IContainer components = null;

		public InputUri()
		{
		}

		#region Conversion Methods
		
		protected override object ConvertFrom()
		{
			Uri uri;
            
			if(!Uri.TryCreate(InputValue, UriKind.Absolute, out uri))
			{
				throw new ArgumentException("The value '" + (InputValue ?? "(null)") + "' is not a valid Uri.");
			}

			return uri;
		}
		
		protected override string ConvertTo(object value)
		{
			return ((Uri)value).ToString();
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
