/*
 * Reads, writes and converts security descriptors for a path. The integer format codes choose how
 * the path is written and which representation of the data goes in or comes out. SecurityMask
 * selects the parts of the descriptor involved.
 */
using System;
 
namespace Interop.ActiveDs{
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.Guid("A63251B2-5F21-474B-AB52-4A8EFAD10895")]
    [System.Runtime.InteropServices.ComImport()]
    public interface IADsSecurityUtility {
        /// <summary>
        /// The path is a VARIANT and two int codes pick the path format and the output format. The
        /// result's runtime type depends on lFormat, so check it before casting.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        object GetSecurityDescriptor(object varPath, int lPathFormat, int lFormat);
    
        [System.Runtime.InteropServices.DispId(3)]
        void SetSecurityDescriptor(object varPath, int lPathFormat, object varData, int lDataFormat);
    
        /// <summary>
        /// Converts between representations without touching any path. The input format must
        /// describe varSD correctly.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        object ConvertSecurityDescriptor(object varSD, int lDataFormat, int lOutFormat);
    
        /// <summary>
        /// Set this before GetSecurityDescriptor or SetSecurityDescriptor, because those calls use
        /// the current mask.
        /// </summary>
        int SecurityMask {
            [System.Runtime.InteropServices.DispId(5)]
            get;
            [System.Runtime.InteropServices.DispId(5)]
            set;
        }
    }
}
