/*
 * Declares Active Directory Service Interfaces (ADSI) COM interfaces as managed interop types:
 * dual interfaces for user accounts, timestamps, typed names, WinNT system info, syntax and
 * session objects, plus IUnknown-only interfaces for raw attribute access and schema management.
 * Early-bound calls go through vtable slots in declaration order, while DispIds serve late-bound
 * IDispatch callers. Each dual interface here that repeats the IADs members puts them first, so
 * slot numbering matches the IADs layout. With the ADSI property cache, Put and the property
 * setters change only the local cache until SetInfo writes it to the directory, and GetInfo
 * refreshes the cache from the directory.
 */
using System;
using System.Runtime.InteropServices;

namespace Interop.ActiveDs
{
	/// <summary>
	/// Dual interface for a user account: the runtime reaches its members through the vtable right
	/// after IDispatch's methods, so each member's slot is fixed by where it is declared, not by
	/// its DispId.
	/// </summary>
	[ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("3E37E320-17E2-11CF-ABC4-02608C9E7553")]
	public interface IADsUser
	{
		/// <summary>
		/// The first six properties and seven methods repeat IADs in the same slot order. They must
		/// stay ahead of the user-specific members so the vtable offsets line up.
		/// </summary>
		string Name { [DispId(2)] [return:  MarshalAs(UnmanagedType.BStr)] get; }
		string Class { [DispId(3)] [return:  MarshalAs(UnmanagedType.BStr)] get; }
		string GUID { [DispId(4)] [return:  MarshalAs(UnmanagedType.BStr)] get; }
		string ADsPath { [DispId(5)] [return:  MarshalAs(UnmanagedType.BStr)] get; }
		string Parent { [DispId(6)] [return:  MarshalAs(UnmanagedType.BStr)] get; }
		string Schema { [DispId(7)] [return:  MarshalAs(UnmanagedType.BStr)] get; }
		/// <summary>
		/// GetInfo reloads the whole property cache from the directory, so calling it after Put but
		/// before SetInfo discards the unsaved changes.
		/// </summary>
		[DispId(8)]
		void GetInfo();
		/// <summary>
		/// SetInfo commits every cached change in one write; without it, Put and the property
		/// setters below have no effect on the directory.
		/// </summary>
		[DispId(9)]
		void SetInfo();
		[DispId(10)]
		object Get([MarshalAs(UnmanagedType.BStr)] string bstrName);
		/// <summary>
		/// Put takes a VARIANT, so a managed value is marshalled by its runtime type; multi-valued
		/// attributes go through PutEx instead.
		/// </summary>
		[DispId(11)]
		void Put([MarshalAs(UnmanagedType.BStr)] string bstrName, object vProp);
		/// <summary>
		/// GetEx returns an array VARIANT even for a single-valued attribute, while Get returns a
		/// scalar in that case.
		/// </summary>
		[DispId(12)]
		object GetEx([MarshalAs(UnmanagedType.BStr)] string bstrName);
		/// <summary>
		/// lnControlCode selects how vProp is applied to the attribute (clear, update, append or
		/// delete in ADSI terms), and the change is cached until SetInfo.
		/// </summary>
		[DispId(13)]
		void PutEx(int lnControlCode, [MarshalAs(UnmanagedType.BStr)] string bstrName, object vProp);
		[DispId(14)]
		void GetInfoEx(object vProperties, int lnReserved);
		/// <summary>
		/// From here on the DispIds are not in ascending order; that is harmless for late binding,
		/// but the declaration order must stay as it is because it defines the vtable slots.
		/// </summary>
		string BadLoginAddress { [DispId(53)] [return:  MarshalAs(UnmanagedType.BStr)] get; }
		int BadLoginCount { [DispId(54)] get; }
		/// <summary>
		/// These logon timestamps are COM DATE values that the default marshaller converts to
		/// DateTime; all four are read-only.
		/// </summary>
		DateTime LastLogin { [DispId(56)] get; }
		DateTime LastLogoff { [DispId(57)] get; }
		DateTime LastFailedLogin { [DispId(58)] get; }
		DateTime PasswordLastChanged { [DispId(59)] get; }
		/// <summary>
		/// Settable string properties pair a BStr return on the getter with a setter of the same
		/// DispId, since the COM property get and put share one dispatch member.
		/// </summary>
		string Description { [DispId(15)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(15)] set; }
		string Division { [DispId(19)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(19)] set; }
		string Department { [DispId(122)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(122)] set; }
		string EmployeeID { [DispId(20)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(20)] set; }
		string FullName { [DispId(23)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(23)] set; }
		string FirstName { [DispId(22)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(22)] set; }
		string LastName { [DispId(25)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(25)] set; }
		string OtherName { [DispId(27)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(27)] set; }
		string NamePrefix { [DispId(114)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(114)] set; }
		string NameSuffix { [DispId(115)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(115)] set; }
		string Title { [DispId(36)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(36)] set; }
		string Manager { [DispId(26)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(26)] set; }
		/// <summary>
		/// Phone, fax, office and postal properties are typed as object because the provider may
		/// return either a single string or an array of them inside a VARIANT.
		/// </summary>
		object TelephoneHome { [DispId(32)] get; [DispId(32)] set; }
		object TelephoneMobile { [DispId(33)] get; [DispId(33)] set; }
		object TelephoneNumber { [DispId(34)] get; [DispId(34)] set; }
		object TelephonePager { [DispId(17)] get; [DispId(17)] set; }
		object FaxNumber { [DispId(16)] get; [DispId(16)] set; }
		object OfficeLocations { [DispId(28)] get; [DispId(28)] set; }
		object PostalAddresses { [DispId(30)] get; [DispId(30)] set; }
		object PostalCodes { [DispId(31)] get; [DispId(31)] set; }
		object SeeAlso { [DispId(117)] get; [DispId(117)] set; }
		/// <summary>
		/// VariantBool makes the getter read a 16-bit VARIANT_BOOL, where true is -1 and false is
		/// 0, instead of a 4-byte Win32 BOOL.
		/// </summary>
		bool AccountDisabled { [DispId(37)] [return:  MarshalAs(UnmanagedType.VariantBool)] get; [DispId(37)] set; }
		DateTime AccountExpirationDate { [DispId(38)] get; [DispId(38)] set; }
		int GraceLoginsAllowed { [DispId(41)] get; [DispId(41)] set; }
		int GraceLoginsRemaining { [DispId(42)] get; [DispId(42)] set; }
		bool IsAccountLocked { [DispId(43)] [return:  MarshalAs(UnmanagedType.VariantBool)] get; [DispId(43)] set; }
		/// <summary>
		/// LoginHours is carried as a VARIANT, so its layout is up to the provider and callers must
		/// inspect the runtime type they receive.
		/// </summary>
		object LoginHours { [DispId(45)] get; [DispId(45)] set; }
		object LoginWorkstations { [DispId(46)] get; [DispId(46)] set; }
		int MaxLogins { [DispId(47)] get; [DispId(47)] set; }
		int MaxStorage { [DispId(48)] get; [DispId(48)] set; }
		DateTime PasswordExpirationDate { [DispId(49)] get; [DispId(49)] set; }
		int PasswordMinimumLength { [DispId(50)] get; [DispId(50)] set; }
		bool PasswordRequired { [DispId(51)] [return:  MarshalAs(UnmanagedType.VariantBool)] get; [DispId(51)] set; }
		bool RequireUniquePassword { [DispId(52)] [return:  MarshalAs(UnmanagedType.VariantBool)] get; [DispId(52)] set; }
		string EmailAddress { [DispId(60)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(60)] set; }
		string HomeDirectory { [DispId(61)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(61)] set; }
		object Languages { [DispId(62)] get; [DispId(62)] set; }
		string Profile { [DispId(63)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(63)] set; }
		string LoginScript { [DispId(64)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(64)] set; }
		object Picture { [DispId(65)] get; [DispId(65)] set; }
		string HomePage { [DispId(120)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(120)] set; }
		/// <summary>
		/// Groups is declared as a method with its own DispId rather than a property, so late-bound
		/// callers must invoke it, not read it.
		/// </summary>
		[DispId(66)]
		IADsMembers Groups();
		/// <summary>
		/// SetPassword takes only the new password, while ChangePassword needs the old one as well.
		/// </summary>
		[DispId(67)]
		void SetPassword([MarshalAs(UnmanagedType.BStr)] string NewPassword);
		[DispId(68)]
		void ChangePassword([MarshalAs(UnmanagedType.BStr)] string bstrOldPassword, [MarshalAs(UnmanagedType.BStr)] string bstrNewPassword);
	}

	/// <summary>
	/// Small dual interface pairing a whole-second count with an event ID; both are read-write ints
	/// at DispIds 2 and 3.
	/// </summary>
	[ComImport, Guid("B2F5A901-4080-11D1-A3AC-00C04FB950DC"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IADsTimestamp
	{
		int WholeSeconds { [DispId(2)] get; [DispId(2)] set; }
		int EventID { [DispId(3)] get; [DispId(3)] set; }
	}

	/// <summary>
	/// Dual interface holding an object name together with two integer fields, each read-write.
	/// </summary>
	[ComImport, Guid("B371A349-4080-11D1-A3AC-00C04FB950DC"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FOleAutomation)]
	public interface IADsTypedName
	{
		string ObjectName { [DispId(2)] [return:  MarshalAs(UnmanagedType.BStr)] get; [DispId(2)] set; }
		int Level { [DispId(3)] get; [DispId(3)] set; }
		int Interval { [DispId(4)] get; [DispId(4)] set; }
	}

	/// <summary>
	/// Read-only dual interface that reports the current user, computer, domain and PDC names as
	/// BStr strings.
	/// </summary>
	[ComImport, Guid("6C6D65DC-AFD1-11D2-9CB9-0000F87A369E"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FOleAutomation)]
	public interface IADsWinNTSystemInfo
	{
		string UserName { [DispId(2)] [return:  MarshalAs(UnmanagedType.BStr)] get; }
		string ComputerName { [DispId(3)] [return:  MarshalAs(UnmanagedType.BStr)] get; }
		string DomainName { [DispId(4)] [return:  MarshalAs(UnmanagedType.BStr)] get; }
		string PDC { [DispId(5)] [return:  MarshalAs(UnmanagedType.BStr)] get; }
	}

	/// <summary>
	/// Repeats the IADs members first, like IADsUser, so its one extra property lands in the slot
	/// after GetInfoEx.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("C8F93DD2-4AE0-11CF-9E73-00AA004A5691"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FOleAutomation)]
	public interface IADsSyntax
	{
		string Name { [return:  MarshalAs(UnmanagedType.BStr)] [DispId(2)] get; }
		string Class { [return:  MarshalAs(UnmanagedType.BStr)] [DispId(3)] get; }
		string GUID { [return:  MarshalAs(UnmanagedType.BStr)] [DispId(4)] get; }
		string ADsPath { [return:  MarshalAs(UnmanagedType.BStr)] [DispId(5)] get; }
		string Parent { [return:  MarshalAs(UnmanagedType.BStr)] [DispId(6)] get; }
		string Schema { [return:  MarshalAs(UnmanagedType.BStr)] [DispId(7)] get; }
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
		/// <summary>
		/// OleAutoDataType holds an integer code for the Automation data type of the syntax; the
		/// value is not checked here.
		/// </summary>
		int OleAutoDataType { [DispId(15)] get; [DispId(15)] set; }
	}

	/// <summary>
	/// IADsSession Interface.
	/// Returns properties of current a session.
	///	</summary>
	[ComImport, Guid("398B7DA0-4AAB-11CF-AE2C-00AA006EBFB9"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IADsSession
	{
		string Name { [return:  MarshalAs(UnmanagedType.BStr)] [DispId(2)] get; }
		string Class { [return:  MarshalAs(UnmanagedType.BStr)] [DispId(3)] get; }
		string GUID { [return:  MarshalAs(UnmanagedType.BStr)] [DispId(4)] get; }
		string ADsPath { [return:  MarshalAs(UnmanagedType.BStr)] [DispId(5)] get; }
		string Parent { [return:  MarshalAs(UnmanagedType.BStr)] [DispId(6)] get; }
		string Schema { [return:  MarshalAs(UnmanagedType.BStr)] [DispId(7)] get; }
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
		/// <summary>
		/// Session-specific members follow the repeated IADs block; all six are read-only, giving
		/// the user and computer both as names and as ADsPath strings.
		/// </summary>
		string User { [return:  MarshalAs(UnmanagedType.BStr)] [DispId(15)] get; }
		string UserPath { [return:  MarshalAs(UnmanagedType.BStr)] [DispId(16)] get; }
		string Computer { [return:  MarshalAs(UnmanagedType.BStr)] [DispId(17)] get; }
		string ComputerPath { [return:  MarshalAs(UnmanagedType.BStr)] [DispId(18)] get; }
		int ConnectTime { [DispId(19)] get; }
		int IdleTime { [DispId(20)] get; }
	}

	/// <summary>
	/// IUnknown-based interface with no IDispatch part, so declaration order alone fixes the vtable
	/// slots and no DispIds are used; each void method turns a failed HRESULT into a COMException.
	/// </summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType((short)0), Guid("E798DE2C-22E4-11D0-84FE-00C04FD8D503")]
	public interface IDirectoryObject
	{
		/// <summary>
		/// The out-pointer is passed as a pointer-sized IntPtr (ComConversionLoss), so it holds in a
		/// 32-bit and a 64-bit process alike.
		/// </summary>
		void GetObjectInformation([ComConversionLoss] IntPtr ppObjInfo);
		/// <summary>
		/// dwNumberAttributes gives the number of names at pAttributeNames, and the count actually
		/// filled in comes back through pdwNumAttributesReturned.
		/// </summary>
		void GetObjectAttributes([In, MarshalAs(UnmanagedType.LPWStr)] ref string pAttributeNames, uint dwNumberAttributes, [MarshalAs(UnmanagedType.I4), ComConversionLoss] IntPtr ppAttributeEntries, out uint pdwNumAttributesReturned);
		/// <summary>
		/// The entry is passed by reference, so the callee gets its address; dwNumAttributes says
		/// how many entries to read there, and pdwNumAttributesModified returns how many were
		/// applied.
		/// </summary>
		void SetObjectAttributes([In] ref _ads_attr_info pAttributeEntries, uint dwNumAttributes, out uint pdwNumAttributesModified);
		/// <summary>
		/// Creates a child named by the relative name and initial attributes, and hands back the
		/// new object as an IDispatch in ppObject.
		/// </summary>
		void CreateDSObject([MarshalAs(UnmanagedType.LPWStr)] string pszRDNName, [In] ref _ads_attr_info pAttributeEntries, uint dwNumAttributes, [MarshalAs(UnmanagedType.IDispatch)] out object ppObject);
		void DeleteDSObject([MarshalAs(UnmanagedType.LPWStr)] string pszRDNName);
	}

	/// <summary>
	/// IUnknown-only interface for reading and changing attribute and class definitions; as with
	/// IDirectoryObject, the slot order is fixed by declaration order.
	/// </summary>
	[ComImport, TypeLibType((short)0), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("75DB3B9C-A4D8-11D0-A79C-00C04FD8D5A8")]
	public interface IDirectorySchemaMgmt
	{
		/// <summary>
		/// pdwNumAttributes is ref because it passes a count in and receives the number of
		/// definitions returned; EnumClasses below follows the same pattern.
		/// </summary>
		void EnumAttributes([MarshalAs(UnmanagedType.LPWStr)] ref string ppszAttrNames, uint dwNumAttributes, [MarshalAs(UnmanagedType.I4), ComConversionLoss] IntPtr ppAttrDefinition, ref uint pdwNumAttributes);
		void CreateAttributeDefinition([MarshalAs(UnmanagedType.LPWStr)] string pszAttributeName, ref _ads_attr_def pAttributeDefinition);
		void WriteAttributeDefinition([MarshalAs(UnmanagedType.LPWStr)] string pszAttributeName, ref _ads_attr_def pAttributeDefinition);
		void DeleteAttributeDefinition([MarshalAs(UnmanagedType.LPWStr)] string pszAttributeName);
		void EnumClasses([MarshalAs(UnmanagedType.LPWStr)] ref string ppszClassNames, uint dwNumClasses, [MarshalAs(UnmanagedType.I4), ComConversionLoss] IntPtr ppClassDefinition, ref uint pdwNumClasses);
		/// <summary>
		/// Write and Create for classes take the same ref struct, so one _ads_class_def value can
		/// feed either call.
		/// </summary>
		void WriteClassDefinition([MarshalAs(UnmanagedType.LPWStr)] string pszClassName, ref _ads_class_def pClassDefinition);
		void CreateClassDefinition([MarshalAs(UnmanagedType.LPWStr)] string pszClassName, ref _ads_class_def pClassDefinition);
		void DeleteClassDefinition([MarshalAs(UnmanagedType.LPWStr)] string pszClassName);
	}
}
