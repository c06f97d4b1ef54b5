/*
 * Declares a single typed attribute value in ADSI. ADsType names which of the typed properties
 * holds the data, and each typed getter and setter reads or writes that one form. Most typed
 * values cross as BSTR strings or ints. LargeInteger and SecurityDescriptor come back as IDispatch
 * objects. OctetString is an untyped VARIANT. UTCTime is a DateTime. Clear resets the value before
 * it is reused.
 */
using System;
 
namespace Interop.ActiveDs{
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.Guid("79FA9AD0-A97C-11D0-8534-00C04FD8D503")]
    [System.Runtime.InteropServices.ComImport()]
    public interface IADsPropertyValue{
        [System.Runtime.InteropServices.DispId(1)]
        void Clear();
    
        /// <summary>
        /// Set this to the type that matches the typed setter being used. Reading a typed property
        /// that does not match ADsType is left to the server to handle.
        /// </summary>
        int ADsType {
            [System.Runtime.InteropServices.DispId(2)]
            get;
            [System.Runtime.InteropServices.DispId(2)]
            set;
        }
    
        /// <summary>
        /// Declared as int, not bool, so a caller compares against zero rather than getting a
        /// managed bool conversion.
        /// </summary>
        int Boolean {
            [System.Runtime.InteropServices.DispId(8)]
            get;
            [System.Runtime.InteropServices.DispId(8)]
            set;
        }
    
        /// <summary>
        /// Several string forms each have their own DispId. Writing one form does not fill the
        /// others.
        /// </summary>
        string CaseExactString {
            [System.Runtime.InteropServices.DispId(4)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(4)]
            set;
        }
    
        string CaseIgnoreString {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(5)]
            set;
        }
    
        string DNString {
            [System.Runtime.InteropServices.DispId(3)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(3)]
            set;
        }
    
        int Integer {
            [System.Runtime.InteropServices.DispId(9)]
            get;
            [System.Runtime.InteropServices.DispId(9)]
            set;
        }
    
        /// <summary>
        /// The getter returns an IDispatch object, not a long. The caller must read its parts
        /// through late binding or cast it to a matching interface.
        /// </summary>
        object LargeInteger {
            [System.Runtime.InteropServices.DispId(12)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
            [System.Runtime.InteropServices.DispId(12)]
            set;
        }
    
        string NumericString {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(7)]
            set;
        }
    
        /// <summary>
        /// No MarshalAs here, so the VARIANT arrives as whatever it holds. For octet data that is
        /// usually a byte array, and callers should check the type before casting.
        /// </summary>
        object OctetString{
            [System.Runtime.InteropServices.DispId(10)]
            get;
            [System.Runtime.InteropServices.DispId(10)]
            set;
        }
    
        string PrintableString {
            [System.Runtime.InteropServices.DispId(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(6)]
            set;
        }
    
        /// <summary>
        /// Returned as IDispatch, so a caller casts it to IADsSecurityDescriptor to reach owner and
        /// ACL fields.
        /// </summary>
        object SecurityDescriptor {
            [System.Runtime.InteropServices.DispId(11)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
            [System.Runtime.InteropServices.DispId(11)]
            set;
        }
    
        /// <summary>
        /// DateTime crosses COM as VT_DATE, an OLE Automation date. It has no time zone, so any UTC
        /// meaning depends on the caller.
        /// </summary>
        DateTime UTCTime {
            [System.Runtime.InteropServices.DispId(13)]
            get;
            [System.Runtime.InteropServices.DispId(13)]
            set;
        }
    }
}
