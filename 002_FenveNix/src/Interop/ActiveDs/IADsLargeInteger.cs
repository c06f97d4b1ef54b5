/*
 * Declares the interop view of a 64-bit value split into two signed 32-bit halves, which combine
 * as ((long)HighPart << 32) | (uint)LowPart.
 */
namespace Interop.ActiveDs {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("9068270B-0939-11D1-8BE1-00C04FD8D503")]
    [ComImportAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IADsLargeInteger {
        
        int HighPart
        {
            [DispId(2)]
            get;
            [DispId(2)]
            set;
        }

        /// <summary>
        /// Because LowPart is a signed int, it must be cast to uint before combining. For HighPart
        /// 1 and LowPart -1 this gives 4294967296 + 4294967295 = 8589934591, while skipping the
        /// cast sign-extends the result to -1.
        /// </summary>
        int LowPart
        {
            [DispId(3)]
            get;
            [DispId(3)]
            set;
        }
    }
}
