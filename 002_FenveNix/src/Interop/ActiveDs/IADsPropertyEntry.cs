/*
 * Declares an ADSI property entry: one named attribute with its ADSI type, a control code and its
 * values. Entries like this are what IADsPropertyList hands out and accepts. A caller fills Name,
 * ADsType, ControlCode and Values before passing the entry on, and Clear resets it.
 */
using System;
 
namespace Interop.ActiveDs{
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.Guid("05792C8E-941F-11D0-8529-00C04FD8D503")]
    [System.Runtime.InteropServices.ComImport()]
    public interface IADsPropertyEntry {
        [System.Runtime.InteropServices.DispId(1)]
        void Clear();
    
        int ADsType {
            [System.Runtime.InteropServices.DispId(3)]
            get;
            [System.Runtime.InteropServices.DispId(3)]
            set;
        }
    
        /// <summary>
        /// A plain int passed straight through. No range check happens on the managed side.
        /// </summary>
        int ControlCode {
            [System.Runtime.InteropServices.DispId(4)]
            get;
            [System.Runtime.InteropServices.DispId(4)]
            set;
        }
    
        string Name {
            [System.Runtime.InteropServices.DispId(2)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(2)]
            set;
        }
    
        /// <summary>
        /// Values is a VARIANT seen as object. It typically carries an array of IADsPropertyValue
        /// objects, so callers must cast the elements themselves.
        /// </summary>
        object Values {
            [System.Runtime.InteropServices.DispId(5)]
            get;
            [System.Runtime.InteropServices.DispId(5)]
            set;
        }
    }
}
