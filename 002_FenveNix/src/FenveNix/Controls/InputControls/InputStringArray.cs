/*
 * An input control that edits a string array as comma-separated text.
 */
using System;
using System.Windows.Forms;

namespace FenveNix.Controls.InputControls
{
	internal class InputStringArray : InputString
	{
		public InputStringArray()
		{
		}

		#region Conversion Methods

		protected override object ConvertFrom()
		{
			// Spaces are kept and empty text yields one empty element, so "a, b" gives a and " b".
			return InputValue.Split(new char[] { ',' });			
		}
		
		protected override string ConvertTo(object value)
		{
			string[] arr = (string[])value;
			string temp = "";
            // Joins the items with commas; an empty array gives an empty string, and x,y comes
            // back as x,y.
            if (arr.Length > 0)
            {
                for (int i = 0; i < arr.Length - 1; i++)
                {
                    temp += arr[i] + ",";
                }
                temp += arr[arr.Length - 1];
            }
			return temp;
		}

		#endregion
	}
}
