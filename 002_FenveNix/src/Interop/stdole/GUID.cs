using System.Runtime.InteropServices;

namespace Interop.stdole
{
    /// <summary>
    /// The OLE GUID as the type library declares it: fields in native order, Data4 as 8 bytes
    /// in place.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct GUID
    {
        public uint Data1;
        public ushort Data2;
        public ushort Data3;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Data4;
    }
}
