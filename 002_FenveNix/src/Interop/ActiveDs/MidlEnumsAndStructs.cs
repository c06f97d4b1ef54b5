/*
 * Declares the enumerations and structures that carry Active Directory Service Interfaces (ADSI)
 * and COM type-library data between managed code and native COM calls. The enums supply the
 * numeric codes that fill struct fields: for example, ads_searchpref_info.dwSearchPref takes the
 * search-preference codes, and the rights, ACE and control enums are bit masks that callers
 * combine with OR. C# structs default to sequential layout, so each struct's field order sets the
 * byte offsets the native side reads. Reordering, adding or removing a field shifts every later
 * offset. Pointer fields hold unmanaged addresses whose element counts sit in a neighbouring count
 * field, and callers must walk that memory themselves.
 */
namespace Interop.ActiveDs {
    
    
    /// <summary>
    /// A TypeLibType flags value of zero means no type-library flags are set. The same attribute
    /// repeats on every enum and struct below. In this enum, NEVER is zero, so it has no bit of its
    /// own and must be tested by equality rather than with a mask.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0000_0024 : int {
        
        ADS_CHASE_REFERRALS_NEVER = 0,
        
        ADS_CHASE_REFERRALS_SUBORDINATE = 32,
        
        ADS_CHASE_REFERRALS_EXTERNAL = 64,
        
        /// <summary>
        /// ALWAYS is 96, the bitwise OR of SUBORDINATE (32) and EXTERNAL (64). A test such as
        /// (value &amp; 64) != 0 is therefore true for both EXTERNAL and ALWAYS.
        /// </summary>
        ADS_CHASE_REFERRALS_ALWAYS = 96,
    }
    
    /// <summary>
    /// Search-preference identifiers run from 0 to 16 and are plain codes, not bits. They go into
    /// ads_searchpref_info.dwSearchPref one per entry, so OR-ing two of them gives a different
    /// code: DEREF_ALIASES (1) | SIZE_LIMIT (2) yields 3, which is TIME_LIMIT.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0000_0025 : int {
        
        ADS_SEARCHPREF_ASYNCHRONOUS = 0,
        
        ADS_SEARCHPREF_DEREF_ALIASES = 1,
        
        ADS_SEARCHPREF_SIZE_LIMIT = 2,
        
        ADS_SEARCHPREF_TIME_LIMIT = 3,
        
        ADS_SEARCHPREF_ATTRIBTYPES_ONLY = 4,
        
        ADS_SEARCHPREF_SEARCH_SCOPE = 5,
        
        ADS_SEARCHPREF_TIMEOUT = 6,
        
        ADS_SEARCHPREF_PAGESIZE = 7,
        
        ADS_SEARCHPREF_PAGED_TIME_LIMIT = 8,
        
        ADS_SEARCHPREF_CHASE_REFERRALS = 9,
        
        ADS_SEARCHPREF_SORT_ON = 10,
        
        ADS_SEARCHPREF_CACHE_RESULTS = 11,
        
        ADS_SEARCHPREF_DIRSYNC = 12,
        
        ADS_SEARCHPREF_TOMBSTONE = 13,
        
        ADS_SEARCHPREF_VLV = 14,
        
        ADS_SEARCHPREF_ATTRIBUTE_QUERY = 15,
        
        ADS_SEARCHPREF_SECURITY_MASK = 16,
    }
    
    /// <summary>
    /// Property operation codes start at 1 and are not bits. Zero has no name, so a
    /// zero-initialised field of this type matches no member.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0000_0026 : int {
        
        ADS_PROPERTY_CLEAR = 1,
        
        ADS_PROPERTY_UPDATE = 2,
        
        ADS_PROPERTY_APPEND = 3,
        
        ADS_PROPERTY_DELETE = 4,
    }
    
    /// <summary>
    /// Bit flags stored in a signed int. DISALLOW_DELETE is bit 31, which is why it appears as
    /// -2147483648. The next five members are bits 30 down to 26 (1073741824 to 67108864). The low
    /// members reuse bits 0 to 2.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0125_0001 : int {
        
        ADS_SYSTEMFLAG_DISALLOW_DELETE = -2147483648,
        
        ADS_SYSTEMFLAG_CONFIG_ALLOW_RENAME = 1073741824,
        
        ADS_SYSTEMFLAG_CONFIG_ALLOW_MOVE = 536870912,
        
        ADS_SYSTEMFLAG_CONFIG_ALLOW_LIMITED_MOVE = 268435456,
        
        ADS_SYSTEMFLAG_DOMAIN_DISALLOW_RENAME = 134217728,
        
        ADS_SYSTEMFLAG_DOMAIN_DISALLOW_MOVE = 67108864,
        
        ADS_SYSTEMFLAG_CR_NTDS_NC = 1,
        
        ADS_SYSTEMFLAG_CR_NTDS_DOMAIN = 2,
        
        /// <summary>
        /// Shares the value 1 with CR_NTDS_NC. Enum.GetName and ToString do not define which name
        /// they return for a duplicated value, so compare numerically rather than by name.
        /// </summary>
        ADS_SYSTEMFLAG_ATTR_NOT_REPLICATED = 1,
        
        ADS_SYSTEMFLAG_ATTR_IS_CONSTRUCTED = 4,
    }
    
    /// <summary>
    /// Group-type bits, with SECURITY_ENABLED in bit 31 as a negative int. A security-enabled
    /// global group is -2147483648 | 2 = -2147483646.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0131_0001 : int {
        
        ADS_GROUP_TYPE_GLOBAL_GROUP = 2,
        
        ADS_GROUP_TYPE_DOMAIN_LOCAL_GROUP = 4,
        
        /// <summary>
        /// Equal to DOMAIN_LOCAL_GROUP (4), so the two names are interchangeable. Converting the
        /// value 4 back to a name may yield either one.
        /// </summary>
        ADS_GROUP_TYPE_LOCAL_GROUP = 4,
        
        ADS_GROUP_TYPE_UNIVERSAL_GROUP = 8,
        
        ADS_GROUP_TYPE_SECURITY_ENABLED = -2147483648,
    }
    
    /// <summary>
    /// Access-mask bits in three bands. The standard rights sit in bits 16 to 20 and 24. The
    /// generic rights sit in bits 28 to 31, where GENERIC_READ shows as negative. The
    /// directory-specific rights sit in bits 0 to 8. READ_PROP | WRITE_PROP gives 48, and (mask
    /// &amp; 16) != 0 checks read access to properties.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0153_0001 : int {
        
        ADS_RIGHT_DELETE = 65536,
        
        ADS_RIGHT_READ_CONTROL = 131072,
        
        ADS_RIGHT_WRITE_DAC = 262144,
        
        ADS_RIGHT_WRITE_OWNER = 524288,
        
        ADS_RIGHT_SYNCHRONIZE = 1048576,
        
        ADS_RIGHT_ACCESS_SYSTEM_SECURITY = 16777216,
        
        ADS_RIGHT_GENERIC_READ = -2147483648,
        
        ADS_RIGHT_GENERIC_WRITE = 1073741824,
        
        ADS_RIGHT_GENERIC_EXECUTE = 536870912,
        
        ADS_RIGHT_GENERIC_ALL = 268435456,
        
        ADS_RIGHT_DS_CREATE_CHILD = 1,
        
        ADS_RIGHT_DS_DELETE_CHILD = 2,
        
        ADS_RIGHT_ACTRL_DS_LIST = 4,
        
        ADS_RIGHT_DS_SELF = 8,
        
        ADS_RIGHT_DS_READ_PROP = 16,
        
        ADS_RIGHT_DS_WRITE_PROP = 32,
        
        ADS_RIGHT_DS_DELETE_TREE = 64,
        
        ADS_RIGHT_DS_LIST_OBJECT = 128,
        
        ADS_RIGHT_DS_CONTROL_ACCESS = 256,
    }
    
    /// <summary>
    /// ACE type codes, not bits. Values 3 and 4 have no name here, so a value read from native data
    /// can be valid yet fail Enum.IsDefined.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0153_0002 : int {
        
        ADS_ACETYPE_ACCESS_ALLOWED = 0,
        
        ADS_ACETYPE_ACCESS_DENIED = 1,
        
        ADS_ACETYPE_SYSTEM_AUDIT = 2,
        
        ADS_ACETYPE_ACCESS_ALLOWED_OBJECT = 5,
        
        ADS_ACETYPE_ACCESS_DENIED_OBJECT = 6,
        
        ADS_ACETYPE_SYSTEM_AUDIT_OBJECT = 7,
        
        ADS_ACETYPE_SYSTEM_ALARM_OBJECT = 8,
        
        ADS_ACETYPE_ACCESS_ALLOWED_CALLBACK = 9,
        
        ADS_ACETYPE_ACCESS_DENIED_CALLBACK = 10,
        
        ADS_ACETYPE_ACCESS_ALLOWED_CALLBACK_OBJECT = 11,
        
        ADS_ACETYPE_ACCESS_DENIED_CALLBACK_OBJECT = 12,
        
        ADS_ACETYPE_SYSTEM_AUDIT_CALLBACK = 13,
        
        ADS_ACETYPE_SYSTEM_ALARM_CALLBACK = 14,
        
        ADS_ACETYPE_SYSTEM_AUDIT_CALLBACK_OBJECT = 15,
        
        ADS_ACETYPE_SYSTEM_ALARM_CALLBACK_OBJECT = 16,
    }
    
    /// <summary>
    /// ACE flag bits.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0153_0003 : int {
        
        ADS_ACEFLAG_INHERIT_ACE = 2,
        
        ADS_ACEFLAG_NO_PROPAGATE_INHERIT_ACE = 4,
        
        ADS_ACEFLAG_INHERIT_ONLY_ACE = 8,
        
        ADS_ACEFLAG_INHERITED_ACE = 16,
        
        /// <summary>
        /// 31 covers bits 0 to 4: the four inheritance bits 2, 4, 8 and 16, plus bit value 1, which
        /// has no member here. Masking with it drops the access-audit bits, e.g. (2 | 64) &amp; 31
        /// = 2.
        /// </summary>
        ADS_ACEFLAG_VALID_INHERIT_FLAGS = 31,
        
        ADS_ACEFLAG_SUCCESSFUL_ACCESS = 64,
        
        ADS_ACEFLAG_FAILED_ACCESS = 128,
    }
    
    /// <summary>
    /// Two independent presence bits, so 3 means both are set and 0 means neither.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0153_0004 : int {
        
        ADS_FLAG_OBJECT_TYPE_PRESENT = 1,
        
        ADS_FLAG_INHERITED_OBJECT_TYPE_PRESENT = 2,
    }
    
    /// <summary>
    /// Security-descriptor control bits. Values 64, 128 and 16384 have no names here. SELF_RELATIVE
    /// is bit 15, so every member fits in 16 bits even though the enum's underlying type is int.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0153_0005 : int {
        
        ADS_SD_CONTROL_SE_OWNER_DEFAULTED = 1,
        
        ADS_SD_CONTROL_SE_GROUP_DEFAULTED = 2,
        
        ADS_SD_CONTROL_SE_DACL_PRESENT = 4,
        
        ADS_SD_CONTROL_SE_DACL_DEFAULTED = 8,
        
        ADS_SD_CONTROL_SE_SACL_PRESENT = 16,
        
        ADS_SD_CONTROL_SE_SACL_DEFAULTED = 32,
        
        ADS_SD_CONTROL_SE_DACL_AUTO_INHERIT_REQ = 256,
        
        ADS_SD_CONTROL_SE_SACL_AUTO_INHERIT_REQ = 512,
        
        ADS_SD_CONTROL_SE_DACL_AUTO_INHERITED = 1024,
        
        ADS_SD_CONTROL_SE_SACL_AUTO_INHERITED = 2048,
        
        ADS_SD_CONTROL_SE_DACL_PROTECTED = 4096,
        
        ADS_SD_CONTROL_SE_SACL_PROTECTED = 8192,
        
        ADS_SD_CONTROL_SE_SELF_RELATIVE = 32768,
    }
    
    /// <summary>
    /// A single named revision value of 4.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0153_0006 : int {
        
        ADS_SD_REVISION_DS = 4,
    }
    
    /// <summary>
    /// Initialisation-target codes 1 to 3, which are not combinable.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0154_0002 : int {
        
        ADS_NAME_INITTYPE_DOMAIN = 1,
        
        ADS_NAME_INITTYPE_SERVER = 2,
        
        ADS_NAME_INITTYPE_GC = 3,
    }
    
    /// <summary>
    /// Option identifiers 0 to 4, used as codes rather than bits.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0168_0001 : int {
        
        ADS_OPTION_SERVERNAME = 0,
        
        ADS_OPTION_REFERRALS = 1,
        
        ADS_OPTION_PAGE_SIZE = 2,
        
        ADS_OPTION_SECURITY_MASK = 3,
        
        ADS_OPTION_MUTUAL_AUTH_STATUS = 4,
    }
    
    /// <summary>
    /// Security-information bits that are meant to be combined. OWNER | GROUP | DACL is 7, and all
    /// four together are 15.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0168_0002 : int {
        
        ADS_SECURITY_INFO_OWNER = 1,
        
        ADS_SECURITY_INFO_GROUP = 2,
        
        ADS_SECURITY_INFO_DACL = 4,
        
        ADS_SECURITY_INFO_SACL = 8,
    }
    
    /// <summary>
    /// This enum and the three that follow are plain codes starting at 1. None has a member for
    /// zero, so a default-valued field matches no name.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0169_0001 : int {
        
        ADS_SETTYPE_FULL = 1,
        
        ADS_SETTYPE_PROVIDER = 2,
        
        ADS_SETTYPE_SERVER = 3,
        
        ADS_SETTYPE_DN = 4,
    }
    
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0169_0003 : int {
        
        ADS_DISPLAY_FULL = 1,
        
        ADS_DISPLAY_VALUE_ONLY = 2,
    }
    
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0169_0004 : int {
        
        ADS_ESCAPEDMODE_DEFAULT = 1,
        
        ADS_ESCAPEDMODE_ON = 2,
        
        ADS_ESCAPEDMODE_OFF = 3,
        
        ADS_ESCAPEDMODE_OFF_EX = 4,
    }
    
    /// <summary>
    /// Codes for three kinds of path, starting at 1 and not combinable.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0174_0001 : int {
        
        ADS_PATH_FILE = 1,
        
        ADS_PATH_FILESHARE = 2,
        
        ADS_PATH_REGISTRY = 3,
    }
    
    /// <summary>
    /// Security-descriptor format codes 1 to 3, again plain codes with no zero member.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum __MIDL___MIDL_itf_ads_0174_0002 : int {
        
        ADS_SD_FORMAT_IID = 1,
        
        ADS_SD_FORMAT_RAW = 2,
        
        ADS_SD_FORMAT_HEXSTRING = 3,
    }
    
    /// <summary>
    /// Describes one attribute. Fields must stay in this order because the native layout is read by
    /// offset.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct _ads_attr_def {
        
        /// <summary>
        /// LPWStr marshals the string as a pointer to a null-terminated UTF-16 buffer. A null
        /// pointer becomes a null string.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string pszAttrName;
        
        public __MIDL___MIDL_itf_ads_0000_0001 dwADsType;
        
        public uint dwMinRange;
        
        public uint dwMaxRange;
        
        /// <summary>
        /// A four-byte integer used as a true/false flag, so treat any nonzero value as set.
        /// </summary>
        public int fMultiValued;
    }
    
    /// <summary>
    /// One attribute together with its values: pADsValues points to dwNumValues consecutive value
    /// entries.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct _ads_attr_info {
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string pszAttrName;
        
        public uint dwControlCode;
        
        public __MIDL___MIDL_itf_ads_0000_0001 dwADsType;
        
        /// <summary>
        /// ComConversionLoss marks that the pointer's element type is not carried into the managed
        /// field. A reader must walk the memory itself, for example with Marshal.PtrToStructure
        /// once per entry, dwNumValues times. When the count is zero, nothing should be read.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr pADsValues;
        
        public uint dwNumValues;
    }
    
    /// <summary>
    /// Class description built from count-and-pointer pairs. Each uint count gives the number of
    /// string pointers at the IntPtr that follows it: dwMandatoryAttrs with ppszMandatoryAttrs,
    /// optionalAttrs with ppszOptionalAttrs, dwNamingAttrs with ppszNamingAttrs, and dwSuperClasses
    /// with ppszSuperClasses.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct _ads_class_def {
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string pszClassName;
        
        public uint dwMandatoryAttrs;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr ppszMandatoryAttrs;
        
        public uint optionalAttrs;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr ppszOptionalAttrs;
        
        public uint dwNamingAttrs;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr ppszNamingAttrs;
        
        public uint dwSuperClasses;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr ppszSuperClasses;
        
        /// <summary>
        /// Four-byte flag; any nonzero value counts as set.
        /// </summary>
        public int fIsContainer;
    }
    
    /// <summary>
    /// Five string pointers in a fixed order. Each one marshals independently, so any of them can
    /// come back null.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct _ads_object_info {
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string pszRDN;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string pszObjectDN;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string pszParentDN;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string pszSchemaDN;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string pszClassName;
    }
    
    /// <summary>
    /// Sort key. fReverseorder is a single signed byte placed after two string pointers, so its
    /// type must stay one byte wide to keep the native size and padding.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct _ads_sortkey {
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string pszAttrType;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string pszReserved;
        
        public sbyte fReverseorder;
    }
    
    /// <summary>
    /// dwBeforeCount, dwAfterCount, dwOffset and dwContentCount are unsigned, so a negative number
    /// cannot be stored.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct _ads_vlv {
        
        public uint dwBeforeCount;
        
        public uint dwAfterCount;

        public uint dwOffset;

        public uint dwContentCount;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string pszTarget;
        
        /// <summary>
        /// Byte length of the buffer at lpContextID. A length of zero means the pointer should not
        /// be read.
        /// </summary>
        public uint dwContextIDLength;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr lpContextID;
    }
    
    /// <summary>
    /// Tagged value: dwType identifies which interpretation of the following field applies. The two
    /// fields must stay in this order.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct _adsvalue {
        
        public __MIDL___MIDL_itf_ads_0000_0001 dwType;
        
        public __MIDL___MIDL_itf_ads_0000_0017 __MIDL_0010;
    }
    
    /// <summary>
    /// One returned search column: pADsValues points to dwNumValues value entries of type
    /// dwADsType.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct ads_search_column {
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string pszAttrName;
        
        public __MIDL___MIDL_itf_ads_0000_0001 dwADsType;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr pADsValues;
        
        public uint dwNumValues;

        /// <summary>
        /// Held only so the struct keeps its native size. Nothing in this file reads it.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr hReserved;
    }
    
    /// <summary>
    /// Pairs one search-preference code with its value in vValue. dwStatus is a separate status
    /// code kept after the value.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct ads_searchpref_info {
        
        public __MIDL___MIDL_itf_ads_0000_0025 dwSearchPref;
        
        public _adsvalue vValue;
        
        public __MIDL___MIDL_itf_ads_0000_0019 dwStatus;
    }
    
    /// <summary>
    /// Array type: cDims is the number of dimensions, and rgbounds points to the bound entries, one
    /// tagSAFEARRAYBOUND per dimension.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct tagARRAYDESC {
        
        public Interop.ActiveDs.tagTYPEDESC tdescElem;

        public ushort cDims;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr rgbounds;
    }
    
    /// <summary>
    /// Type of one parameter or return value, plus its parameter-specific description.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct tagELEMDESC {
        
        public Interop.ActiveDs.tagTYPEDESC tdesc;
        
        public Interop.ActiveDs.tagPARAMDESC paramdesc;
    }
    
    /// <summary>
    /// Function description. lprgelemdescParam points to cParams tagELEMDESC entries, of which the
    /// last cParamsOpt are optional. lprgscode points to cScodes error codes, and elemdescFunc
    /// describes the return value.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct tagFUNCDESC {
        
        public int memid;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr lprgscode;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr lprgelemdescParam;
        
        public Interop.ActiveDs.tagFUNCKIND funckind;
        
        public Interop.ActiveDs.tagINVOKEKIND invkind;
        
        public Interop.ActiveDs.tagCALLCONV callconv;
        
        public short cParams;
        
        public short cParamsOpt;
        
        /// <summary>
        /// Offset of the function within the virtual function table, kept as a signed 16-bit value.
        /// </summary>
        public short oVft;
        
        public short cScodes;
        
        public Interop.ActiveDs.tagELEMDESC elemdescFunc;
        
        public ushort wFuncFlags;
    }
    
    /// <summary>
    /// Function-kind codes 0 to 4, used as plain codes.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum tagFUNCKIND : int {
        
        FUNC_VIRTUAL = 0,
        
        FUNC_PUREVIRTUAL = 1,
        
        FUNC_NONVIRTUAL = 2,
        
        FUNC_STATIC = 3,
        
        FUNC_DISPATCH = 4,
    }
    
    /// <summary>
    /// Pairs a reserved field with 16 bits of IDL flags.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct tagIDLDESC {
        
        public uint dwReserved;
        
        public ushort wIDLFlags;
    }
    
    /// <summary>
    /// Invocation kinds as distinct bits. A property that is both readable and writable shows as
    /// separate entries, and each entry's value equals exactly one member.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum tagINVOKEKIND : int {
        
        INVOKE_FUNC = 1,
        
        INVOKE_PROPERTYGET = 2,
        
        INVOKE_PROPERTYPUT = 4,
        
        INVOKE_PROPERTYPUTREF = 8,
    }
    
    /// <summary>
    /// pparamdescex points to a tagPARAMDESCEX only when the parameter carries extra description
    /// such as a default value. wParamFlags holds the parameter's flag bits.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct tagPARAMDESC {
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr pparamdescex;
        
        public ushort wParamFlags;
    }
    
    /// <summary>
    /// cBytes is the size of this description. varDefaultValue holds the default value itself.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct tagPARAMDESCEX {
        
        public uint cBytes;
        
        public object varDefaultValue;
    }
    
    /// <summary>
    /// Bound of one array dimension. With lLbound 1 and cElements 5, valid indices run from 1 to 5;
    /// with cElements 0, the dimension is empty.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct tagSAFEARRAYBOUND {
        
        public uint cElements;
        
        public int lLbound;
    }
    
    /// <summary>
    /// Platform codes 0 to 3.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum tagSYSKIND : int {
        
        SYS_WIN16 = 0,
        
        SYS_WIN32 = 1,
        
        SYS_MAC = 2,
        
        SYS_WIN64 = 3,
    }
    
    /// <summary>
    /// Library identity: GUID, locale in lcid, target platform, major and minor version, and
    /// library flags.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct tagTLIBATTR {
        
        public Interop.stdole.GUID GUID;
        
        public uint lcid;
        
        public Interop.ActiveDs.tagSYSKIND syskind;

        public ushort wMajorVerNum;

        public ushort wMinorVerNum;

        public ushort wLibFlags;
    }
    
    /// <summary>
    /// vt selects how the preceding field is read, so the two fields must be interpreted together.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct tagTYPEDESC {
        
        public Interop.ActiveDs.__MIDL_IOleAutomationTypes_0005 __MIDL_0008;
        
        public ushort vt;
    }
    
    /// <summary>
    /// Variable or constant description. varkind tells whether the preceding union field holds an
    /// instance offset or a constant value, and elemdescVar gives its type.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public struct tagVARDESC {
        
        public int memid;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string lpstrSchema;
        
        public Interop.ActiveDs.__MIDL_IOleAutomationTypes_0006 __MIDL_0009;

        public Interop.ActiveDs.tagELEMDESC elemdescVar;
        
        public ushort wVarFlags;
        
        public Interop.ActiveDs.tagVARKIND varkind;
    }
    
    /// <summary>
    /// Variable-kind codes 0 to 3. They select how tagVARDESC's union field is interpreted.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(0)))]
    public enum tagVARKIND : int {
        
        VAR_PERINSTANCE = 0,
        
        VAR_STATIC = 1,
        
        VAR_CONST = 2,
        
        VAR_DISPATCH = 3,
    }
}
