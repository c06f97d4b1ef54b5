/*
 * These are COM interop declarations for the ADSI access control entry. Because the interface
 * names its coclass, new on the interface creates AccessControlEntryClass through COM. The class's
 * members are extern and implemented by the runtime, so each property get or set is forwarded to
 * the underlying COM object. Each property is bound to its ADSI dispatch ID rather than to its
 * place in this file.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.ActiveDs
{
    /// <summary>
    /// The coclass interface of the ADSI access control entry; new creates an
    /// AccessControlEntryClass through COM.
    /// </summary>
    [ComImport()]
    [Guid("B4F3A14C-9BDD-11D0-852C-00C04FD8D503")]
    [CoClass(typeof(AccessControlEntryClass))]
    public interface AccessControlEntry : IADsAccessControlEntry
    {
    }

    /// <summary>
    /// The ADSI access control entry coclass. Its members are implemented by the COM object, so
    /// member order must follow IADsAccessControlEntry.
    /// </summary>
    [ComImport()]
    [Guid("B75AC000-9BDD-11D0-852C-00C04FD8D503")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(((short)2))]
    public class AccessControlEntryClass : IADsAccessControlEntry, AccessControlEntry
    {
        /// <summary>
        /// The dispatch IDs do not follow declaration order here: AccessMask 2, AceType 3, AceFlags
        /// 4, Flags 5, ObjectType 6, InheritedObjectType 7, Trustee 8. Late-bound callers reach
        /// members by these IDs.
        /// </summary>
        [DispId(2)]
        public virtual extern int AccessMask { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }

        [DispId(4)]
        public virtual extern int AceFlags { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }

        [DispId(3)]
        public virtual extern int AceType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }

        /// <summary>
        /// Flags (5) is a separate property from AceFlags (4). In ADSI it tells whether ObjectType
        /// and InheritedObjectType hold values.
        /// </summary>
        [DispId(5)]
        public virtual extern int Flags { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }

        /// <summary>
        /// The getters of the three string properties marshal their result as a BSTR.
        /// </summary>
        [DispId(7)]
        public virtual extern string InheritedObjectType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }

        [DispId(6)]
        public virtual extern string ObjectType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }

        [DispId(8)]
        public virtual extern string Trustee { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set; }
    }
}
