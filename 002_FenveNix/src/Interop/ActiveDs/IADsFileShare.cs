/*
 * Declares a COM interface for a file share object: the shared ADSI identity and property-cache
 * members come first, then share-specific values such as its description, host computer, path and
 * user limits. The runtime finds the native interface by GUID and calls members by vtable slot in
 * declaration order, or through IDispatch by DispId. Each writable property pairs a getter and a
 * setter under one DispId.
 */
namespace Interop.ActiveDs {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("EB6DCAF0-4B83-11CF-A995-00AA006BC149")]
    [ComImportAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IADsFileShare {
        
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
        /// CurrentUserCount has only a getter, so managed code can read this count but cannot
        /// assign it.
        /// </summary>
        int CurrentUserCount {
            [DispId(15)]
            get;
        }
        
        /// <summary>
        /// Getter and setter share DispId 16 because IDispatch tells a property get from a property
        /// put by call kind, not by number.
        /// </summary>
        string Description
        {
            [DispId(16)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(16)]
            set;
        }
        
        string HostComputer
        {
            [DispId(17)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(17)]
            set;
        }

        string Path
        {
            [DispId(18)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(18)]
            set;
        }

        /// <summary>
        /// A plain int needs no MarshalAs, since it crosses as a 32-bit integer unchanged.
        /// </summary>
        int MaxUserCount
        {
            [DispId(19)]
            get;
            [DispId(19)]
            set;
        }
    }
}
