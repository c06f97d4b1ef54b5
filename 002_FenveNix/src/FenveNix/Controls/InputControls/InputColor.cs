/*
 * An input control that parses its text as a named color and formats a color back as its name.
 */
using System;
using System.Drawing;
using System.Net.Mail;
using System.Windows.Forms;

namespace FenveNix.Controls.InputControls
{
	public class InputColor: InputString
	{
        private System.ComponentModel.IContainer components = null;

		public InputColor()
		{
		}

		#region Conversion Methods
		
		protected override object ConvertFrom()
		{
			Color color = Color.FromName(InputValue);

			// Empty input skips the known-color check, so it passes through unvalidated.
			if(!string.IsNullOrEmpty(InputValue))
			{
				if (!color.IsKnownColor)
				{
					// Color.FromName returns a color that is no known color, with no ARGB value,
					// for an unknown name.
					throw new ArgumentException(string.Format("The color '{0}' is not valid.", InputValue ?? "(null)"));
				}
			}

			return color;
		}
		
		protected override string ConvertTo(object value)
		{
			            // Round-trips through the name: Color.Red converts to Red, which FromName
			            // parses back to the same known color.
			            return ((Color)value).Name;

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
