/*
 * A text input control whose value is a System.Text.Encoding: text is parsed as a code page number
 * or an encoding name, and an encoding is written back as its web name.
 */
using System;
using System.Net.Mail;
using System.Text;
using System.Windows.Forms;

namespace FenveNix.Controls.InputControls
{
    public class InputEncoding : InputString
    {
        private System.ComponentModel.IContainer components = null;

        public InputEncoding()
        {
        }

        #region Conversion Methods

        /// <summary>
        /// Text that names no known encoding throws NotSupportedException instead of passing null
        /// on.
        /// </summary>
        protected override object ConvertFrom()
        {
            Encoding enc = EncodingFromString(InputValue);
            if (enc == null)
            {
                throw new NotSupportedException(String.Format("Could not parse the encoding '{0}'", InputValue ?? "(null)"));
            }
            return enc;
        }

        protected override string ConvertTo(object value)
        {
            Encoding enc = value as Encoding;
            if (enc == null)
            {
                throw new NotSupportedException("Not of type 'Encoding'");
            }
            // Writes the name that EncodingFromString reads back.
            return enc.WebName;
        }

        private Encoding EncodingFromString(string name)
        {
            Encoding enc = Encoding.Unicode;
            // Empty or null text falls back to UTF-16 (Encoding.Unicode) rather than failing.
            if (String.IsNullOrEmpty(name))
            {
                return enc;
            }

            int numCodePage;
            // Digits are taken as a code page, so "65001" gives UTF-8; an unknown number returns
            // null without being tried as a name.
            if (Int32.TryParse(name, out numCodePage))
            {
                try
                {
                    enc = Encoding.GetEncoding(numCodePage);
                    return enc;
                }
                catch
                {
                    return null;
                }
            }

            try
            {
                enc = Encoding.GetEncoding(name);
                return enc;
            }
            catch
            {
                return null;
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
