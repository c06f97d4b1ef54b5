/*
 * An input control that parses its text as a TimeSpan and writes it back in the standard format.
 */
using System;
using System.Net.Mail;

namespace FenveNix.Controls.InputControls
{
	public class InputTimeSpan : InputString
	{
        private System.ComponentModel.IContainer components = null;

		public InputTimeSpan()
		{
		}

		#region Conversion Methods
		
		protected override object ConvertFrom()
		{
			TimeSpan ts;
            
			// TryParse follows the current culture; 1.02:30 means one day, two hours and thirty
			// minutes, and a bare 90 is read as 90 days.
			if(!TimeSpan.TryParse(InputValue, out ts))
			{
				throw new ArgumentException("The value '" + (InputValue ?? "(null)") + "' must be formatted as a TimeSpan, [ws][-]{ d | d.hh:mm[:ss[.ff]] | hh:mm[:ss[.ff]] }[ws]");
			}

			return ts;
		}
		
		protected override string ConvertTo(object value)
		{
			// The default format pads the fields, so input 1.2:3 is written back as 1.02:03:00.
			return ((TimeSpan)value).ToString();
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
