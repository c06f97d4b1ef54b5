/*
 * Declares the interop view of an object that pairs an int AddressType with an Address held as a
 * VARIANT. The managed type of Address depends on what the object stores, so callers should check
 * it before casting.
 */
namespace Interop.ActiveDs {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("B21A50A9-4080-11D1-A3AC-00C04FB950DC")]
    [ComImportAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IADsNetAddress {
        
        int AddressType
        {
            [DispId(2)]
            get;
            [DispId(2)]
            set;
        }
        
        object Address
        {
            [DispId(3)]
            get;
            [DispId(3)]
            set;
        }
    }
}
