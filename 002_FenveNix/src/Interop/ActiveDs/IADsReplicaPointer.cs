/*
 * Declares an ADSI replica pointer: a server name, a replica type and number, a count, and address
 * hints. All of these are read-write through dispatch, so a caller can build one value by setting
 * each field.
 */
using System;
 
namespace Interop.ActiveDs{
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.Guid("F60FB803-4080-11D1-A3AC-00C04FB950DC")]
    [System.Runtime.InteropServices.ComImport()]
    public interface IADsReplicaPointer {
        /// <summary>
        /// A plain int passed through. It is not tied to the length of ReplicaAddressHints on the
        /// managed side, so keep the two consistent by hand.
        /// </summary>
        int Count {
            [System.Runtime.InteropServices.DispId(5)]
            get;
            [System.Runtime.InteropServices.DispId(5)]
            set;
        }
    
        /// <summary>
        /// A VARIANT surfaced as object. It typically holds a collection or an array of address
        /// values, which the caller must unpack.
        /// </summary>
        object ReplicaAddressHints {
            [System.Runtime.InteropServices.DispId(6)]
            get;
            [System.Runtime.InteropServices.DispId(6)]
            set;
        }
    
        int ReplicaNumber {
            [System.Runtime.InteropServices.DispId(4)]
            get;
            [System.Runtime.InteropServices.DispId(4)]
            set;
        }
    
        int ReplicaType {
            [System.Runtime.InteropServices.DispId(3)]
            get;
            [System.Runtime.InteropServices.DispId(3)]
            set;
        }
    
        /// <summary>
        /// The setter has no MarshalAs, so it relies on the default COM string marshalling, which
        /// is BSTR.
        /// </summary>
        string ServerName {
            [System.Runtime.InteropServices.DispId(2)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(2)]
            set;
        }
    }
}
