/*
 * Reads and writes a property value as an object of a chosen ADSI type, in place of the typed
 * properties on IADsPropertyValue. The type code flows both ways on reads.
 */
using System;
using System.Runtime.InteropServices;
namespace Interop.ActiveDs{
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.Guid("306E831C-5BC7-11D1-A3B8-00C04FB950DC")]
    [System.Runtime.InteropServices.ComImport()]
    public interface IADsPropertyValue2 {
        /// <summary>
        /// The type code is passed in and also read back. The caller supplies the wanted type and
        /// afterwards gets the one the server actually returned, so keep the variable and check it
        /// after the call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        object GetObjectProperty([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref int lnADsType);

        [System.Runtime.InteropServices.DispId(2)]
        void PutObjectProperty(int lnADsType, object vProp);
    }
}
