/*
 * Extends NameValueCollection with a name, copying the entries of an existing collection in its
 * constructor and returning the name from ToString.
 */
using System.Collections.Specialized;

namespace FenveNix
{
	public class NamedNameValueCollection : NameValueCollection
	{
        #region Members
        private string _name;		
		#endregion

		#region Constructors
		/// <summary>
		/// base(coll) copies the entries of coll into this instance, so later changes to coll are
		/// not seen here.
		/// </summary>
		public NamedNameValueCollection(NameValueCollection coll, string name) : base(coll)
		{
            this._name = name;
		}
        #endregion

        #region Properties
        public string Name
		{
			set{_name = value;}
			get{return _name;}
		}
        #endregion

		#region Overridden Methods
        /// <summary>
        /// Anything that displays the object through ToString shows the name, and a null name gives
        /// null.
        /// </summary>
        public override string ToString()
		{
			return this._name;
		}
        #endregion
	}
}
