/*
 * Declares managed views of directory-service COM interfaces, plus the enums and structs that go
 * with them, so C# code can call native directory objects through runtime callable wrappers. Each
 * interface carries ComImport and a Guid, so the runtime asks the native object for that interface
 * ID when one is cast to it. The dual interfaces also give members DispIds for late-bound
 * IDispatch calls. Strings cross as BSTRs, booleans as VARIANT_BOOLs, and untyped values as
 * VARIANTs carried in object. No state is kept here; the native objects own all data, and values
 * written with Put sit in the object's property cache until SetInfo commits them.
 */
namespace Interop.ActiveDs
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using stdole;
    
    
    /// <summary>
    /// Dual interface: early-bound calls use vtable slots in declaration order, while late-bound
    /// calls use the DispId, so a member must keep both its position and its DispId. Moving or
    /// inserting a member shifts every slot after it and sends calls to the wrong native method.
    /// </summary>
    [ComImport()]
    [Guid("FD8256D0-FD15-11CE-ABC4-02608C9E7553")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(((short)(4160)))]
    public interface IADs
    {
        
        /// <summary>
        /// Reloads the property cache from the directory, replacing values set with Put that
        /// SetInfo has not yet written.
        /// </summary>
        [DispId(8)]
        void GetInfo();
        
        /// <summary>
        /// Writes cached changes back to the directory; Put and PutEx have no effect on the stored
        /// object until this runs.
        /// </summary>
        [DispId(9)]
        void SetInfo();
        
        /// <summary>
        /// Returns the attribute as a VARIANT converted to object: a multi-valued attribute comes
        /// back as an object array, whereas GetEx returns an array even for a single value.
        /// </summary>
        [DispId(10)]
        object Get([MarshalAs(UnmanagedType.BStr)] string bstrName);
        
        [DispId(11)]
        void Put([MarshalAs(UnmanagedType.BStr)] string bstrName, object vProp);
        
        [DispId(12)]
        object GetEx([MarshalAs(UnmanagedType.BStr)] string bstrName);
        
        /// <summary>
        /// The control code selects how vProp is combined with the existing values; it is passed
        /// through as a raw int, so no enum here constrains it.
        /// </summary>
        [DispId(13)]
        void PutEx(int lnControlCode, [MarshalAs(UnmanagedType.BStr)] string bstrName, object vProp);
        
        /// <summary>
        /// vProperties is a VARIANT holding the attribute names to load into the cache; lnReserved
        /// is passed through unchanged.
        /// </summary>
        [DispId(14)]
        void GetInfoEx(object vProperties, int lnReserved);
        
        /// <summary>
        /// The properties from here down have getters only, so the wrapper exposes no setter for
        /// them.
        /// </summary>
        string Name {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string Class {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string GUID {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string ADsPath {
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string Parent {
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string Schema {
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }

    /// <summary>
    /// Values are implicit and count up from zero in declaration order: ASYNCHRONOUS is 0,
    /// SEARCH_SCOPE is 5 and SECURITY_MASK is 16. Inserting or reordering a member renumbers every
    /// later one and changes what the native side receives.
    /// </summary>
    [TypeLibType(((short)0))]
    public enum ADS_SEARCHPREF_ENUM
    {
        ADS_SEARCHPREF_ASYNCHRONOUS,
        ADS_SEARCHPREF_DEREF_ALIASES,
        ADS_SEARCHPREF_SIZE_LIMIT,
        ADS_SEARCHPREF_TIME_LIMIT,
        ADS_SEARCHPREF_ATTRIBTYPES_ONLY,
        ADS_SEARCHPREF_SEARCH_SCOPE,
        ADS_SEARCHPREF_TIMEOUT,
        ADS_SEARCHPREF_PAGESIZE,
        ADS_SEARCHPREF_PAGED_TIME_LIMIT,
        ADS_SEARCHPREF_CHASE_REFERRALS,
        ADS_SEARCHPREF_SORT_ON,
        ADS_SEARCHPREF_CACHE_RESULTS,
        ADS_SEARCHPREF_DIRSYNC,
        ADS_SEARCHPREF_TOMBSTONE,
        ADS_SEARCHPREF_VLV,
        ADS_SEARCHPREF_ATTRIBUTE_QUERY,
        ADS_SEARCHPREF_SECURITY_MASK,
    }

    /// <summary>
    /// Single-bit values that combine with bitwise OR; asking for owner and DACL together gives 1 |
    /// 4 = 5. Without FlagsAttribute, ToString on a combined value prints the number rather than
    /// names.
    /// </summary>
    [TypeLibType(((short)0))]
    public enum ADS_SECURITY_INFO_ENUM
    {
        ADS_SECURITY_INFO_OWNER = 1,
        ADS_SECURITY_INFO_GROUP = 2,
        ADS_SECURITY_INFO_DACL = 4,
        ADS_SECURITY_INFO_SACL = 8,
    }

    /// <summary>
    /// Explicit values from 1 to 4; 0 is not a named member, so default(ADS_SETTYPE_ENUM) holds no
    /// defined value.
    /// </summary>
    [TypeLibType(((short)0))]
    public enum ADS_SETTYPE_ENUM
    {
        ADS_SETTYPE_FULL = 1,
        ADS_SETTYPE_PROVIDER = 2,
        ADS_SETTYPE_SERVER = 3,
        ADS_SETTYPE_DN = 4,
    }

    /// <summary>
    /// Implicit values 0, 1 and 2, with S_OK at zero, so a default-initialized status equals the
    /// success value.
    /// </summary>
    [TypeLibType(((short)0))]
    public enum ADS_STATUSENUM
    {
        ADS_STATUS_S_OK,
        ADS_STATUS_INVALID_SEARCHPREF,
        ADS_STATUS_INVALID_SEARCHPREFVALUE,
    }

    [TypeLibType(((short)0))]
    public enum ADS_SYSTEMFLAG_ENUM
    {
        /// <summary>
        /// Written as int.MinValue because the top bit, 0x80000000, does not fit a positive int and
        /// the enum's underlying type is int.
        /// </summary>
        ADS_SYSTEMFLAG_DISALLOW_DELETE = -2147483648,
        ADS_SYSTEMFLAG_CONFIG_ALLOW_RENAME = 1073741824,
        ADS_SYSTEMFLAG_CONFIG_ALLOW_MOVE = 536870912,
        ADS_SYSTEMFLAG_CONFIG_ALLOW_LIMITED_MOVE = 268435456,
        ADS_SYSTEMFLAG_DOMAIN_DISALLOW_RENAME = 134217728,
        ADS_SYSTEMFLAG_DOMAIN_DISALLOW_MOVE = 67108864,
        /// <summary>
        /// Several names share a value: CR_NTDS_NC and ATTR_NOT_REPLICATED are both 1.
        /// Enum.ToString and parsing cannot tell such members apart, so compare against the
        /// constant rather than the name.
        /// </summary>
        ADS_SYSTEMFLAG_CR_NTDS_NC = 1,
        ADS_SYSTEMFLAG_CR_NTDS_DOMAIN = 2,
        ADS_SYSTEMFLAG_ATTR_NOT_REPLICATED = 1,
        ADS_SYSTEMFLAG_ATTR_IS_CONSTRUCTED = 4,
    }

    /// <summary>
    /// Plain two-field value type; C# structs default to sequential layout, so the field order here
    /// is the order used when it is marshaled to native memory.
    /// </summary>
    [TypeLibType(((short)0))]
    public struct ADS_TIMESTAMP
    {
        public uint WholeSeconds;
        
        public uint EventID;
    }

    [TypeLibType(((short)0))]
    public struct ADS_TYPEDNAME
    {
        /// <summary>
        /// Marshaled as a pointer to a null-terminated UTF-16 string, not as an inline character
        /// buffer, so the native struct holds an address at this position.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string ObjectName;
        
        public uint Level;
        
        public uint Interval;
    }

    /// <summary>
    /// Single-bit flags meant to be OR-ed together: a normal account whose password does not expire
    /// is 512 | 65536 = 66048. Test one flag with (value &amp; ADS_UF_ACCOUNTDISABLE) != 0. The
    /// bits 4, 1024, 16384 and 32768 have no name here.
    /// </summary>
    [TypeLibType(((short)0))]
    public enum ADS_USER_FLAG
    {
        ADS_UF_SCRIPT = 1,
        
        ADS_UF_ACCOUNTDISABLE = 2,
        
        ADS_UF_HOMEDIR_REQUIRED = 8,
        
        ADS_UF_LOCKOUT = 16,
        
        ADS_UF_PASSWD_NOTREQD = 32,
        
        ADS_UF_PASSWD_CANT_CHANGE = 64,
        
        ADS_UF_ENCRYPTED_TEXT_PASSWORD_ALLOWED = 128,
        
        ADS_UF_TEMP_DUPLICATE_ACCOUNT = 256,
        
        ADS_UF_NORMAL_ACCOUNT = 512,
        
        ADS_UF_INTERDOMAIN_TRUST_ACCOUNT = 2048,
        
        ADS_UF_WORKSTATION_TRUST_ACCOUNT = 4096,
        
        ADS_UF_SERVER_TRUST_ACCOUNT = 8192,
        
        ADS_UF_DONT_EXPIRE_PASSWD = 65536,
        
        ADS_UF_MNS_LOGON_ACCOUNT = 131072,
        
        ADS_UF_SMARTCARD_REQUIRED = 262144,
        
        ADS_UF_TRUSTED_FOR_DELEGATION = 524288,
        
        ADS_UF_NOT_DELEGATED = 1048576,
        
        ADS_UF_USE_DES_KEY_ONLY = 2097152,
        
        ADS_UF_DONT_REQUIRE_PREAUTH = 4194304,
        
        ADS_UF_PASSWORD_EXPIRED = 8388608,
        
        ADS_UF_TRUSTED_TO_AUTHENTICATE_FOR_DELEGATION = 16777216,
    }

    /// <summary>
    /// Every property is get-only, and the methods take and return BSTRs apart from
    /// RefreshSchemaCache, which returns nothing, and GetTrees, which returns a VARIANT.
    /// </summary>
    [ComImport()]
    [Guid("5BB11929-AFD1-11D2-9CB9-0000F87A369E")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(((short)4160))]
    public interface IADsADSystemInfo
    {
        
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetAnyDCName();
        
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDCSiteName([MarshalAs(UnmanagedType.BStr)] string szServer);
        
        [DispId(13)]
        void RefreshSchemaCache();
        
        /// <summary>
        /// Returns a VARIANT as object; its shape is decided on the native side, so callers must
        /// check its runtime type before using it.
        /// </summary>
        [DispId(14)]
        object GetTrees();
        
        string UserName {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string ComputerName {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string SiteName {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string DomainShortName {
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string DomainDNSName {
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string ForestDNSName {
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string PDCRoleOwner {
            [DispId(8)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string SchemaRoleOwner {
            [DispId(9)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Marshaled as VARIANT_BOOL, where true is -1 and false is 0, and surfaced as a managed
        /// bool.
        /// </summary>
        bool IsNativeMode {
            [DispId(10)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
        }
    }

    /// <summary>
    /// Properties only; each getter and setter pair shares one DispId, as IDispatch property get
    /// and put do, and the native ACE object stores the values.
    /// </summary>
    [ComImport()]
    [Guid("B4F3A14C-9BDD-11D0-852C-00C04FD8D503")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(((short)4160))]
    public interface IADsAccessControlEntry
    {
        int AccessMask {
            [DispId(2)]
            get;
            [DispId(2)]
            set;
        }
        
        int AceFlags {
            [DispId(4)]
            get;
            [DispId(4)]
            set;
        }
        
        int AceType {
            [DispId(3)]
            get;
            [DispId(3)]
            set;
        }
        
        int Flags {
            [DispId(5)]
            get;
            [DispId(5)]
            set;
        }
        
        /// <summary>
        /// GUID-valued fields travel as BSTR strings rather than as System.Guid structs.
        /// </summary>
        string InheritedObjectType {
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(7)]
            set;
        }
        
        string ObjectType {
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(6)]
            set;
        }
        
        string Trustee {
            [DispId(8)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(8)]
            set;
        }
    }

    /// <summary>
    /// Inherits IEnumerable so foreach works: the runtime maps GetEnumerator on a COM interface to
    /// the member with DispId -4, and that member yields the list's entries.
    /// </summary>
    [ComImport()]
    [Guid("B7EE91CC-9BDD-11D0-852C-00C04FD8D503")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(((short)4160))]
    public interface IADsAccessControlList : IEnumerable
    {
        int AclRevision {
            [DispId(3)]
            get;
            [DispId(3)]
            set;
        }

        int AceCount {
            [DispId(4)]
            get;
            [DispId(4)]
            set;
        }
        
        /// <summary>
        /// The entry crosses as an IDispatch pointer, so pass the COM object behind
        /// IADsAccessControlEntry rather than a managed copy of its values.
        /// </summary>
        [DispId(5)]
        void AddAce([MarshalAs(UnmanagedType.IDispatch)] object pAccessControlEntry);
        
        [DispId(6)]
        void RemoveAce([MarshalAs(UnmanagedType.IDispatch)] object pAccessControlEntry);
        
        /// <summary>
        /// Returns a separate IDispatch object holding a copy of the list, so changes made to the
        /// copy are not seen by this list.
        /// </summary>
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CopyAccessList();
        
        /// <summary>
        /// DispId -4 marks the standard enumerator member; it returns a raw IUnknown that the
        /// runtime wraps when foreach runs.
        /// </summary>
        object _NewEnum {
            [DispId(-4)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }
    }

    [ComImport()]
    [Guid("8452D3AB-0869-11D1-A377-00C04FB950DC")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(((short)4160))]
    public interface IADsAcl
    {
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CopyAcl();
        
        int Privileges {
            [DispId(4)]
            get;
            [DispId(4)]
            set;
        }
        
        string ProtectedAttrName {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(2)]
            set;
        }
        
        string SubjectName {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(3)]
            set;
        }
    }

    /// <summary>
    /// IUnknown-based interface with no IDispatch, so its members carry no DispIds and are reached
    /// only through vtable slots in declaration order.
    /// </summary>
    [ComImport()]
    [Guid("1346CE8C-9039-11D0-8528-00C04FD8D503")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(((short)0))]
    public interface IADsAggregatee
    {
        void ConnectAsAggregatee([MarshalAs(UnmanagedType.IUnknown)] object pOuterUnknown);
        
        void DisconnectAsAggregatee();
        
        /// <summary>
        /// The interface ID is passed by reference as the stdole GUID struct, matching a native
        /// REFIID argument.
        /// </summary>
        void RelinquishInterface(ref stdole.GUID riid);
        
        void RestoreInterface(ref stdole.GUID riid);
    }

    /// <summary>
    /// Also vtable-only, with the other object passed as a raw IUnknown pointer rather than as a
    /// typed wrapper.
    /// </summary>
    [ComImport()]
    [Guid("52DB5FB0-941F-11D0-8529-00C04FD8D503")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(((short)0))]
    public interface IADsAggregator
    {
        void ConnectAsAggregator([MarshalAs(UnmanagedType.IUnknown)] object pAggregatee);
        
        void DisconnectAsAggregator();
    }

    [ComImport()]
    [Guid("FD1302BD-4080-11D1-A3AC-00C04FB950DC")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(((short)4160))]
    public interface IADsBackLink
    {
        int RemoteID {
            [DispId(2)]
            get;
            [DispId(2)]
            set;
        }

        string ObjectName {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(3)]
            set;
        }
    }

    [ComImport()]
    [Guid("7B66B533-4680-11D1-A3B4-00C04FB950DC")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(((short)4160))]
    public interface IADsCaseIgnoreList
    {
        object CaseIgnoreList {
            [DispId(2)]
            get;
            [DispId(2)]
            set;
        }
    }

    /// <summary>
    /// Repeats the IADs members first, with the same DispIds, because a C# interface that inherited
    /// IADs would not place the base members in this interface's vtable. The repeated block fills
    /// the leading slots, and the class-specific members follow from DispId 15 on.
    /// </summary>
    [ComImport()]
    [Guid("C8F93DD0-4AE0-11CF-9E73-00AA004A5691")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(((short)4160))]
    public interface IADsClass
    {
        [DispId(8)]
        void GetInfo();
        
        [DispId(9)]
        void SetInfo();
        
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
        
        string Name {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string Class {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string GUID {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string ADsPath {
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string Parent {
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string Schema {
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string PrimaryInterface {
            [DispId(15)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string CLSID {
            [DispId(16)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(16)]
            set;
        }
        
        string OID {
            [DispId(17)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(17)]
            set;
        }
        
        bool Abstract {
            [DispId(18)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(18)]
            set;
        }
        
        /// <summary>
        /// List-valued schema properties cross as VARIANTs; the object may be a single value or an
        /// object array depending on how many values exist, so callers should handle both shapes.
        /// </summary>
        object MandatoryProperties {
            [DispId(19)]
            get;
            [DispId(19)]
            set;
        }
        
        object DerivedFrom {
            [DispId(20)]
            get;
            [DispId(20)]
            set;
        }
        
        object Containment {
            [DispId(21)]
            get;
            [DispId(21)]
            set;
        }
        
        bool Container {
            [DispId(22)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(22)]
            set;
        }
        
        string HelpFileName {
            [DispId(23)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(23)]
            set;
        }
        
        int HelpFileContext {
            [DispId(24)]
            get;
            [DispId(24)]
            set;
        }
        
        /// <summary>
        /// Declared with a typed IADsCollection return, so the runtime wraps the native pointer in
        /// that interface instead of handing back a bare object.
        /// </summary>
        [DispId(25)]
        IADsCollection Qualifiers();
        
        bool Auxiliary {
            [DispId(26)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(26)]
            set;
        }
        
        object AuxDerivedFrom {
            [DispId(27)]
            get;
            [DispId(27)]
            set;
        }
        
        object PossibleSuperiors {
            [DispId(28)]
            get;
            [DispId(28)]
            set;
        }
        
        object OptionalProperties {
            [DispId(29)]
            get;
            [DispId(29)]
            set;
        }
        
        object NamingProperties {
            [DispId(30)]
            get;
            [DispId(30)]
            set;
        }
    }

    /// <summary>
    /// Name-keyed collection: Add, Remove and GetObject all address items by a BSTR name, and, like
    /// the access control list, it supports foreach through the DispId -4 enumerator.
    /// </summary>
    [ComImport()]
    [Guid("72B945E0-253B-11CF-A988-00AA006BC149")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [TypeLibType(((short)4160))]
    public interface IADsCollection : IEnumerable
    {
        /// <summary>
        /// vItem is an untyped VARIANT; bstrName is the key later passed to Remove or GetObject to
        /// reach the same item.
        /// </summary>
        [DispId(4)]
        void Add([MarshalAs(UnmanagedType.BStr)] string bstrName, object vItem);
        
        [DispId(5)]
        void Remove([MarshalAs(UnmanagedType.BStr)] string bstrItemToBeRemoved);
        
        [DispId(6)]
        object GetObject([MarshalAs(UnmanagedType.BStr)] string bstrName);
        
        object _NewEnum {
            [DispId(-4)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }
    }
}
