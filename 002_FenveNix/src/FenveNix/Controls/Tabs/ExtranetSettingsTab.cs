/*
 * A settings tab that hands its fixed set of configuration keys to the inherited
 * IncludedConfigKeys list when the base class calls DefineConfigKeys, and otherwise only sets its
 * control name and disposes its container.
 */
using System.Collections;
using System.ComponentModel;
using FenveNix.Controls;

namespace FenveNix.Controls.Tabs
{
    public class ExtranetSettingsTab : TabControlBase
    {
        /// <summary>
        /// Public and static, so the same keys can be added to any list without a tab instance;
        /// entries are appended, so calling it twice on one list adds them twice.
        /// </summary>
        public static void AddDefinedConfigKeys(ArrayList list)
        {
            list.Add("EPfAutoActivateUser");
            list.Add("EPfEnableFreeRegistring");
            list.Add(".+PasswordRequire.+");
            list.Add(".+RegistryEmail.+");
            list.Add(".+ActivationEmail.+");
            list.Add("EPnMaxFailedLogonAttempts");
            list.Add("EPnDefaultGroup");
        }  
         private System.ComponentModel.Container components = null;

        public ExtranetSettingsTab()
        {
            InitializeComponent();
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
