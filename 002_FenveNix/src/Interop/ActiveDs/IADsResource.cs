/*
 * Declares an ADSI object that stands for an open resource such as a file in use. It reports the
 * resource's path, the user and user path that hold it, and a lock count. The usual IADs members
 * GetInfo, SetInfo, Get, Put, GetEx, PutEx and GetInfoEx share DispIds 8 to 14 with the other
 * object interfaces here, while the resource-specific read-only properties use DispIds 15 to 18.
 * None of those resource properties has a setter, so they are only ever read.
 */
using System;

namespace Interop.ActiveDs{
    /// <summary>
    /// InterfaceType and Guid together let the runtime QueryInterface for this IID and then call
    /// IDispatch::Invoke with the DispIds below.
    /// </summary>
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.Guid("34A05B20-4AAB-11CF-AE2C-00AA006EBFB9")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)]
    [System.Runtime.InteropServices.ComImport()]
    public interface IADsResource {
        /// <summary>
        /// Loads the cache from the server. Reading properties before this call may fetch
        /// implicitly or fail, depending on the provider.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        void GetInfo();
    
        [System.Runtime.InteropServices.DispId(9)]
        void SetInfo();
    
        [System.Runtime.InteropServices.DispId(10)]
        object Get([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
    
        [System.Runtime.InteropServices.DispId(11)]
        void Put([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
    
        /// <summary>
        /// Unlike Get, GetEx returns the value in array form even when there is a single value, so
        /// callers can index it without checking whether it holds one value or many.
        /// </summary>
        [System.Runtime.InteropServices.DispId(12)]
        object GetEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
    
        [System.Runtime.InteropServices.DispId(13)]
        void PutEx(int lnControlCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
    
        /// <summary>
        /// vProperties is a VARIANT, typically an array of attribute names, that limits what gets
        /// loaded. lnReserved is passed through as given.
        /// </summary>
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
        /// A read-only int. Each read makes a new dispatch call, so cache the value if it is used
        /// more than once.
        /// </summary>
        int LockCount {
            [System.Runtime.InteropServices.DispId(18)]
            get;
        }
    
        string Name {
            [System.Runtime.InteropServices.DispId(2)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        string Parent {
            [System.Runtime.InteropServices.DispId(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        /// <summary>
        /// Path is read-only here, while IADsService exposes a writable Path under a different
        /// DispId. The two are not interchangeable.
        /// </summary>
        string Path {
            [System.Runtime.InteropServices.DispId(17)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        string Schema {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        /// <summary>
        /// User and UserPath name the holder of the resource in two forms, an account name and an
        /// ADsPath. Both are returned as BSTRs.
        /// </summary>
        string User {
            [System.Runtime.InteropServices.DispId(15)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        string UserPath {
            [System.Runtime.InteropServices.DispId(16)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    }
}
