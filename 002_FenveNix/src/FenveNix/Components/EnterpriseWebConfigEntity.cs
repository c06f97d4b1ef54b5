/*
 * Adds an integer Instance setting, read and written through a plain property, to the web-config
 * entity built from a parent and a name.
 */
using System.Data.SqlClient;
using System.Windows.Forms;

namespace FenveNix.Components
{
    public class EnterpriseWebConfigEntity : WebConfigEntity
    {
        #region Members

        /// <summary>
        /// Backing field for Instance; it starts at 0 until a caller sets it.
        /// </summary>
        private int _instance;

        #endregion

        #region Constructors

        public EnterpriseWebConfigEntity(IManagerEntity parent, string name)
            : base(parent, name)
        {            
        }

        #endregion

        #region Properties

        public int Instance
        {
            set { _instance = value; }
            get { return _instance; }
        }
        #endregion
    }
}
