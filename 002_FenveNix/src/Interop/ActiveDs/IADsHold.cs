/*
 * Declares an early-bound interop view of a COM object with a read-write ObjectName string,
 * marshalled as a BSTR, and a read-write 32-bit Amount, each reachable through the vtable or by
 * its DispId.
 */
namespace Interop.ActiveDs {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("B3EB3B37-4080-11D1-A3AC-00C04FB950DC")]
    [ComImportAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IADsHold {
        
        string ObjectName
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(2)]
            set;
        }
        
        int Amount
        {
            [DispId(3)]
            get;
            [DispId(3)]
            set;
        }
    }
}
