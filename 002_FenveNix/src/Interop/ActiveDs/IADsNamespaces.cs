/*
 * Declares a COM interface over the set of directory namespaces, with the shared identity and
 * property-cache members plus a DefaultContainer path that can be read and written. The runtime
 * binds it by GUID, then dispatches either by vtable slot in declaration order or by DispId.
 */
namespace Interop.ActiveDs {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("28B96BA0-B330-11CF-A9AD-00AA006BC149")]
    [ComImportAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IADsNamespaces {
        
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
        
        /// <summary>
        /// Get returns a VARIANT as object, so a multi-valued attribute comes back as an array,
        /// while GetEx returns values as an array even when there is only one.
        /// </summary>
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
        /// DefaultContainer uses DispId 1, lower than the members above it, so DispIds here do not
        /// follow declaration order: early-bound calls depend on position and late-bound calls on
        /// the number. A value assigned here goes into the cache until SetInfo saves it.
        /// </summary>
        string DefaultContainer
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1)]
            set;
        }
    }
}
