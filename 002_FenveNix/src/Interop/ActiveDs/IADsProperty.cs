/*
 * Declares the managed view of an ADSI schema object that describes one directory attribute: its
 * name, OID, syntax, value range and whether it holds several values. Every member is reached
 * through IDispatch by DispId rather than by vtable slot. Callers cast a COM object to this
 * interface and read or change its properties. When writing, the changes go to the object's cached
 * copy through the setters or Put and PutEx, and SetInfo then pushes them to the store. GetInfo
 * refreshes the cache from the store.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.ActiveDs{
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.Guid("C8F93DD3-4AE0-11CF-9E73-00AA004A5691")]
    [System.Runtime.InteropServices.ComImport()]
    public interface IADsProperty {
        /// <summary>
        /// GetInfo reloads the property cache from the directory and drops uncommitted Put calls.
        /// SetInfo commits the cache. Calling GetInfo between Put and SetInfo therefore loses the
        /// pending edits.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        void GetInfo();
    
        [System.Runtime.InteropServices.DispId(9)]
        void SetInfo();
    
        /// <summary>
        /// The name crosses as a BSTR and the returned VARIANT is unboxed into object. A failing
        /// HRESULT surfaces as a COMException, not as a null result.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10)]
        object Get([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
    
        [System.Runtime.InteropServices.DispId(11)]
        void Put([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
    
        [System.Runtime.InteropServices.DispId(12)]
        object GetEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
    
        /// <summary>
        /// The control code and the value travel unchanged to the server, which decides how to
        /// apply them. This wrapper does not check either one.
        /// </summary>
        [System.Runtime.InteropServices.DispId(13)]
        void PutEx(int lnControlCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
    
        [System.Runtime.InteropServices.DispId(14)]
        void GetInfoEx(object vProperties, int lnReserved);
    
        string ADsPath {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        string Class {
            [System.Runtime.InteropServices.DispId(3)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        string GUID {
            [System.Runtime.InteropServices.DispId(4)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        /// <summary>
        /// The getter and setter share one DispId. The runtime tells them apart by using a
        /// property-get or a property-put invoke.
        /// </summary>
        int MaxRange {
            [System.Runtime.InteropServices.DispId(19)]
            get;
            [System.Runtime.InteropServices.DispId(19)]
            set;
        }
    
        int MinRange {
            [System.Runtime.InteropServices.DispId(20)]
            get;
            [System.Runtime.InteropServices.DispId(20)]
            set;
        }
    
        /// <summary>
        /// The getter marshals VARIANT_BOOL, where true is -1 and 0 is false, into a managed bool.
        /// </summary>
        bool MultiValued {
            [System.Runtime.InteropServices.DispId(21)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            get;
            [System.Runtime.InteropServices.DispId(21)]
            set;
        }
    
        string Name {
            [System.Runtime.InteropServices.DispId(2)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        string OID {
            [System.Runtime.InteropServices.DispId(17)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(17)]
            set;
        }
    
        string Parent {
            [System.Runtime.InteropServices.DispId(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        string Schema {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        string Syntax {
            [System.Runtime.InteropServices.DispId(18)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(18)]
            set;
        }
    
        /// <summary>
        /// Declared as a method, not a property, so it is invoked as a method call with DispId 22
        /// and returns the qualifier set wrapped as IADsCollection.
        /// </summary>
        [System.Runtime.InteropServices.DispId(22)]
        IADsCollection Qualifiers();
    }
}
