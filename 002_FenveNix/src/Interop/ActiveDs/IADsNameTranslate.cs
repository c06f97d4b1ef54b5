/*
 * Declares the COM interface that translates a directory object's name between formats. Init or
 * InitEx binds it to a directory, with credentials in the InitEx case, and must run first. Set or
 * SetEx then loads names in one format, and Get or GetEx reads them back in another.
 */
namespace Interop.ActiveDs {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("B1B272A3-3625-11D1-A3A4-00C04FB950DC")]
    [ComImportAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IADsNameTranslate {
        
        /// <summary>
        /// ChaseReferral has only a setter, so the value cannot be read back from managed code.
        /// </summary>
        int ChaseReferral {
            [DispId(1)]
            set;
        }
        
        [DispId(2)]
        void Init(int lnSetType, [MarshalAs(UnmanagedType.BStr)] string bstrADsPath);

        [DispId(3)]
        void InitEx(int lnSetType, [MarshalAs(UnmanagedType.BStr)] string bstrADsPath, [MarshalAs(UnmanagedType.BStr)] string bstrUserID, [MarshalAs(UnmanagedType.BStr)] string bstrDomain, [MarshalAs(UnmanagedType.BStr)] string bstrPassword);

        [DispId(4)]
        void Set(int lnSetType, [MarshalAs(UnmanagedType.BStr)] string bstrADsPath);

        [DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Get(int lnFormatType); 
        
        [DispId(6)]
        void SetEx(int lnFormatType, object pVar);
        
        [DispId(7)]
        object GetEx(int lnFormatType);
    }
}
