/*
 * Declares an ADSI security descriptor. It holds an owner, a group, a revision and control flags,
 * a discretionary ACL and a system ACL, each with its own "defaulted" flag. The ACLs cross as
 * IDispatch objects, while owner and group are strings. A caller changes a copy and then writes it
 * back through whatever object or utility supplied it.
 */
using System;
 
namespace Interop.ActiveDs{
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.Guid("B8C787CA-9BDD-11D0-852C-00C04FD8D503")]
    [System.Runtime.InteropServices.ComImport()]
    public interface IADsSecurityDescriptor {
        /// <summary>
        /// Returns a new descriptor object, so editing the copy leaves this one unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispId(12)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object CopySecurityDescriptor();
    
        /// <summary>
        /// Control carries the descriptor's flag bits as a plain int. Callers must combine or mask
        /// the bits themselves.
        /// </summary>
        int Control {
            [System.Runtime.InteropServices.DispId(3)]
            get;
            [System.Runtime.InteropServices.DispId(3)]
            set;
        }
    
        /// <summary>
        /// Each Defaulted flag marshals as VARIANT_BOOL, where -1 is true and 0 is false, on both
        /// get and set, because the attribute sits on the getter return and the setter parameter
        /// uses the same dispatch conversion.
        /// </summary>
        bool DaclDefaulted {
            [System.Runtime.InteropServices.DispId(9)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            get;
            [System.Runtime.InteropServices.DispId(9)]
            set;
        }
    
        /// <summary>
        /// The ACL comes back as IDispatch. Replacing it means building or fetching an ACL object
        /// and assigning it, not editing a list in place.
        /// </summary>
        object DiscretionaryAcl {
            [System.Runtime.InteropServices.DispId(8)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
            [System.Runtime.InteropServices.DispId(8)]
            set;
        }
    
        string Group {
            [System.Runtime.InteropServices.DispId(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(6)]
            set;
        }
    
        bool GroupDefaulted {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            get;
            [System.Runtime.InteropServices.DispId(7)]
            set;
        }
    
        /// <summary>
        /// Owner and Group are trustee names held as BSTR strings, not SIDs in binary form.
        /// </summary>
        string Owner {
            [System.Runtime.InteropServices.DispId(4)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(4)]
            set;
        }
    
        bool OwnerDefaulted {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            get;
            [System.Runtime.InteropServices.DispId(5)]
            set;
        }
    
        int Revision {
            [System.Runtime.InteropServices.DispId(2)]
            get;
            [System.Runtime.InteropServices.DispId(2)]
            set;
        }
    
        bool SaclDefaulted {
            [System.Runtime.InteropServices.DispId(11)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            get;
            [System.Runtime.InteropServices.DispId(11)]
            set;
        }
    
        /// <summary>
        /// Reading the system ACL may need extra privileges. The SecurityMask on
        /// IADsSecurityUtility controls which parts are fetched.
        /// </summary>
        object SystemAcl {
            [System.Runtime.InteropServices.DispId(10)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
            [System.Runtime.InteropServices.DispId(10)]
            set;
        }
    }
}
