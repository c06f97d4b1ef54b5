/*
 * A settings tab whose only configuration entry is .+LDap.+, handed to the inherited
 * IncludedConfigKeys list when the base class calls DefineConfigKeys.
 */
using System.Collections;
using System.ComponentModel;
using FenveNix.Controls;

namespace FenveNix.Controls.Tabs
{
    public class LDapTab : TabControlBase
    {
        public static void AddDefinedConfigKeys(ArrayList list)
        {
            list.Add(".+LDap.+");
        }  
         private System.ComponentModel.Container components = null;

        public LDapTab()
        {
            InitializeComponent();
        }

        protected override void DefineConfigKeys()
        {
            AddDefinedConfigKeys(IncludedConfigKeys);            
        }

        /// <summary>
        /// Releases the designer container only when disposing is true and the container is
        /// non-null, then always passes the call on to the base.
        /// </summary>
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
