/*
 * Exposes a COM object's property cache as an enumerable list. Next, Skip and Reset share one
 * cursor, so a Next after Skip(n) returns the element n places ahead, and Reset starts it over.
 * Item fetches by index or name without moving the cursor. GetPropertyItem, PutPropertyItem and
 * ResetPropertyItem read, write and remove single entries, and PurgePropertyList empties the whole
 * cache.
 */
using System;

namespace Interop.ActiveDs{
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.Guid("C6F602B6-8F69-11D0-8528-00C04FD8D503")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)]
    [System.Reflection.DefaultMember("Item")]
    [System.Runtime.InteropServices.ComImport()]
    public interface IADsPropertyList {
        /// <summary>
        /// Returns the next entry as object. Callers cast it to IADsPropertyEntry.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
        object Next();
    
        [System.Runtime.InteropServices.DispId(4)]
        void Skip(int cElements);
    
        [System.Runtime.InteropServices.DispId(5)]
        void Reset();
    
        /// <summary>
        /// DispId 0 is the standard value member for IDispatch, so it matches the DefaultMember
        /// attribute. varIndex is a VARIANT, so an int or a string can be passed.
        /// </summary>
        [System.Runtime.InteropServices.DispId(0)]
        object Item(object varIndex);
        
        int PropertyCount {
            [System.Runtime.InteropServices.DispId(2)]
            get;
        }

        /// <summary>
        /// The name and the ADSI type code are both required. The result is an entry holding values
        /// of the requested type.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        object GetPropertyItem([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, int lnADsType);
    
        [System.Runtime.InteropServices.DispId(7)]
        void PutPropertyItem(object varData);
    
        [System.Runtime.InteropServices.DispId(8)]
        void ResetPropertyItem(object varEntry);
    
        [System.Runtime.InteropServices.DispId(9)]
        void PurgePropertyList();
    }
}
