/*
 * Declares the controlling face of an ADSI service object. It carries the common IADs cache
 * members, the Start, Stop, Pause and Continue operations, SetPassword, and a read-only Status.
 * Configuration properties live on IADsService, which the same object can also expose. Control
 * calls act on the live service directly instead of going through the property cache and SetInfo,
 * while Status is read again through dispatch each time it is accessed.
 */
using System;

namespace Interop.ActiveDs{
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.Guid("5D7B33F0-31CA-11CF-A98A-00AA006BC149")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)]
    [System.Runtime.InteropServices.ComImport()]
    public interface IADsServiceOperations {
        [System.Runtime.InteropServices.DispId(8)]
        void GetInfo();
    
        [System.Runtime.InteropServices.DispId(9)]
        void SetInfo();
    
        [System.Runtime.InteropServices.DispId(10)]
        object Get([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
    
        [System.Runtime.InteropServices.DispId(11)]
        void Put([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
    
        [System.Runtime.InteropServices.DispId(12)]
        object GetEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
    
        [System.Runtime.InteropServices.DispId(13)]
        void PutEx(int lnControlCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
    
        [System.Runtime.InteropServices.DispId(14)]
        void GetInfoEx(object vProperties, int lnReserved);
    
        /// <summary>
        /// Start, Stop, Pause and Continue each take no arguments. A failing HRESULT, such as when
        /// the service is already in the requested state, is thrown as a COMException.
        /// </summary>
        [System.Runtime.InteropServices.DispId(28)]
        void Start();
    
        [System.Runtime.InteropServices.DispId(29)]
        void Stop();
    
        [System.Runtime.InteropServices.DispId(30)]
        void Pause();
    
        [System.Runtime.InteropServices.DispId(31)]
        void Continue();
    
        /// <summary>
        /// The new password crosses as a BSTR in a single dispatch call. No SetInfo is needed for
        /// it to take effect.
        /// </summary>
        [System.Runtime.InteropServices.DispId(32)]
        void SetPassword([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrNewPassword);
    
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
    
        string Schema {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        /// <summary>
        /// Status is read-only and re-read on every access, so poll it after Start or Stop rather
        /// than relying on an earlier value.
        /// </summary>
        int Status {
            [System.Runtime.InteropServices.DispId(27)]
            get;
        }
    }
}
