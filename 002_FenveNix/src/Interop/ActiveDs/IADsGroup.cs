/*
 * Declares a COM interface for a directory group, with the shared identity and property-cache
 * members, a Description property, and methods that list, test, add and remove members. Members
 * returns an enumerable IADsMembers collection. IsMember, Add and Remove each take the member as a
 * BSTR string. Declaration order fixes the vtable layout, so members must not be reordered.
 */
namespace Interop.ActiveDs {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("27636B00-410F-11CF-B1FF-02608C9E7553")]
    [ComImportAttribute()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IADsGroup {
        
        string Name
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string Class
        {
            // The order of attributes on an accessor has no effect, so DispId and return
            // marshaling apply here exactly as on Name.
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(3)]
            get;
        }
        
        string GUID
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(4)]
            get;
        }
        
        string ADsPath
        {
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string Parent
        {
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        string Schema
        {
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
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

        string Description
        {
            [DispId(15)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(15)]
            set;
        }
        
        [DispId(16)]
        IADsMembers Members();
        
        /// <summary>
        /// The result crosses as a COM VARIANT_BOOL, where -1 means true and 0 means false.
        /// </summary>
        [DispId(17)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsMember([MarshalAs(UnmanagedType.BStr)] string bstrMember);
        
        /// <summary>
        /// A null string passed here crosses as a null BSTR.
        /// </summary>
        [DispId(18)]
        void Add([MarshalAs(UnmanagedType.BStr)] string bstrNewItem);
        
        [DispId(19)]
        void Remove([MarshalAs(UnmanagedType.BStr)] string bstrItemToBeRemoved);
    }
}
