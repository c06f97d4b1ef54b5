/*
 * Holds a program-wide option that is serialized as an XML attribute; the download timeout falls
 * back to 10 whenever the stored value is zero.
 */
using System.Xml.Serialization;

namespace FenveNix.Components
{
    public class GlobalProgramOptions
    {
        private int _minimumDownloadTimeout = 0;

        [XmlAttribute("MinimumDownloadTimeout")]
        public int MinimumDownloadTimeout
        {
            get
            {
                // Zero means unset: an absent attribute leaves the field at its initial 0, so the
                // getter reports 10, and an explicit 0 also reads back as 10.
                if (_minimumDownloadTimeout == 0)
                {
                    return 10;
                }
                else
                    return _minimumDownloadTimeout;
            }
            set { _minimumDownloadTimeout = value; }
        }
    }
}
