/*
 * Declares managed views of Active Directory Service Interfaces COM interfaces: directory objects
 * such as organizational units, print queues and print jobs, plus helpers for object options, path
 * strings, octet lists and postal addresses. Each interface is ComImport and dispatch-only, so
 * every call goes through IDispatch using the DispId on the member rather than its position in the
 * declaration. The Guid is the interface id requested when a COM object is cast to that interface.
 * A typical flow binds to an object with OpenDSObject, casts it to an interface here, reads or
 * changes properties, then calls SetInfo to commit the cached changes.
 */
namespace Interop.ActiveDs {
    
    
    /// <summary>
    /// Organizational unit view. The members with DispIds 2 to 14 (Name, Class, GUID, ADsPath,
    /// Parent, Schema and the cache methods) appear again with the same ids in the object
    /// interfaces below, while the unit's own properties use 15 to 21. Dispatch calls resolve by id
    /// alone, so changing an id here sends the call to a different member or makes it fail at run
    /// time, even though the C# name still compiles.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("A2F733B8-EFFE-11CF-8ABC-00C04FD8D503")]
    public interface IADsOU {
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        string ADsPath {
            // The BStr return marking makes the getter hand back a managed string converted from
            // the COM BSTR that the server returns.
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        string Class {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Description has a setter. With ADSI the new value goes only into the object's local
        /// property cache and reaches the directory when SetInfo runs. The same holds for every
        /// settable property in this interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        string Description {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        string GUID {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Name, Class, GUID, ADsPath, Parent and Schema have no setter, so through this interface
        /// they can only be read, and an assignment to them does not compile.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        string Name {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        string Parent {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        string Schema {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        string LocalityName {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        /// <summary>
        /// PostalAddress is a plain string here, unlike the PostalAddress of IADsPostalAddress
        /// further down, which is a VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        string PostalAddress {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        string BusinessCategory {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        /// <summary>
        /// SeeAlso is typed object because it travels as a VARIANT. Depending on the stored data,
        /// the caller may get a single value, an array or null, so check the runtime type before
        /// casting.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        object SeeAlso {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        string FaxNumber {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        string TelephoneNumber {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        /// <summary>
        /// GetInfo reloads the property cache from the directory. Calling it after setting
        /// properties but before SetInfo therefore throws those pending changes away.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        void GetInfo();
        
        /// <summary>
        /// SetInfo writes the pending cached changes back to the directory. A failure surfaces as
        /// an exception from the COM call, not as a return code.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        void SetInfo();
        
        /// <summary>
        /// Get reads one named attribute through the cache, which ADSI loads on first use if
        /// GetInfo was not called. A multi-valued attribute comes back as an object array, while a
        /// single value comes back unwrapped.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        object Get([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
        
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        void Put([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
        
        /// <summary>
        /// GetEx always returns the attribute as an array, even when it holds one value. This
        /// spares callers the single-versus-array check that Get needs.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        object GetEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
        
        /// <summary>
        /// PutEx takes a control code saying whether vProp clears, replaces, appends or deletes
        /// values, where Put always replaces. Like Put, it only changes the cache until SetInfo.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        void PutEx(int lnControlCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
        
        /// <summary>
        /// GetInfoEx loads into the cache only the attributes named in vProperties, an array of
        /// names passed as a VARIANT. This avoids reloading the whole object the way GetInfo does.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        void GetInfoEx(object vProperties, int lnReserved);
    }
    
    /// <summary>
    /// Option access keyed by an integer code, separate from the object interfaces above. To reach
    /// it, cast the same COM object to this interface, which performs a fresh query with this Guid.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("46F14FDA-232B-11D1-A808-00C04FD8D5A8")]
    public interface IADsObjectOptions {
        
        /// <summary>
        /// GetOption returns whatever VARIANT the option yields, so the CLR type of the result
        /// depends on lnOption. An unsupported code surfaces as an exception from the COM object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        object GetOption(int lnOption);
        
        /// <summary>
        /// SetOption sends vValue as a VARIANT whose type follows its CLR type; for example, a C#
        /// int goes as a 4-byte integer. A value whose type does not suit the option is rejected by
        /// the server with an exception.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        void SetOption(int lnOption, object vValue);
    }
    
    /// <summary>
    /// Holds a list of octet strings in one VARIANT property. At run time, readers should expect an
    /// array and cast each element.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("7B28B80F-4680-11D1-A3B4-00C04FB950DC")]
    public interface IADsOctetList {
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        object OctetList {
            get;
            set;
        }
    }
    
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("DDF2891E-0F9C-11D0-8AD4-00C04FD8D503")]
    public interface IADsOpenDSObject {
        
        /// <summary>
        /// OpenDSObject binds to the object named by lpszDNName with the given user name and
        /// password and returns it marshaled as IDispatch. The result is a plain object that must
        /// be cast to IADsOU, IADsPrintQueue or another interface here, which queries it with that
        /// interface's Guid. A failed bind shows up as an exception rather than a null result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object OpenDSObject([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszDNName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszUserName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszPassword, int lnReserved);
    }
    
    /// <summary>
    /// Carries a path value as a type code, a volume name and a path string, all readable and
    /// writable. Type is a plain int whose codes this declaration leaves to the caller.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("B287FCD5-4080-11D1-A3AC-00C04FB950DC")]
    public interface IADsPath {
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        int Type {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        string VolumeName {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        string Path {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
    }
    
    /// <summary>
    /// Parses and rebuilds directory path strings. The object holds state: Set must load a path
    /// first, and the element, leaf and Retrieve calls then work on that stored path, so call order
    /// matters.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("D592AED4-F420-11D0-A36E-00C04FB950DC")]
    public interface IADsPathname {
        
        /// <summary>
        /// Set parses bstrADsPath according to lnSetType and replaces whatever path the object held
        /// before. A malformed path raises its exception here, not in the later calls.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void Set([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrADsPath, int lnSetType);
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        void SetDisplayType(int lnDisplayType);
        
        /// <summary>
        /// Retrieve formats the stored path according to lnFormatType. SetDisplayType and
        /// EscapedMode also shape the returned string, so set them before calling Retrieve.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Retrieve(int lnFormatType);
        
        /// <summary>
        /// GetNumElements counts the name components of the stored path. Valid GetElement indexes
        /// run from zero to one less than this count; for a path with three components they are 0,
        /// 1 and 2.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        int GetNumElements();
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetElement(int lnElementIndex);
        
        /// <summary>
        /// AddLeafElement adds one component at the leaf end of the stored path, and
        /// RemoveLeafElement drops one. GetNumElements rises or falls by one after each, and the
        /// string form shows the change only through Retrieve.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        void AddLeafElement([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrLeafElement);

        [System.Runtime.InteropServices.DispIdAttribute(8)]
        void RemoveLeafElement();
        
        /// <summary>
        /// CopyPath returns a new pathname object, marshaled as IDispatch, that holds the current
        /// path. Later edits to either object leave the other unchanged. Cast the result to
        /// IADsPathname before use.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object CopyPath();
        
        /// <summary>
        /// GetEscapedElement returns bstrInStr with the characters that need escaping in a path
        /// component escaped. Use it when building a component by hand before passing it to
        /// AddLeafElement.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetEscapedElement(int lnReserved, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrInStr);
        
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        int EscapedMode {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Holds a postal address as one VARIANT property, whose lines arrive as an array at run time.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("7ADECF29-4680-11D1-A3B4-00C04FB950DC")]
    public interface IADsPostalAddress {
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        object PostalAddress {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Describes one print job. It shares DispIds 2 to 14 with IADsOU, but its own properties are
    /// numbered differently: Description is 20 here and 15 in IADsOU. Ids must therefore be copied
    /// per interface, never across interfaces.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("32FB6780-1ED0-11CF-A988-00AA006BC149")]
    public interface IADsPrintJob {
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        string ADsPath {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        string Class {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        string Description {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        string GUID {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        string Name {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        string Parent {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        string Schema {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// TimeSubmitted arrives as a COM date VARIANT, which default marshaling converts to
        /// DateTime, so it needs no MarshalAs marking.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        System.DateTime TimeSubmitted {
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        int TotalPages {
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        string User {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        string UserPath {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Size uses dispatch id 234, well apart from its neighbours. The call resolves only if the
        /// server uses that same id, so keep the value exactly as declared.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(234)]
        int Size {
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        string HostPrintQueue {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Priority, StartTime, UntilTime, Notify and NotifyPath are settable. Like the other ADSI
        /// setters, they change only the cached copy until SetInfo is called.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        int Priority {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        System.DateTime StartTime {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        System.DateTime UntilTime {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(24)]
        string Notify {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(25)]
        string NotifyPath {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        /// <summary>
        /// The cache methods work as described for IADsOU: Put or a property setter stages a
        /// change, SetInfo sends it, and GetInfo reloads the cache and drops anything unsent.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        void GetInfo();
        
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        void SetInfo();
        
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        object Get([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
        
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        void Put([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
        
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        object GetEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
        
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        void PutEx(int lnControlCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
        
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        void GetInfoEx(object vProperties, int lnReserved);
    }
    
    /// <summary>
    /// Operations and live status for a print job. Its Status (26), TimeElapsed (27) and
    /// PagesPrinted (28) are read-only ints whose values come from the server.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("9A52DB30-1ECF-11CF-A988-00AA006BC149")]
    public interface IADsPrintJobOperations {
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        string ADsPath {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        string Class {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        string GUID {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        string Name {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(28)]
        int PagesPrinted {
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        string Parent {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        string Schema {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        int Status {
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        int TimeElapsed {
            get;
        }
        
        /// <summary>
        /// Position is the only settable property here. Like other cached values, a new position
        /// reaches the server through SetInfo.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        int Position {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        void GetInfo();
        
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        void SetInfo();
        
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        object Get([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
        
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        void Put([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
        
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        object GetEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
        
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        void PutEx(int lnControlCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
        
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        void GetInfoEx(object vProperties, int lnReserved);
        
        /// <summary>
        /// Pause and Resume act on the job directly through the COM call, without going through the
        /// property cache or needing SetInfo. A failure surfaces as an exception.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(30)]
        void Pause();
        
        [System.Runtime.InteropServices.DispIdAttribute(31)]
        void Resume();
    }
    
    /// <summary>
    /// Configuration of a print queue. Its settable properties follow the same cache rule: values
    /// set here reach the server on SetInfo, and a GetInfo before that discards them.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("B15160D0-1226-11CF-A985-00AA006BC149")]
    public interface IADsPrintQueue {
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        string ADsPath {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(25)]
        string BannerPage {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        string Class {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        string Datatype {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        /// <summary>
        /// DefaultJobPriority (23) and Priority (24) are distinct dispatch members with the same
        /// int type, so swapping their ids would set the other value without any compile error.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        int DefaultJobPriority {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        string Description {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        string GUID {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        string Location {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        string Model {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        string Name {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// NetAddresses and PrintDevices are typed object because each may hold several values in
        /// one VARIANT. Check for an array before use.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        object NetAddresses {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        string Parent {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        object PrintDevices {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        string PrinterPath {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        string PrintProcessor {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(24)]
        int Priority {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        string Schema {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// StartTime and UntilTime are converted between DateTime and COM date VARIANTs by default
        /// marshaling, in both directions.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        System.DateTime StartTime {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        System.DateTime UntilTime {
            get;
            set;
        }

        /// <summary>
        /// GetInfo and SetInfo here bracket queue changes the same way as for the other objects:
        /// set properties, then SetInfo once to commit them together.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        void GetInfo();

        [System.Runtime.InteropServices.DispIdAttribute(9)]
        void SetInfo();
        
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        object Get([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
        
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        void Put([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
        
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        object GetEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
        
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        void PutEx(int lnControlCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
        
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        void GetInfoEx(object vProperties, int lnReserved);
    }
    
    /// <summary>
    /// Operations and status for a print queue. Status is 27 here but 26 in IADsPrintJobOperations,
    /// another case where the same member name carries a different id in each interface.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("124BE5C0-156E-11CF-A986-00AA006BC149")]
    public interface IADsPrintQueueOperations {
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        string ADsPath {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        string Class {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        string GUID {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        [System.Runtime.InteropServices.DispIdAttribute(2)]
        string Name {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        [System.Runtime.InteropServices.DispIdAttribute(6)]
        string Parent {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }

        [System.Runtime.InteropServices.DispIdAttribute(7)]
        string Schema {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Status is read-only and comes back as a plain int from the server.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        int Status {
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        void GetInfo();
        
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        void SetInfo();
        
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        object Get([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
        
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        void Put([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
        
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        object GetEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
        
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        void PutEx(int lnControlCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
        
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        void GetInfoEx(object vProperties, int lnReserved);
        
        /// <summary>
        /// PrintJobs returns the queue's jobs as an IADsCollection, so the runtime casts the
        /// returned dispatch object to that interface. Each item can then be cast to IADsPrintJob
        /// or IADsPrintJobOperations.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(28)]
        IADsCollection PrintJobs();
        
        /// <summary>
        /// Pause and Resume stop and restart the whole queue. Like Purge below, they take effect at
        /// once through the COM call rather than through the property cache.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        void Pause();
        
        [System.Runtime.InteropServices.DispIdAttribute(30)]
        void Resume();
        
        /// <summary>
        /// Purge removes the jobs in the queue directly on the server. Because it does not pass
        /// through the cache, a later GetInfo does not bring the removed jobs back.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(31)]
        void Purge();
    }
}
