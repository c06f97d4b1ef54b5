/*
 * Base IManagerEntity implementation holding a name, an optional parent and a lazily created child
 * collection, each exposed through a virtual property.
 */
namespace FenveNix.Components
{
    public class ManagerEntityBase : IManagerEntity
    {
        public ManagerEntityBase() { }

        public ManagerEntityBase(string name, IManagerEntity parent)
            : this()
        {
            _name = name;
            _parent = parent;
        }

        /// <summary>
        /// Chains to the two-argument constructor with a null parent, so the entity starts as a
        /// root.
        /// </summary>
        public ManagerEntityBase(string name)
            : this(name, null)
        { }

        private ManagerEntityCollection _children;

        private IManagerEntity _parent;

        private string _name;

        public virtual string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public virtual ManagerEntityCollection Children
        {
            get
            {
                // The collection is created on first read, so this getter never returns null.
                if (_children == null) _children = new ManagerEntityCollection();

                return _children;
            }
        }

        public virtual IManagerEntity Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
    }
}
