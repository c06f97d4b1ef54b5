/*
 * Declares a COM interface for a locality directory object, with the shared identity and
 * property-cache members followed by read-write description, name, postal address and see-also
 * values. Callers work on a local copy: GetInfo or GetInfoEx fills the cache, the setters and Put
 * change it, and SetInfo commits it. The runtime resolves the native interface by its GUID and
 * maps calls in declaration order.
 */
namespace Interop.ActiveDs {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("A05E03A2-EFFE-11CF-8ABC-00C04FD8D503")]
    [ComImportAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IADsLocality {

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
        
        [DispId(11)]
        void Put([MarshalAs(UnmanagedType.BStr)] string bstrName, object vProp);
        
        [DispId(12)]
        object GetEx([MarshalAs(UnmanagedType.BStr)] string bstrName);
        
        /// <summary>
        /// lnControlCode selects how vProp changes a multi-valued attribute, such as clearing,
        /// replacing, appending or deleting values.
        /// </summary>
        [DispId(13)]
        void PutEx(int lnControlCode, [MarshalAs(UnmanagedType.BStr)] string bstrName, object vProp);
        
        /// <summary>
        /// vProperties is typed object so that any VARIANT can be passed, such as an array of
        /// property names to load.
        /// </summary>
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
        /// SeeAlso has no MarshalAs and crosses as a VARIANT, so it may hold one value or an array,
        /// and callers must check the runtime type before using it.
        /// </summary>
        object SeeAlso
        {
            [DispId(18)]
            get;
            [DispId(18)]
            set;
        }
    }
}
