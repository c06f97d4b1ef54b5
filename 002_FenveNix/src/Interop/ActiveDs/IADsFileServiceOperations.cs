/*
 * Declares, for .NET callers, a COM interface over a file service object that reports its identity
 * strings, loads and saves its cached properties, and starts, stops, pauses or resumes the
 * service. The runtime binds a COM object to it by the GUID below. Early-bound calls then go
 * through vtable slots in declaration order, while late-bound calls go through IDispatch by
 * DispId. Sessions and Resources each return an IADsCollection to enumerate.
 */
namespace Interop.ActiveDs {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ComImport with this GUID makes the runtime treat the interface as an existing native one, so
    /// members must keep this order and these signatures to line up with the native vtable slots.
    /// </summary>
    [GuidAttribute("A02DED10-31CA-11CF-A98A-00AA006BC149")]
    [ComImportAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IADsFileServiceOperations {

        string Name {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string Class {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string GUID {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string ADsPath {
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string Parent {
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string Schema {
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// GetInfo reloads the property cache from the directory and SetInfo writes cached changes
        /// back, so Put and PutEx change nothing on the server until SetInfo runs.
        /// </summary>
        [DispId(8)]
        void GetInfo();
        
        [DispId(9)]
        void SetInfo();
        
        [DispId(10)]
        object Get([MarshalAs(UnmanagedType.BStr)] string bstrName);
        
        [DispId(11)]
        void Put([MarshalAs(UnmanagedType.BStr)] string bstrName, object vProp);
        
        [DispId(12)]
        object GetEx([MarshalAs(UnmanagedType.BStr)] string bstrName);
        
        [DispId(13)]
        void PutEx(int lnControlCode, [MarshalAs(UnmanagedType.BStr)] string bstrName, object vProp);
        
        [DispId(14)]
        void GetInfoEx(object vProperties, int lnReserved);

        /// <summary>
        /// DispIds need not be consecutive: late-bound callers use only the number, and early-bound
        /// callers use only the position.
        /// </summary>
        int Status {
            [DispId(27)]
            get;
        }

        [DispId(28)]
        void Start();

        [DispId(29)]
        void Stop();
        
        [DispId(30)]
        void Pause();
        
        [DispId(31)]
        void Continue();
        
        [DispId(32)]
        void SetPassword([MarshalAs(UnmanagedType.BStr)] string bstrNewPassword);
        
        [DispId(35)]
        IADsCollection Sessions();
        
        [DispId(36)]
        IADsCollection Resources();
    }
}
