/*
 * Declares the OLE standard records used by IDispatch calls and error reports, together with the
 * standard font dispinterface and its change-notification interfaces. The caller fills DISPPARAMS
 * for each call, and the callee fills EXCEPINFO when the call fails. Font properties are reached
 * by dispatch ID. A FontChanged notification reaches managed handlers through FontEvents_Event,
 * whose subscriptions are routed to FontEvents_EventProvider.
 */
namespace Interop.stdole {
    
    
    /// <summary>
    /// A TypeLibTypeAttribute of 512 is TypeLibTypeFlags.FRestricted. rgvarg holds cArgs VARIANTs
    /// in reverse order, so for f(a, b) the value b sits at index 0. The first cNamedArgs entries
    /// line up with the dispatch IDs in rgdispidNamedArgs.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(512)))]
    public struct DISPPARAMS {
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr rgvarg;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr rgdispidNamedArgs;
        
        public uint cArgs;
        
        public uint cNamedArgs;
    }

    /// <summary>
    /// The callee fills this record when it reports DISP_E_EXCEPTION, and it sets either wCode or
    /// scode but not both. The BSTR fields are released after they are copied into managed strings.
    /// A non-null pfnDeferredFillIn means the remaining fields are filled only when that callback
    /// is called.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(512)))]
    public struct EXCEPINFO {
        
        public ushort wCode;
        
        public ushort wReserved;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string bstrSource;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string bstrDescription;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string bstrHelpFile;
        
        public uint dwHelpContext;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr pvReserved;
        
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr pfnDeferredFillIn;
        
        public int scode;
    }
    
    /// <summary>
    /// A TypeLibTypeAttribute of 4096 is FDispatchable, so every member is called through IDispatch
    /// by its DispId. Name has DispId 0 and is the default member, so late-bound access to the font
    /// object itself yields its name.
    /// </summary>
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4096)))]
    [System.Runtime.InteropServices.GuidAttribute("BEF6E003-A874-101A-8BBA-00AA00300CAB")]
    [System.Reflection.DefaultMemberAttribute("Name")]
    [System.Runtime.InteropServices.ComImport()]
    public interface Font {
        
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        string Name {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Currency is a 64-bit integer scaled by 10000, so a size of 10.5 points crosses the
        /// boundary as 105000.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        double Size {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)]
            get;
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        bool Bold {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            get;
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        bool Italic {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            get;
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        bool Underline {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            get;
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        bool Strikethrough {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            get;
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            set;
        }
        
        /// <summary>
        /// This is a numeric font weight, for example 400 for normal and 700 for bold.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        short Weight {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        short Charset {
            get;
            set;
        }
    }
    
    /// <summary>
    /// A TypeLibTypeAttribute of 4112 is FDispatchable | FHidden. The font calls this sink
    /// interface rather than exposing it to callers.
    /// </summary>
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4112)))]
    [System.Runtime.InteropServices.GuidAttribute("4EF6100A-AF88-11D0-9846-00C04FC29993")]
    [System.Runtime.InteropServices.ComImport()]
    public interface FontEvents {
        
        /// <summary>
        /// PropertyName carries the name of the property that changed, for example "Size".
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        void FontChanged([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string PropertyName);
    }
    
    /// <summary>
    /// ComEventInterfaceAttribute sends event add and remove calls to FontEvents_EventProvider,
    /// which connects a FontEvents sink to the font. Setting ComVisible to false keeps this
    /// managed-only interface out of COM.
    /// </summary>
    [System.Runtime.InteropServices.ComEventInterfaceAttribute(typeof(Interop.stdole.FontEvents), typeof(Interop.stdole.FontEvents_EventProvider))]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public interface FontEvents_Event {
        
        event Interop.stdole.FontEvents_FontChangedEventHandler FontChanged;
    }
}
