/*
 * Declares a COM interface for an organization directory object, with the shared identity and
 * property-cache members followed by read-write description, locality, postal address, telephone,
 * fax and see-also values. Each writable property uses one DispId for both getter and setter.
 * Changes stay in the local cache until SetInfo writes them, and GetInfo reloads the cache from
 * the directory, overwriting anything not yet saved.
 */
namespace Interop.ActiveDs {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("A1CD2DC6-EFFE-11CF-8ABC-00C04FD8D503")]
    [ComImportAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IADsO {
        
        string Name
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string Class
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(3)]
            get;
        }
        
        string GUID
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(4)]
            get;
        }
        
        string ADsPath
        {
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string Parent
        {
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string Schema
        {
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
        
        /// <summary>
        /// Put only stages vProp in the cache, so a later GetInfo before SetInfo overwrites it.
        /// </summary>
        [DispId(11)]
        void Put([MarshalAs(UnmanagedType.BStr)] string bstrName, object vProp);
        
        [DispId(12)]
        object GetEx([MarshalAs(UnmanagedType.BStr)] string bstrName);
        
        [DispId(13)]
        void PutEx(int lnControlCode, [MarshalAs(UnmanagedType.BStr)] string bstrName, object vProp);
        
        [DispId(14)]
        void GetInfoEx(object vProperties, int lnReserved);

        string Description
        {
            [DispId(15)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(15)]
            set;
        }
        
        string LocalityName
        {
            [DispId(16)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(16)]
            set;
        }
        
        string PostalAddress
        {
            [DispId(17)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(17)]
            set;
        }
        
        /// <summary>
        /// Telephone and fax numbers cross as BSTR text, not numbers, so any formatting the caller
        /// supplies is passed through unchanged.
        /// </summary>
        string TelephoneNumber
        {
            [DispId(18)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(18)]
            set;
        }
        
        string FaxNumber
        {
            [DispId(19)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(19)]
            set;
        }

        /// <summary>
        /// SeeAlso is typed object and crosses as a VARIANT, so it may be a single value or an
        /// array, and callers must check which before casting.
        /// </summary>
        object SeeAlso
        {
            [DispId(20)]
            get;
            [DispId(20)]
            set;
        }
    }
}
