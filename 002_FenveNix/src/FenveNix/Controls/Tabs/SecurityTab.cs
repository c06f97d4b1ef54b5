/*
 * A settings tab that adds its configuration keys to the inherited IncludedConfigKeys list when
 * the base class calls DefineConfigKeys. These are exact names plus one .+Validate.+ entry, and
 * the tab's Setup override adds nothing beyond the base behaviour.
 */
using System.Collections;
using System.ComponentModel;
using FenveNix.Controls;

namespace FenveNix.Controls.Tabs
{
    public class SecurityTab : TabControlBase
    {
        /// <summary>
        /// Appends rather than replaces, so the caller's list keeps whatever entries it already
        /// held.
        /// </summary>
        public static void AddDefinedConfigKeys(ArrayList list)
        {
            list.Add("EPsRootDir");
            list.Add("EPsAdminDir");
            list.Add("EPsEditDir");
            list.Add("EPsUploadDir");
            list.Add("EPnAdminHttpPort");
            list.Add("EPnEditHttpPort");
            list.Add("EPfEncryptSensitiveInformation");
            list.Add(".+Validate.+");
            list.Add("EPsSafeHtmlTags");
        }  
         private System.ComponentModel.Container components = null;

        public SecurityTab()
        {
            InitializeComponent();
           
        }
        /// <summary>
        /// Overridden only to call the base Setup, so this tab sets itself up exactly as the base
        /// class does.
        /// </summary>
        protected override void Setup()
        {
            base.Setup ();
        }
        protected override void DefineConfigKeys()
        {
            AddDefinedConfigKeys(IncludedConfigKeys);            
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing);
        }
        private void InitializeComponent()
        {
            this.Name = "SiteInfoDatabaseTab";
        }
    }
}
