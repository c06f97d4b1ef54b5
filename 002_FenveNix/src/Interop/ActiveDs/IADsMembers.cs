/*
 * Declares the COM collection returned by a group's member query, with a member count, a standard
 * enumerator and a settable Filter.
 */
namespace Interop.ActiveDs {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("451A0030-72EC-11CF-B03B-00AA006E0975")]
    [ComImportAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IADsMembers : System.Collections.IEnumerable {
        
        int Count
        {
            [DispId(2)]
            get;
        }
        
        object _NewEnum
        {
            // DispId -4 is the standard DISPID_NEWENUM, and the result crosses as a raw IUnknown
            // that COM clients query for an enumerator.
            [return: MarshalAs(UnmanagedType.IUnknown)]
            [DispId(-4)]
            get;
        }
        
        object Filter
        {
            [DispId(3)]
            get;
            [DispId(3)]
            set;
        }
    }
}
