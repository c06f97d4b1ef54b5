/*
 * A settings tab that adds five exact configuration key names to the inherited IncludedConfigKeys
 * list when the base class calls DefineConfigKeys. Unlike the other tabs, it has no entries
 * wrapped in .+.
 */
using System.Collections;
using System.ComponentModel;
using FenveNix.Controls;

namespace FenveNix.Controls.Tabs
{
    public class SiteInfoDatabaseTab : TabControlBase
    {
        public static void AddDefinedConfigKeys(ArrayList list)
        {
            list.Add("EPsConnection");
            list.Add("EPnRootID");
            list.Add("EPnStartPage");
            list.Add("EPnWastebasketID");
            list.Add("EPnCategoryID");
            
        }
        private System.ComponentModel.Container components = null;

        public SiteInfoDatabaseTab()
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
        /// <summary>
        /// Sets the control's Name, the only property this method assigns.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "SiteInfoDatabaseTab";
        }
    }
}
