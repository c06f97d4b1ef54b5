/*
 * Declares an ADSI object that describes a service's configuration: display name, host computer,
 * binary path, start and service type, error control, load order group, dependencies, account and
 * startup parameters. The common IADs members reload and commit a property cache: setters change
 * the cache, and SetInfo writes the whole cache to the host. Running operations such as start and
 * stop are on IADsServiceOperations, which the same COM object can expose under another IID. So a
 * caller casts once for configuration and again for control, and both casts share one underlying
 * object and cache.
 */
using System;

namespace Interop.ActiveDs{
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.Guid("68AF66E0-31CA-11CF-A98A-00AA006BC149")]
    [System.Runtime.InteropServices.ComImport()]
    public interface IADsService {
        /// <summary>
        /// Refreshes every cached property from the host and discards any setter calls not yet
        /// committed.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        void GetInfo();
    
        /// <summary>
        /// Commits all pending property changes at once. Setting several properties and then
        /// calling this once avoids partial updates between calls.
        /// </summary>
        [System.Runtime.InteropServices.DispId(9)]
        void SetInfo();
    
        /// <summary>
        /// Get reaches properties by name, including ones with typed accessors below. A name the
        /// object does not know surfaces as a COMException.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10)]
        object Get([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
    
        [System.Runtime.InteropServices.DispId(11)]
        void Put([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
    
        [System.Runtime.InteropServices.DispId(12)]
        object GetEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
    
        /// <summary>
        /// The control code is passed straight through, and the server decides how vProp is
        /// applied.
        /// </summary>
        [System.Runtime.InteropServices.DispId(13)]
        void PutEx(int lnControlCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName, object vProp);
    
        [System.Runtime.InteropServices.DispId(14)]
        void GetInfoEx(object vProperties, int lnReserved);
    
        string ADsPath {
            [System.Runtime.InteropServices.DispId(5)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        string Class {
            [System.Runtime.InteropServices.DispId(3)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        /// <summary>
        /// A VARIANT seen as object. It typically holds an array of names, so callers should handle
        /// both a single string and an array.
        /// </summary>
        object Dependencies {
            [System.Runtime.InteropServices.DispId(26)]
            get;
            [System.Runtime.InteropServices.DispId(26)]
            set;
        }
    
        string DisplayName {
            [System.Runtime.InteropServices.DispId(16)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(16)]
            set;
        }
    
        /// <summary>
        /// ErrorControl, ServiceType and StartType are plain ints. Their meanings are set by the
        /// host, so only values it accepts should be written.
        /// </summary>
        int ErrorControl {
            [System.Runtime.InteropServices.DispId(22)]
            get;
            [System.Runtime.InteropServices.DispId(22)]
            set;
        }
    
        string GUID {
            [System.Runtime.InteropServices.DispId(4)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        /// <summary>
        /// Names the computer that hosts the service. It is writable here, but the value only
        /// reaches the host after SetInfo.
        /// </summary>
        string HostComputer {
            [System.Runtime.InteropServices.DispId(15)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(15)]
            set;
        }
    
        string LoadOrderGroup {
            [System.Runtime.InteropServices.DispId(23)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(23)]
            set;
        }
    
        string Name {
            [System.Runtime.InteropServices.DispId(2)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        string Parent {
            [System.Runtime.InteropServices.DispId(6)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        /// <summary>
        /// Path is writable and uses DispId 20. Unlike the read-only Path on IADsResource, it holds
        /// the service binary location.
        /// </summary>
        string Path {
            [System.Runtime.InteropServices.DispId(20)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(20)]
            set;
        }
    
        string Schema {
            [System.Runtime.InteropServices.DispId(7)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
    
        /// <summary>
        /// ServiceAccountName and ServiceAccountPath describe the same account in two forms. Change
        /// them together so the two stay consistent.
        /// </summary>
        string ServiceAccountName {
            [System.Runtime.InteropServices.DispId(24)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(24)]
            set;
        }
    
        string ServiceAccountPath {
            [System.Runtime.InteropServices.DispId(25)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(25)]
            set;
        }
    
        int ServiceType {
            [System.Runtime.InteropServices.DispId(18)]
            get;
            [System.Runtime.InteropServices.DispId(18)]
            set;
        }
    
        int StartType {
            [System.Runtime.InteropServices.DispId(19)]
            get;
            [System.Runtime.InteropServices.DispId(19)]
            set;
        }
    
        /// <summary>
        /// Passed as one BSTR. Splitting it into arguments is left to the service itself.
        /// </summary>
        string StartupParameters {
            [System.Runtime.InteropServices.DispId(21)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(21)]
            set;
        }
    
        /// <summary>
        /// Version is a string, not a numeric type, so comparing versions needs parsing.
        /// </summary>
        string Version {
            [System.Runtime.InteropServices.DispId(17)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispId(17)]
            set;
        }
    }
}
