/*
 * Keeps a typed list of IManagerEntity objects on top of CollectionBase, so the indexer and the
 * add, remove, search, insert and copy methods take and return IManagerEntity instead of object.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace FenveNix.Components
{
    public class ManagerEntityCollection : CollectionBase
    {
        #region Properties

        public IManagerEntity this[int index]
        {
            // The cast throws InvalidCastException if an element of another type was stored
            // through the untyped IList.
            get { return (IManagerEntity)List[index]; }
            set { List[index] = value; }
        }

        #endregion

        #region Methods

        public void Add(IManagerEntity instance)
        {
            List.Add(instance);
        }

        public void AddRange(ManagerEntityCollection instances)
        {
            // Goes through InnerList, so CollectionBase's OnInsert and OnValidate hooks are not
            // run for these items. The argument is passed as an ICollection, which adds its
            // elements one by one.
            this.InnerList.AddRange(instances);
        }

        public bool Contains(IManagerEntity instance)
        {
            return List.Contains(instance);
        }

        public void Remove(IManagerEntity instance)
        {
            List.Remove(instance);
        }

        public int IndexOf(IManagerEntity instance)
        {
            return List.IndexOf(instance);
        }

        public void Insert(int index, IManagerEntity instance)
        {
            List.Insert(index, instance);
        }

        public void CopyTo(IManagerEntity[] instances, int index)
        {
            List.CopyTo(instances, index);
        }

        #endregion
    }
}
