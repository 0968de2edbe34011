/*
 * Binds a native separation-rendering and color-management library through source-generated
 * P/Invoke, finds and loads that library itself, and wraps the raw entry points in managed
 * helpers. The static constructor registers an import resolver for the assembly, so the first call
 * into any import runs Resolve. Resolve walks Candidates in order and records LoadedLibraryPath.
 * IsAvailable compares the library's ABI number with AbiVersion before use. Native calls return
 * int status codes where OK is zero, and StatusName turns them into text; the proof and ICC
 * helpers throw on a non-OK status, while the other wrappers return the code to the caller.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace VelvaZa.Color.Native;

public static unsafe partial class PdfmNative {
    /// <summary>
    /// Dll is the logical name used by every import and the only name Resolve answers for; DllFile
    /// and LinuxSo are the on-disk names that PlatformFileName chooses between.
    /// </summary>
    public const string Dll = "pdfm_mupdf";
    public const string DllFile = "pdfm_mupdf.dll";
    public const string LinuxSo = "libpdfm_mupdf.so";
    /// <summary>
    /// BoxPrint is the byte capacity of each fixed-size native text buffer here: plane names, and
    /// error text from proofing and ICC conversion.
    /// </summary>
    internal const int BoxPrint = 256;

    /// <summary>
    /// The sequential layout makes this struct match the native rectangle passed by pointer.
    /// IsUnspecified is true only when all four coordinates are zero.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IRect { public int X0, Y0, X1, Y1; public readonly bool IsUnspecified => X0 == 0 && Y0 == 0 && X1 == 0 && Y1 == 0; }

    /// <summary>
    /// This struct is passed by pointer, so field order and types must match the native layout
    /// exactly. RenderSeparations stamps StructSize with sizeof(RenderParams). The void* profile
    /// pointers are raw, so the memory they point to must stay valid and unmoved for the whole
    /// call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct RenderParams {
        public int StructSize;
        public float Dpi; public int Box; public int AaBits; public int Spots; public int BandHeight; public int Threads; public int OutputKind; public void* OutputIcc; public int OutputIccLen;
        public int Mode; public int SourcePriority; public void* SrcCmykIcc; public int SrcCmykIccLen; public void* SrcRgbIcc; public int SrcRgbIccLen; public void* SrcGrayIcc; public int SrcGrayIccLen;
        public int Intent; public int Bpc; public int ForceIntent; public void* ProofIcc; public int ProofIccLen;
        public byte* SpotsToProcess; public void* DefaultCmykIcc; public int DefaultCmykIccLen; public int ImageTileBudget;
    }
    /// <summary>
    /// The native side fills this struct. OutputName is a fixed 256-byte inline buffer, read with
    /// Utf8(byte*, 256), which stops at the first NUL.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct RenderInfo {
        public int StructSize;
        public int Width, Height, NProcess, NSpots; public double LoadMs, RenderMs, WriteMs;
        public int OutputFromOi;
        public int SourceOverrides, IntentOverrides; public fixed byte OutputName[256]; public int OutputFromDefault;
        public int EffectiveThreads, EffectiveBandHeight, StableImageDomain, ImageTileBudget;
        public int ClipX0, ClipY0, ClipX1, ClipY1;
    }
    /// <summary>
    /// Filled by pdfm_planes_desc_get; PlanesDescGet presets StructSize before the call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PlanesDesc {
        public int StructSize;
        public int Width, Height, NPlanes, NProcess; public double XRes, YRes; public int IccLen;
    }

    // ===================== Discovery & loading

    public static string PlatformFileName => OperatingSystem.IsWindows() ? DllFile : LinuxSo;
    /// <summary>
    /// When Candidates searches ancestor directories, this folder name is joined under
    /// tools/engines.
    /// </summary>
    static string DevDirectoryName => OperatingSystem.IsWindows() ? "pdfm-mupdf-1.28.5-win64" : "pdfm-mupdf-1.28.5-linux-x64";

    /// <summary>
    /// The static constructor runs before any static member is used, and the imports are static
    /// members, so the resolver is in place before the first native load. An
    /// InvalidOperationException here leaves the resolver that was already registered in effect.
    /// </summary>
    static PdfmNative() {
        // Register a target-specific resolver for our assembly before any p/invoke is used.
        try { NativeLibrary.SetDllImportResolver(typeof(PdfmNative).Assembly, Resolve); } catch (InvalidOperationException) { /* already set */ }
    }

    // VELVAZA_PDFM_DLL env > app directory > engines/mupdf-native subdir > dev tools/engines.
    public static IEnumerable<string> Candidates() {
        // Candidates is lazy and does not check whether files exist. The environment path is
        // yielded even when missing, and callers filter with File.Exists.
        var env = Environment.GetEnvironmentVariable("VELVAZA_PDFM_DLL");
        if (!string.IsNullOrEmpty(env)) yield return env;
        var file = PlatformFileName;
        var baseDir = AppContext.BaseDirectory;
        yield return Path.Combine(baseDir, file);
        yield return Path.Combine(baseDir, "engines", "mupdf-native", file);
        // This loop climbs from the base directory to the filesystem root and yields only the
        // first dev path that exists, then stops. For example, a base of /a/b/bin checks
        // /a/b/bin/tools/engines/..., then /a/b/tools/..., /a/tools/... and /tools/....
        for (var dir = new DirectoryInfo(baseDir); dir != null; dir = dir.Parent) {
            var candidate = Path.Combine(dir.FullName, "tools", "engines", DevDirectoryName, file);
            if (File.Exists(candidate)) { yield return candidate; break; }
        }
    }
    /// <summary>
    /// FindDll returns the first existing candidate without loading it. It can differ from the path
    /// Resolve actually loaded if an earlier file exists but fails TryLoad.
    /// </summary>
    public static string? FindDll() => Candidates().FirstOrDefault(File.Exists);
    public static string? LoadedLibraryPath { get; private set; }

    /// <summary>
    /// Other library names get 0, which leaves them to the runtime's default search. For our name,
    /// a candidate that exists but cannot be loaded is skipped and the next one is tried.
    /// LoadedLibraryPath is set only on a successful load.
    /// </summary>
    static nint Resolve(string name, System.Reflection.Assembly asm, DllImportSearchPath? path) {
        if (name != Dll) return 0;
        foreach (var candidate in Candidates()) {
            if (!File.Exists(candidate)) continue;
            if (NativeLibrary.TryLoad(candidate, out var handle)) { LoadedLibraryPath = Path.GetFullPath(candidate); return handle; }
        }
        return 0; // System.DllNotFoundException later, by design
    }

    /// <summary>
    /// The first import call triggers Resolve. A missing library, a missing entry point or a wrong
    /// image format each map to false, and so does a library reporting a different ABI number. Any
    /// other exception propagates.
    /// </summary>
    public static bool IsAvailable() {
        try { return pdfm_abi_version() == AbiVersion; }
        catch (Exception ex) when (ex is DllNotFoundException or EntryPointNotFoundException or BadImageFormatException) { return false; }
    }

    /// <summary>
    /// Codes that are not listed, including positive ones, come out as "error N", for example
    /// "error 3".
    /// </summary>
    public static string StatusName(int code) => code switch {
        OK => "ok", E_ARG => "bad argument", E_OPEN => "cannot open document", E_PASSWORD => "password protected",
        E_PAGE => "page error", E_RENDER => "render failed", E_ABORTED => "aborted",
        E_MEMORY => "out of memory", E_IO => "cannot write output", E_PROFILE => "invalid ICC profile",
        E_SMALL => "buffer too small", E_CLIP => "invalid or empty clip rectangle", _ => $"error {code}"
    };

    // ===================== P/Invoke
    public const int AbiVersion = 5;
    /// <summary>
    /// Every failure code is negative and OK is zero, so callers can compare against OK rather than
    /// test for a specific error.
    /// </summary>
    public const int OK = 0, E_ARG = -1, E_OPEN = -2, E_PASSWORD = -3, E_PAGE = -4, E_RENDER = -5, E_ABORTED = -6, E_MEMORY = -7, E_IO = -8, E_PROFILE = -9, E_SMALL = -10, E_CLIP = -11;

    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial int pdfm_abi_version();
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial nint pdfm_mupdf_version();
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial nint pdfm_ctx_new(int icc, int storeMb);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial void pdfm_ctx_free(nint ctx);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial nint pdfm_ctx_error(nint ctx);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial int pdfm_ctx_take_warnings(nint ctx, byte* buf, int cap);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial void pdfm_ctx_trim(nint ctx);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial int pdfm_doc_page_count(nint ctx, nint doc, out int count);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial void pdfm_doc_close(nint ctx, nint doc);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial int pdfm_doc_output_intent(nint ctx, nint doc, out int n, byte* name, int cap);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial int pdfm_page_inks(nint ctx, nint doc, int page, byte* buf, int cap, out int count);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial int pdfm_page_size(nint ctx, nint doc, int page, int box, out float width, out float height);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial int pdfm_render_separations_mem(nint ctx, nint doc, int page, RenderParams* prm, IRect* clip, nint cookie, RenderInfo* info, out nint planes);
    [LibraryImport(Dll, StringMarshalling = StringMarshalling.Utf8), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial int pdfm_render_separations(nint ctx, nint doc, int page, RenderParams* prm, string outPsd, IRect* clip, nint cookie, RenderInfo* info);
    /// <summary>
    /// prm arrives by value, so setting StructSize changes only this copy and the caller's struct
    /// is untouched. A null clip passes a null pointer; otherwise the rectangle is copied to a
    /// local whose address is passed. info is returned even on failure, holding whatever the native
    /// side wrote over the preset StructSize.
    /// </summary>
    public static unsafe int RenderSeparations(nint ctx, nint doc, int page, RenderParams prm, string outPsd, IRect? clip, nint cookie, out RenderInfo info) {
        prm.StructSize = sizeof(RenderParams);
        var ri = new RenderInfo { StructSize = sizeof(RenderInfo) };
        var ct = clip ?? default;
        var st = clip != null ? pdfm_render_separations(ctx, doc, page, &prm, outPsd, &ct, cookie, &ri)
                              : pdfm_render_separations(ctx, doc, page, &prm, outPsd, null, cookie, &ri);
        info = ri;
        return st;
    }
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial nint pdfm_cookie_new();
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial void pdfm_cookie_abort(nint cookie);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial void pdfm_cookie_free(nint cookie);

    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial int pdfm_planes_desc_get(nint planes, PlanesDesc* desc);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial int pdfm_planes_name(nint planes, int i, byte* buf, int cap);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial int pdfm_planes_equivalent(nint planes, int i, ushort* cmyk16);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial int pdfm_planes_icc(nint planes, void* buf, int cap);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial int pdfm_planes_copy(nint planes, byte** dst, int dstStride, int y0, int y1);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial void pdfm_planes_free(nint planes);

    /// <summary>
    /// desc is preset with its StructSize so the native side sees the struct size. It is pinned
    /// with fixed because an out parameter may live on the heap.
    /// </summary>
    public static int PlanesDescGet(PlanesHandle planes, out PlanesDesc desc) {
        desc = new PlanesDesc { StructSize = sizeof(PlanesDesc) };
        fixed (PlanesDesc* p = &desc)
            return pdfm_planes_desc_get(planes.DangerousGetHandle(), p);
    }
    /// <summary>
    /// The name is read up to the first NUL or 256 bytes. On failure name is empty, but the status
    /// is still returned for the caller to check.
    /// </summary>
    public static int PlanesName(PlanesHandle planes, int i, out string name) {
        var buf = stackalloc byte[BoxPrint];
        int st = pdfm_planes_name(planes.DangerousGetHandle(), i, buf, BoxPrint);
        name = st == OK ? Utf8(buf, BoxPrint) : "";
        return st;
    }
    /// <summary>
    /// A four-element array is always allocated and returned, even when the status is not OK, so
    /// its contents are meaningful only on OK.
    /// </summary>
    public static int PlanesEquivalent(PlanesHandle planes, int i, out ushort[] cmyk16) {
        cmyk16 = new ushort[4];
        fixed (ushort* p = cmyk16)
            return pdfm_planes_equivalent(planes.DangerousGetHandle(), i, p);
    }
    /// <summary>
    /// An empty buffer sends a null pointer with capacity 0, so the native call runs without any
    /// destination to write into.
    /// </summary>
    public static int PlanesIcc(PlanesHandle planes, byte[] buf) {
        if (buf.Length == 0) return pdfm_planes_icc(planes.DangerousGetHandle(), null, 0);
        fixed (byte* p = buf)
            return pdfm_planes_icc(planes.DangerousGetHandle(), p, buf.Length);
    }
    /// <summary>
    /// Makes the same copy call as PlanesCopy with a null destination array, passing the stride and
    /// row range through unchanged.
    /// </summary>
    public static int PlanesCopyNull(PlanesHandle planes, int stride, int y0, int y1) =>
        pdfm_planes_copy(planes.DangerousGetHandle(), null, stride, y0, y1);
    /// <summary>
    /// The destination arrays are pinned so the garbage collector cannot move them while native
    /// code writes. The pointer table is on the stack and holds dst.Length entries. The finally
    /// block frees only handles that were allocated, so a failure partway through pinning still
    /// releases the earlier pins.
    /// </summary>
    public static int PlanesCopy(PlanesHandle planes, byte[][] dst, int stride, int y0, int y1) {
        int np = dst.Length;
        var handles = new GCHandle[np];
        try {
            var ptrs = stackalloc byte*[np];
            for (int i = 0; i < np; i++) {
                handles[i] = GCHandle.Alloc(dst[i], GCHandleType.Pinned);
                ptrs[i] = (byte*)handles[i].AddrOfPinnedObject();
            }
            return pdfm_planes_copy(planes.DangerousGetHandle(), ptrs, stride, y0, y1);
        } finally {
            foreach (var h in handles) if (h.IsAllocated) h.Free();
        }
    }

    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static unsafe partial int pdfm_proof_planes(
        byte** planes, int nPlanes, float* equivalents, byte* visible,
        int width, int height, int planeStride,
        void* outputIcc, int outputIccLen,
        void* monitorIcc, int monitorIccLen,
        int intent, int bpc, int paperWhite,
        byte* dst, int dstStride, byte* err, int errCap);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static unsafe partial int pdfm_icc_convert(
        void* srcIcc, int srcLen, int srcLab,
        void* dstIcc, int dstLen, int dstLab,
        int intent, int bpc,
        float* input, float* output, int n,
        byte* err, int errCap);
    [LibraryImport(Dll), UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })] public static partial int pdfm_icc_info(void* icc, int len, out int n, byte* cls, byte* desc, int descCap);

    // ===================== Helpers

    public static string Utf8(nint p) => p == 0 ? "" : (Marshal.PtrToStringUTF8(p) ?? "");
    /// <summary>
    /// Scanning stops at the first NUL or at max, so the buffer needs no terminator within max and
    /// no byte past max is read.
    /// </summary>
    public static string Utf8(byte* p, int max) {
        int n = 0; while (n < max && p[n] != 0) n++;
        return Encoding.UTF8.GetString(p, n);
    }

    // dst: 4 bytes/px. y0/rows: optional vertical slice (band rendering).
    public static unsafe void ProofPlanes(IReadOnlyList<byte[]> planes, ReadOnlySpan<float> equivalents, ReadOnlySpan<bool> visible,
                                          int width, int height,
                                          byte[] outputIcc, byte[] monitorIcc,
                                          int intent, bool bpc, bool paperWhite, byte[] dst, int y0 = 0, int rows = -1) {
        // The default rows of -1 means from y0 to the bottom; for example, height 1000 and y0 200
        // give rows 800.
        if (rows < 0) rows = height - y0;
        if (planes.Count < 4) throw new ArgumentException("need at least C, M, Y, K", nameof(planes));
        if (y0 < 0 || rows < 0 || y0 + rows > height) throw new ArgumentOutOfRangeException(nameof(rows));
        // dst is checked against the full image, not just the band, because the band is written at
        // a byte offset of y0*width*4 into dst.
        if (dst.Length < (long)width * height * 4) throw new ArgumentException("dst too small", nameof(dst));
        // The check comes after validation, so a zero-row band with bad arguments still throws
        // before the early return.
        if (rows == 0) return;
        int np = planes.Count;
        var handles = new GCHandle[np];
        var vis = new byte[np];
        // An empty visible span marks every plane visible. Otherwise planes past its end are
        // hidden; for example, 6 planes with 4 flags leave planes 4 and 5 hidden.
        for (int i = 0; i < np; i++) vis[i] = (byte)((!visible.IsEmpty && (i >= visible.Length || !visible[i])) ? 0 : 1);
        // 4 floats per plane; missing equivalents stay 0.
        var eq = new float[np * 4];
        // Extra equivalents beyond np*4 are dropped. With np 5 the array holds 20 floats, so 12
        // supplied values leave the last 8 at zero.
        equivalents.Slice(0, Math.Min(equivalents.Length, eq.Length)).CopyTo(eq);
        try {
            var ptrs = stackalloc byte*[np];
            for (int i = 0; i < np; i++) {
                // Each plane is one byte per pixel with a stride of width, so it must hold
                // width*height bytes. Its pointer is moved down y0 rows so the native side starts
                // at the band. The check sits inside try so planes pinned earlier are freed on
                // throw.
                if (planes[i].Length < (long)width * height) throw new ArgumentException($"plane {i} too small");
                handles[i] = GCHandle.Alloc(planes[i], GCHandleType.Pinned);
                ptrs[i] = (byte*)handles[i].AddrOfPinnedObject() + (long)y0 * width;
            }
            // Receives native error text, which is read up to the first NUL when building the
            // exception.
            var err = stackalloc byte[BoxPrint];
            fixed (float* eqp = eq)
            fixed (byte* visp = vis)
            fixed (byte* oic = outputIcc)
            fixed (byte* mic = monitorIcc)
            fixed (byte* outp = dst) {
                // Band height is passed as rows and plane stride as width. The output pointer is
                // offset by y0 rows of 4-byte pixels with stride width*4. monitorIcc may be null
                // and then goes as a null pointer with length 0. outputIcc.Length is read
                // directly, so outputIcc must not be null.
                int st = pdfm_proof_planes(ptrs, np, eqp, visp, width, rows, width,
                    oic, outputIcc.Length, mic, monitorIcc != null ? monitorIcc.Length : 0,
                    intent, bpc ? 1 : 0, paperWhite ? 1 : 0,
                    outp + (long)y0 * width * 4, width * 4, err, BoxPrint);
                if (st != OK) throw new InvalidOperationException("proof: " + StatusName(st) + ": " + Utf8(err, BoxPrint));
            }
        } finally {
            foreach (var h in handles) if (h.IsAllocated) h.Free();
        }
    }

    // count colors; output holds count*outChannels floats.
    public static unsafe float[] IccConvert(byte[] srcIcc, bool srcLab, byte[] dstIcc, bool dstLab,
                                            int intent, bool bpc, float[] input, int count, int outChannels) {
        // The native call receives count but not outChannels, so the output size depends on the
        // caller's outChannels; for example, count 3 and outChannels 4 give 12 floats. Null
        // profiles are passed as a null pointer with length 0, and the Lab flags travel alongside
        // them.
        var output = new float[count * outChannels];
        var err = stackalloc byte[BoxPrint];
        int st;
        fixed (byte* s = srcIcc)
        fixed (byte* d = dstIcc)
        fixed (float* i = input)
        fixed (float* o = output)
            st = pdfm_icc_convert(s, srcIcc != null ? srcIcc.Length : 0, srcLab ? 1 : 0, d, dstIcc != null ? dstIcc.Length : 0, dstLab ? 1 : 0, intent, bpc ? 1 : 0, i, o, count, err, BoxPrint);
        if (st != OK) throw new InvalidOperationException("icc convert: " + StatusName(st) + ": " + Utf8(err, BoxPrint));
        return output;
    }

    /// <summary>
    /// Returns null on any non-OK status. The class text is cut at the first NUL within 8 bytes and
    /// the description within 512. icc.Length is read directly, so icc must not be null.
    /// </summary>
    public static unsafe (int N, string Class, string Description)? IccInfo(byte[] icc) {
        var cls = stackalloc byte[8];
        var desc = stackalloc byte[512];
        int st;
        int n;
        fixed (byte* p = icc)
            st = pdfm_icc_info(p, icc.Length, out n, cls, desc, 512);
        return st == OK ? (n, Utf8(cls, 8), Utf8(desc, 512)) : null;
    }
}
