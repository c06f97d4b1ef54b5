/*
 * Declares the managed shapes the runtime needs to call ADSI directory search and OLE Automation
 * type information COM objects, along with the structures and enums those calls pass across. Each
 * interface is a ComImport vtable map whose Guid is the IID requested through QueryInterface when
 * a COM object is cast to it. The runtime turns a failing HRESULT from any of the void methods
 * into an exception. A search runs through IDirectorySearch in a fixed order: set preferences,
 * execute, step through rows, read and free columns, then close the handle.
 */
#pragma warning disable 1591

namespace Interop.ActiveDs
{
	using System.Runtime.InteropServices;
	using System;
	
	
	/// <summary>
	/// Method order is the native vtable order after the three IUnknown slots, so inserting,
	/// removing or reordering members makes every later call reach the wrong native function.
	/// ExecuteSearch yields a search handle. GetFirstRow or GetNextRow moves the cursor,
	/// GetNextColumnName and GetColumn read the current row, and CloseSearchHandle ends the search.
	/// </summary>
	[Guid("109BA8EC-92F0-11D0-A790-00C04FD8D5A8")]
	[TypeLibType((short)0)]
	[ComImport()]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IDirectorySearch
	{
		
		/// <summary>
		/// The ref passes the address of a single preference record, and dwNumPrefs tells the
		/// callee how many records to read from that address; for one record it is 1.
		/// </summary>
		void SetSearchPreference([In()] ref ads_searchpref_info pSearchPrefs, uint dwNumPrefs);
		
		/// <summary>
		/// pAttributeNames is passed as the address of one wide string pointer, and
		/// dwNumberAttributes says how many names the callee reads from there. The native side
		/// writes the new search handle to the address held in phSearchResult.
		/// </summary>
		void ExecuteSearch([MarshalAs(UnmanagedType.LPWStr)] string pszSearchFilter, [MarshalAs(UnmanagedType.LPWStr)] [In()] ref string pAttributeNames, uint dwNumberAttributes, [MarshalAs(UnmanagedType.I4)] [ComConversionLoss()] System.IntPtr phSearchResult);
		
		/// <summary>
		/// Stops a running search; the handle still has to be released with CloseSearchHandle
		/// afterward.
		/// </summary>
		void AbandonSearch([MarshalAs(UnmanagedType.I4)] [ComConversionLoss()] System.IntPtr phSearchResult);
		
		void GetFirstRow([MarshalAs(UnmanagedType.I4)] [ComConversionLoss()] System.IntPtr hSearchResult);
		
		void GetNextRow([MarshalAs(UnmanagedType.I4)] [ComConversionLoss()] System.IntPtr hSearchResult);
		
		void GetPreviousRow([MarshalAs(UnmanagedType.I4)] [ComConversionLoss()] System.IntPtr hSearchResult);
		
		/// <summary>
		/// Each call yields the next attribute name of the row the cursor is on.
		/// </summary>
		void GetNextColumnName([MarshalAs(UnmanagedType.I4)] [ComConversionLoss()] System.IntPtr hSearchHandle, [MarshalAs(UnmanagedType.LPWStr)] out string ppszColumnName);
		
		/// <summary>
		/// The column data written into pSearchColumn belongs to the native provider until it is
		/// handed back to FreeColumn.
		/// </summary>
		void GetColumn([MarshalAs(UnmanagedType.I4)] [ComConversionLoss()] System.IntPtr hSearchResult, [MarshalAs(UnmanagedType.LPWStr)] string szColumnName, out ads_search_column pSearchColumn);

		/// <summary>
		/// Releases what GetColumn allocated. Call it once per successful GetColumn, before the
		/// struct is reused.
		/// </summary>
		void FreeColumn([In()] ref ads_search_column pSearchColumn);

		/// <summary>
		/// Frees the search handle and its results, so no row or column call may use that handle
		/// afterward.
		/// </summary>
		void CloseSearchHandle([MarshalAs(UnmanagedType.I4)] [ComConversionLoss()] System.IntPtr hSearchResult);
	}

	/// <summary>
	/// Lets an ADSI extension expose dispatch members. ADSIInitializeDispatchManager receives the
	/// extension's id, and the other methods mirror the IDispatch steps of type info lookup, name
	/// lookup and invoke.
	/// </summary>
	[ComImport()]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("86AB4BBE-65F6-11D1-8C13-00C04FD8D503")]
	[TypeLibType((short)0)]
	public interface IPrivateDispatch
	{

		void ADSIInitializeDispatchManager(int dwExtensionId);

		void ADSIGetTypeInfoCount(out uint pctinfo);

		void ADSIGetTypeInfo(uint itinfo, uint lcid, out ITypeInfo ppTInfo);

		void ADSIGetIDsOfNames([In()] ref Interop.stdole.GUID riid, [MarshalAs(UnmanagedType.I4)] [ComConversionLoss()] System.IntPtr rgszNames, uint cNames, uint lcid, out int rgdispid);

		void ADSIInvoke(int dispidMember, [In()] ref Interop.stdole.GUID riid, uint lcid, ushort wFlags, [In()] ref Interop.stdole.DISPPARAMS pdispparams, out object pvarResult, out Interop.stdole.EXCEPINFO pexcepinfo, out uint puArgErr);
	}

	/// <summary>
	/// Passes a user name and password to an ADSI extension as BSTRs; ADSIReleaseObject is the
	/// matching teardown call.
	/// </summary>
	[ComImport()]
	[TypeLibType((short)0)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("89126BAB-6EAD-11D1-8C18-00C04FD8D503")]
	public interface IPrivateUnknown
	{

		void ADSIInitializeObject([MarshalAs(UnmanagedType.BStr)] string lpszUserName, [MarshalAs(UnmanagedType.BStr)] string lpszPassword, int lnReserved);

		void ADSIReleaseObject();
	}

	/// <summary>
	/// Uses the standard OLE Automation IID, so any type information object answers a cast to it.
	/// It is still a separate CLR type from the ComTypes declaration of the same interface, so the
	/// two cannot be swapped in signatures.
	/// </summary>
	[ComImport()]
	[Guid("00020403-0000-0000-C000-000000000046")]
	[TypeLibType((short)0)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITypeComp
	{

		void RemoteBind([MarshalAs(UnmanagedType.LPWStr)] string szName, uint lHashVal, ushort wFlags, out ITypeInfo ppTInfo, out tagDESCKIND pDescKind, [MarshalAs(UnmanagedType.I4)] [ComConversionLoss()] System.IntPtr ppFuncDesc, [MarshalAs(UnmanagedType.I4)] [ComConversionLoss()] System.IntPtr ppVarDesc, out ITypeComp ppTypeComp, out uint pDummy);

		void RemoteBindType([MarshalAs(UnmanagedType.LPWStr)] string szName, uint lHashVal, out ITypeInfo ppTInfo);
	}

	/// <summary>
	/// The parameterless Local members only occupy vtable slots, so the members after them keep
	/// their native positions. Removing one would shift GetRefTypeInfo, RemoteCreateInstance and
	/// everything after them.
	/// </summary>
	[ComImport()]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("00020401-0000-0000-C000-000000000046")]
	[TypeLibType((short)0)]
	public interface ITypeInfo
	{

		void RemoteGetTypeAttr([MarshalAs(UnmanagedType.I4)] [ComConversionLoss()] System.IntPtr ppTypeAttr, out uint pDummy);

		void GetTypeComp(out ITypeComp ppTComp);

		void RemoteGetFuncDesc(uint index, [MarshalAs(UnmanagedType.I4)] [ComConversionLoss()] System.IntPtr ppFuncDesc, out uint pDummy);

		void RemoteGetVarDesc(uint index, [MarshalAs(UnmanagedType.I4)] [ComConversionLoss()] System.IntPtr ppVarDesc, out uint pDummy);

		void RemoteGetNames(int memid, [MarshalAs(UnmanagedType.BStr)] out string rgBstrNames, uint cMaxNames, out uint pcNames);

		void GetRefTypeOfImplType(uint index, out uint pRefType);

		void GetImplTypeFlags(uint index, out int pImplTypeFlags);

		void LocalGetIDsOfNames();

		void LocalInvoke();

		void RemoteGetDocumentation(int memid, uint refPtrFlags, [MarshalAs(UnmanagedType.BStr)] out string pBstrName, [MarshalAs(UnmanagedType.BStr)] out string pBstrDocString, out uint pdwHelpContext, [MarshalAs(UnmanagedType.BStr)] out string pBstrHelpFile);

		void RemoteGetDllEntry(int memid, tagINVOKEKIND invkind, uint refPtrFlags, [MarshalAs(UnmanagedType.BStr)] out string pBstrDllName, [MarshalAs(UnmanagedType.BStr)] out string pBstrName, out ushort pwOrdinal);

		void GetRefTypeInfo(uint hreftype, out ITypeInfo ppTInfo);

		void LocalAddressOfMember();

		void RemoteCreateInstance([In()] ref Interop.stdole.GUID riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppvObj);

		void GetMops(int memid, [MarshalAs(UnmanagedType.BStr)] out string pBstrMops);

		void RemoteGetContainingTypeLib(out ITypeLib ppTLib, out uint pIndex);

		void LocalReleaseTypeAttr();

		void LocalReleaseFuncDesc();

		void LocalReleaseVarDesc();
	}

	/// <summary>
	/// A library hands out the ITypeInfo objects declared here, and each ITypeInfo can return its
	/// containing ITypeLib, so the three type information interfaces must stay together in this
	/// namespace.
	/// </summary>
	[ComImport()]
	[Guid("00020402-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[TypeLibType((short)0)]
	public interface ITypeLib
	{

		void RemoteGetTypeInfoCount(out uint pctinfo);

		void GetTypeInfo(uint index, out ITypeInfo ppTInfo);

		void GetTypeInfoType(uint index, out tagTYPEKIND pTKind);

		void GetTypeInfoOfGuid([In()] ref Interop.stdole.GUID GUID, out ITypeInfo ppTInfo);

		void RemoteGetLibAttr([MarshalAs(UnmanagedType.I4)] [ComConversionLoss()] System.IntPtr ppTLibAttr, out uint pDummy);

		void GetTypeComp(out ITypeComp ppTComp);

		void RemoteGetDocumentation(int index, uint refPtrFlags, [MarshalAs(UnmanagedType.BStr)] out string pBstrName, [MarshalAs(UnmanagedType.BStr)] out string pBstrDocString, out uint pdwHelpContext, [MarshalAs(UnmanagedType.BStr)] out string pBstrHelpFile);

		void RemoteIsName([MarshalAs(UnmanagedType.LPWStr)] string szNameBuf, uint lHashVal, out int pfName, [MarshalAs(UnmanagedType.BStr)] out string pBstrLibName);

		/// <summary>
		/// pcFound is in-out: the caller sets how many matches it can accept, and the callee
		/// overwrites it with how many it found. With single ITypeInfo and int outputs, only one
		/// match fits, so pass 1.
		/// </summary>
		void RemoteFindName([MarshalAs(UnmanagedType.LPWStr)] string szNameBuf, uint lHashVal, out ITypeInfo ppTInfo, out int rgMemId, [In()] [Out()] ref ushort pcFound, [MarshalAs(UnmanagedType.BStr)] out string pBstrLibName);

		void LocalReleaseTLibAttr();
	}

	#region "ADSI value structures"

	/// <summary>
	/// A native singly linked list node: Next holds the address of the following node, and a zero
	/// Next ends the list.
	/// </summary>
	[TypeLibType((short)0)]
	public struct _ADS_CASEIGNORE_LIST
	{
		[MarshalAs(UnmanagedType.I4)]
		[ComConversionLoss()]
		public System.IntPtr Next;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string String;
	}

	[TypeLibType((short)0)]
	public struct _ADS_OCTET_LIST
	{
		[MarshalAs(UnmanagedType.I4)]
		[ComConversionLoss()]
		public System.IntPtr Next;
		/// <summary>
		/// Byte count of the buffer at Data for this node only.
		/// </summary>
		public uint Length;
		[MarshalAs(UnmanagedType.I4)]
		[ComConversionLoss()]
		public System.IntPtr Data;
	}

	[TypeLibType((short)0)]
	public struct _LARGE_INTEGER
	{
		public long QuadPart;
	}

	/// <summary>
	/// Both fields start at byte zero, so they overlap like a C union, and writing one changes the
	/// bits of the other. The struct itself does not record which field is valid.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	[TypeLibType((short)0)]
	public struct VARDESC_UNION
	{
		[FieldOffset(0)]
		public uint oInst;
		[FieldOffset(0)]
		[MarshalAs(UnmanagedType.I4)]
		[ComConversionLoss()]
		public System.IntPtr lpvarValue;
	}

	[TypeLibType((short)0)]
	public struct ADS_OCTET_STRING
	{
		/// <summary>
		/// Byte count of the data at lpValue. The struct holds only the address, so that memory
		/// must stay alive while it is read.
		/// </summary>
		public uint dwLength;
		[MarshalAs(UnmanagedType.I4)]
		[ComConversionLoss()]
		public System.IntPtr lpValue;
	}

	[TypeLibType((short)0)]
	public struct ADS_NT_SECURITY_DESCRIPTOR
	{
		/// <summary>
		/// Has the same length-plus-address shape as ADS_OCTET_STRING and carries a binary security
		/// descriptor.
		/// </summary>
		public uint dwLength;
		[MarshalAs(UnmanagedType.I4)]
		[ComConversionLoss()]
		public System.IntPtr lpValue;
	}

	[TypeLibType((short)0)]
	public struct ADS_PROV_SPECIFIC
	{
		public uint dwLength;
		[MarshalAs(UnmanagedType.I4)]
		[ComConversionLoss()]
		public System.IntPtr lpValue;
	}

	[TypeLibType((short)0)]
	public struct ADS_PATH
	{
		public uint Type;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string VolumeName;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string Path;
	}

	[TypeLibType((short)0)]
	public struct ADS_POSTALADDRESS
	{
		/// <summary>
		/// The six string pointers lie inline in the struct, so the array is marshalled by value at
		/// SizeConst strings.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6, ArraySubType = UnmanagedType.LPWStr)]
		public string[] PostalAddress;
	}

	[TypeLibType((short)0)]
	public struct ADS_TIMESTAMP
	{
		public uint WholeSeconds;
		public uint EventID;
	}

	[TypeLibType((short)0)]
	public struct ADS_BACKLINK
	{
		public uint RemoteID;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string ObjectName;
	}

	[TypeLibType((short)0)]
	public struct ADS_TYPEDNAME
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string ObjectName;
		public uint Level;
		public uint Interval;
	}

	[TypeLibType((short)0)]
	public struct ADS_HOLD
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string ObjectName;
		public uint Amount;
	}

	[TypeLibType((short)0)]
	public struct ADS_NETADDRESS
	{
		public uint AddressType;
		public uint AddressLength;
		[MarshalAs(UnmanagedType.I4)]
		[ComConversionLoss()]
		public System.IntPtr Address;
	}

	[TypeLibType((short)0)]
	public struct ADS_REPLICAPOINTER
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string ServerName;
		public uint ReplicaType;
		public uint ReplicaNumber;
		/// <summary>
		/// Gives how many address entries ReplicaAddressHints points to.
		/// </summary>
		public uint Count;
		[MarshalAs(UnmanagedType.I4)]
		[ComConversionLoss()]
		public System.IntPtr ReplicaAddressHints;
	}

	[TypeLibType((short)0)]
	public struct ADS_FAXNUMBER
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string TelephoneNumber;
		/// <summary>
		/// Sizes the data at Parameters in bits, not bytes.
		/// </summary>
		public uint NumberOfBits;
		[MarshalAs(UnmanagedType.I4)]
		[ComConversionLoss()]
		public System.IntPtr Parameters;
	}

	[TypeLibType((short)0)]
	public struct ADS_EMAIL
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string Address;
		public uint Type;
	}

	[TypeLibType((short)0)]
	public struct ADS_DN_WITH_BINARY
	{
		/// <summary>
		/// Counts the bytes at lpBinaryValue; the DN string travels separately as its own pointer.
		/// </summary>
		public uint dwLength;
		[MarshalAs(UnmanagedType.I4)]
		[ComConversionLoss()]
		public System.IntPtr lpBinaryValue;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pszDNString;
	}

	[TypeLibType((short)0)]
	public struct ADS_DN_WITH_STRING
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pszStringValue;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pszDNString;
	}

	#endregion "ADSI value structures"
	
	// Some definitons for IDirectorySearch
	#region "IDirectorySearch elements"

	[TypeLibType((short)0)]
	public enum ADS_STATUSENUM
	{
		/// <summary>
		/// Reported per preference after SetSearchPreference, telling whether that preference was
		/// accepted, unknown, or had a bad value.
		/// </summary>
		ADS_STATUS_S_OK					= 0,
		ADS_STATUS_INVALID_SEARCHPREF	= 1,
		ADS_STATUS_INVALID_SEARCHPREFVALUE = 2
	}

	/// <summary>
	/// LDAP alias dereferencing: never, only while searching below the base, only while locating
	/// the base, or both.
	/// </summary>
	[TypeLibType((short)0)]
	public enum ADS_DEREFENUM 
	{
		ADS_DEREF_NEVER					= 0,
		ADS_DEREF_SEARCHING				= 1,
		ADS_DEREF_FINDING				= 2,
		ADS_DEREF_ALWAYS				= 3
	}	
	
	/// <summary>
	/// BASE reads only the base object, ONELEVEL its direct children, and SUBTREE the base and
	/// every descendant.
	/// </summary>
	[TypeLibType((short)0)]
	public enum ADS_SCOPEENUM 
	{
		ADS_SCOPE_BASE					= 0,
		ADS_SCOPE_ONELEVEL				= 1,
		ADS_SCOPE_SUBTREE				= 2
	}	

	/// <summary>
	/// These numbers cross into native code unchanged, so none may be renumbered; for example,
	/// ADSIPROP_SIZE_LIMIT must stay 2.
	/// </summary>
	[TypeLibType((short)0)]
	public enum ADS_PREFERENCES_ENUM 
	{
		ADSIPROP_ASYNCHRONOUS			= 0,
		ADSIPROP_DEREF_ALIASES			= 1,
		ADSIPROP_SIZE_LIMIT				= 2,
		ADSIPROP_TIME_LIMIT				= 3,
		ADSIPROP_ATTRIBTYPES_ONLY		= 4,
		ADSIPROP_SEARCH_SCOPE			= 5,
		ADSIPROP_TIMEOUT				= 6,
		ADSIPROP_PAGESIZE				= 7,
		ADSIPROP_PAGED_TIME_LIMIT		= 8,
		ADSIPROP_CHASE_REFERRALS		= 9,
		ADSIPROP_SORT_ON				= 10,
		ADSIPROP_CACHE_RESULTS			= 11,
		ADSIPROP_ADSIFLAG				= 12
	}		

	[TypeLibType((short)0)]
	public enum ADS_DIALECT_ENUM 
	{
		/// <summary>
		/// Selects whether a query string is parsed as LDAP syntax or as SQL syntax.
		/// </summary>
		ADSI_DIALECT_LDAP				= 0,
		ADSI_DIALECT_SQL				= 1
	}
		
	#endregion "IDirectorySearch elements"
#pragma warning restore 1591
}
