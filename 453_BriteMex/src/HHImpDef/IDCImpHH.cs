#pragma warning disable CS1591

namespace HHImpDef {
    /// <summary>
    /// TypeIdentifier gives the enum a type equivalence identity made of this scope GUID and name,
    /// so the runtime treats it as the same type as any other declaration carrying the identical
    /// pair; editing either string breaks that match.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("5b0e7031-c12c-4c4c-ac97-aac9239090ce", "HHImpDef.e_FileAttr")]
    public enum e_FileAttr {
        /// <summary>
        /// Each member from 1 upward is a single bit (1, 2, 4 … 1024), so values combine with
        /// bitwise OR, e.g. fa_Read | fa_Write = 3. The enum has no Flags attribute, so ToString on
        /// such a combination prints the number 3, not the names.
        /// </summary>
        fa_None = 0,
        fa_Read = 1,
        fa_Write = 2,
        fa_Hidden = 4,
        fa_Directory = 8,
        fa_SavedUploaded = 16,
        fa_PrintedResult = 32,
        fa_SwapEarManual = 64,
        /// <summary>
        /// At 128 this is bit 7, so the eight members from fa_Read to here fill one byte (0 to
        /// 255); keeping it holds that bit position.
        /// </summary>
        fa_NotUsed7 = 128,
        // The system-file flags the firmware upgrade dialog sends with the kernel and
        // bootloader files (bits of their own above the eight low flags)
        fa_System = 256,
        /// <summary>
        /// Combined with fa_System these give 256 | 512 = 768 for the kernel and 256 | 1024 = 1280
        /// for the bootloader.
        /// </summary>
        fa_ModifyKernel = 512,
        fa_ModifyBootLoader = 1024,
    }

    /// <summary>
    /// Passed to UpdateKernelFile. There is no member for 0, so default(e_KernelFileType) is an
    /// unnamed value.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("5b0e7031-c12c-4c4c-ac97-aac9239090ce", "HHImpDef.e_KernelFileType")]
    public enum e_KernelFileType {
        kft_Kernel = 1,
        kft_Bootloader = 2,
    }

    /// <summary>
    /// Values run 0 to 3; ReadBinaryImageFile returns one of them through its MemType out
    /// parameter.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("5b0e7031-c12c-4c4c-ac97-aac9239090ce", "HHImpDef.e_MemoryType")]
    public enum e_MemoryType {
        P_MEMORY = 0,
        X_MEMORY = 1,
        Y_MEMORY = 2,
        Flash_MEMORY = 3,
    }
}

namespace DrvDCImpHH {
    /// <summary>
    /// ComImport with this GUID makes the GUID the interface ID the runtime asks the COM object for
    /// when casting to IDCImpHH. A changed GUID makes the cast fail.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("C2200318-6AF1-4B3F-87DC-9EC9F98E2871")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IDCImpHH {
        /// <summary>
        /// The DispIds are fixed numbers with gaps (1–5, 19–21, 27, 32, 33, 35, 72), so each must
        /// keep its value and not be renumbered to close the gaps.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CreatePhysComm([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCOMport, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrBluetoothAddress, [System.Runtime.InteropServices.InAttribute()] bool useOnlyOtoAir);
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Connect();
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Disconnect();
        
        /// <summary>
        /// All nine values are out BSTRs; the marshaler turns each into a managed string, so a
        /// caller must supply nine variables even to read one.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetSystemInfo([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string bstrDevName, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string bstrSN, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string bstrVersion, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string bstrBuildTime, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string bstrInterfaceVersion, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string bstrHW_Version, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string bstrCPLD_Version, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string bstrBootloader_Version, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string bstrDescription);
        
        /// <summary>
        /// Getter and setter share DispId 5, making one COM property with get and put.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        string FriendlyName {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// psaFileList comes back as a SAFEARRAY wrapped in System.Array; its element type is not
        /// set by this signature, so callers must cast elements themselves.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void FindFlashFile([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstr_SearchFilePathName_19_19, [System.Runtime.InteropServices.InAttribute()] HHImpDef.e_FileAttr Attr, [System.Runtime.InteropServices.InAttribute()] HHImpDef.e_FileAttr AttrMask, out System.Array psaFileList);
        
        /// <summary>
        /// Both the buffer and the file's e_FileAttr are outputs; the callee creates the array, so
        /// the caller passes no buffer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UploadFile([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstr_FilePathName_19_19, out System.Array ppsaBuffer, out HHImpDef.e_FileAttr Attr);
        
        /// <summary>
        /// The buffer is ref with In and Out, so the array goes to the callee and the variable may
        /// refer to a different array on return; read it after the call, not a copy taken before.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DownloadFile([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstr_FilePathName_19_19, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref System.Array ppsaBuffer, [System.Runtime.InteropServices.InAttribute()] HHImpDef.e_FileAttr Attr);
        
        /// <summary>
        /// A plain 32-bit int in both directions; the managed side does not check the range, so
        /// negative or zero values go to the COM object as they are.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        int TimeoutMS {
            [System.Runtime.InteropServices.DispIdAttribute(27)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(27)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Only the file name goes in; memory type, word count, entry point offset, three strings
        /// and the data array all come back as out values filled by the callee.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ReadBinaryImageFile([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrFilename, out HHImpDef.e_MemoryType MemType, out int TotalNoOfWords, out int EntryPointOffset, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string LinkDateTime, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string ModuleVersion, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] out string ModuleName, out System.Array psaData);
        
        /// <summary>
        /// Type and Password go by value and nothing comes back; any failure reaches managed code
        /// only as the exception the COM runtime raises from the call's result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(33)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void UpdateKernelFile([System.Runtime.InteropServices.InAttribute()] HHImpDef.e_KernelFileType Type, [System.Runtime.InteropServices.InAttribute()] int Password);
        
        /// <summary>
        /// CurrentPosition is ref with In and Out, so the caller sends a position and gets the
        /// callee's updated value back, which can be passed into the next call for the same file.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(35)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DownloadFileBlock([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstr_FilePathName_19_19, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref System.Array ppsaBuffer, [System.Runtime.InteropServices.InAttribute()] HHImpDef.e_FileAttr Attr, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OutAttribute()] ref int CurrentPosition);
        
        /// <summary>
        /// Takes no arguments and returns nothing.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(72)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ResetDevice();
    }
}
#pragma warning restore CS1591
