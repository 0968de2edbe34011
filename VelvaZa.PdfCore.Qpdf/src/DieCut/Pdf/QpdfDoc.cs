/*
 * Wraps one native qpdf document handle as typed operations: opening from a file or pinned memory,
 * creating an empty PDF, reading and building objects addressed by uint handles, reading and
 * replacing stream data, and writing to memory or a file. Nearly every native call is followed by
 * Code or Check, which turn qpdf's error state into a DieCutPdfException. A handle of 0 means
 * "absent": Get returns it for missing or null keys, and the traversal and accessor helpers stop
 * on it. Lengths of streams made through this instance are recorded for CheckNewStreamBudget,
 * while CheckWriteStreamBudget walks the object graph to enforce a per-stream limit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using VelvaZa.PdfCore.Editing;
using VelvaZa.PdfCore.Qpdf;
using Q = VelvaZa.DieCut.Pdf.QpdfNative;

namespace VelvaZa.DieCut.Pdf;

/// <summary>Opaque handle wrapper around qpdf_data. All error codes are translated to exceptions.</summary>
internal sealed class QpdfDoc : IDisposable
{
    /// <summary>
    /// Installing the resolver before any instance exists makes the first qpdf call from this type
    /// go through the library search in DieCutQpdfLibrary.
    /// </summary>
    static QpdfDoc() => DieCutQpdfLibrary.EnsureResolver();
    private IntPtr _h;
    private readonly bool _compressNewStreams;
    private readonly int _maximumNewStreamBytes;
    private GCHandle _pinned;
    /// <summary>
    /// Holds the /Length of every stream this instance created or replaced, keyed by object and
    /// generation; writing to the same object again overwrites its entry rather than adding one.
    /// </summary>
    private readonly Dictionary<(int Object, int Generation), int> _createdStreamLengths = new();
    public string Description { get; }
    /// <summary>
    /// Error printing and warnings are turned off on the native side; failures are read back
    /// through qpdf_has_error and qpdf_get_error in Throw instead.
    /// </summary>
    private QpdfDoc(string description, bool compressNewStreams = false, int maximumNewStreamBytes = 32 * 1024 * 1024)
    {
        Description = description;
        _compressNewStreams = compressNewStreams;
        _maximumNewStreamBytes = maximumNewStreamBytes;
        _h = Q.qpdf_init();
        if (_h == IntPtr.Zero) throw new DieCutPdfException("qpdf_init failed");
        Q.qpdf_silence_errors(_h);
        Q.qpdf_set_suppress_warnings(_h, 1);
    }
    /// <summary>
    /// Every accessor goes through Handle, so use after Dispose raises ObjectDisposedException
    /// instead of passing a zero handle to native code.
    /// </summary>
    internal IntPtr Handle => _h == IntPtr.Zero ? throw new ObjectDisposedException(nameof(QpdfDoc)) : _h;

    /// <summary>
    /// Recovery is configured before qpdf_read because it governs how the read treats damaged
    /// files. No password is passed, and on any failure the half-built instance is disposed before
    /// the exception propagates.
    /// </summary>
    public static QpdfDoc Open(string path, bool attemptRecovery = true)
    {
        var d = new QpdfDoc(path);
        try
        {
            Q.qpdf_set_attempt_recovery(d._h, attemptRecovery ? 1 : 0);
            d.Code(Q.qpdf_read(d._h, Z(path), IntPtr.Zero), "read");
            return d;
        }
        catch { d.Dispose(); throw; }
    }
    /// <summary>
    /// The pin is held until Dispose, not just for the read, so the array cannot move while the
    /// native document may still use its address.
    /// </summary>
    public static QpdfDoc OpenMemory(byte[] data, string description)
    {
        var d = new QpdfDoc(description);
        try
        {
            d._pinned = GCHandle.Alloc(data, GCHandleType.Pinned);
            d.Code(Q.qpdf_read_memory(d._h, Z(description), d._pinned.AddrOfPinnedObject(), (ulong)data.Length, IntPtr.Zero), "read");
            return d;
        }
        catch { d.Dispose(); throw; }
    }
    /// <summary>
    /// Only documents created here can compress new streams and set a new-stream byte limit; Open
    /// and OpenMemory get the constructor defaults of no compression and 32 MiB.
    /// </summary>
    public static QpdfDoc CreateEmpty(string description = "<new>", bool compressNewStreams = false, int maximumNewStreamBytes = 32 * 1024 * 1024)
    {
        var d = new QpdfDoc(description, compressNewStreams, maximumNewStreamBytes);
        try { d.Code(Q.qpdf_empty_pdf(d._h), "empty_pdf"); return d; }
        catch { d.Dispose(); throw; }
    }
    /// <summary>
    /// A second call does nothing: the handle is already zero and the pin is checked before it is
    /// freed.
    /// </summary>
    public void Dispose()
    {
        if (_h != IntPtr.Zero) Q.qpdf_cleanup(ref _h);
        _h = IntPtr.Zero;
        if (_pinned.IsAllocated) _pinned.Free();
    }

    /// <summary>
    /// The C API expects NUL-terminated text, so the UTF-8 bytes get one trailing zero byte; "ab"
    /// becomes 61 62 00.
    /// </summary>
    internal static byte[] Z(string s) { var b = System.Text.Encoding.UTF8.GetBytes(s); Array.Resize(ref b, b.Length + 1); return b; }

    /// <summary>qpdf error handling: returning false/0 does NOT always mean an error; check has_error.</summary>
    private void Code(int code, string what)
    {
        // Bit 2 is qpdf's error flag and bit 1 its warning flag, so a return of 1 alone passes;
        // the extra has_error test catches errors that the return code does not report.
        if ((code & 2) != 0 || Q.qpdf_has_error(_h) != 0) Throw(what);
    }
    public void Check(string what = "qpdf") { if (Q.qpdf_has_error(Handle) != 0) Throw(what); }
    private void Throw(string what)
    {
        // The message is prefixed with the operation name, e.g. "read: ..."; when qpdf has no
        // error object, the text falls back to "unknown qpdf error".
        var e = Q.qpdf_get_error(_h);
        string msg = e != IntPtr.Zero ? Marshal.PtrToStringUTF8(Q.qpdf_get_error_full_text(_h, e)) : null;
        throw new DieCutPdfException(what + ": " + (msg ?? "unknown qpdf error"));
    }
    /// <summary>
    /// Runs the native call first, then Check, then returns the value, so each getter below is a
    /// single native call plus an error check.
    /// </summary>
    private T C<T>(T value, string what) { Check(what); return value; }

    public uint Root => C(Q.qpdf_get_root(Handle), "root");
    public uint Trailer => C(Q.qpdf_get_trailer(Handle), "trailer");
    public int PageCount => C(Q.qpdf_get_num_pages(Handle), "num_pages");
    public uint Page(int index) => C(Q.qpdf_get_page_n(Handle, (UIntPtr)index), "page");
    /// <summary>
    /// Releases every object handle held in this document; any uint obtained earlier is invalid
    /// afterwards.
    /// </summary>
    internal void ReleaseObjectHandles() { Q.qpdf_oh_release_all(Handle); Check("release_all"); }
    /// <summary>
    /// The same handle is passed as source and target, so the page must already belong to this
    /// document, for example through CopyForeign; the final 0 appends it at the end.
    /// </summary>
    public void AddPage(uint page) => Code(Q.qpdf_add_page(Handle, Handle, page, 0), "add_page");
    public uint MakeIndirect(uint oh) => C(Q.qpdf_make_indirect_object(Handle, oh), "make_indirect");
    /// <summary>
    /// Copies an object graph from another open document into this one, so the source must not be
    /// disposed before the call returns.
    /// </summary>
    public uint CopyForeign(QpdfDoc from, uint oh) => C(Q.qpdf_oh_copy_foreign_object(Handle, from.Handle, oh), "copy_foreign");
    public void SetInfo(string key, string value) { Q.qpdf_set_info_key(Handle, Z(key), Z(value)); Check("set_info"); }
    /// <summary>In-memory write with compressed streams, no object streams and a minimum PDF version.</summary>
    public byte[] WriteCompatible(string minVersion)
    {
        // qpdf_init_write_memory has to come before the option setters, and the buffer exists only
        // after qpdf_write. The bytes are copied out of qpdf's buffer, which belongs to the
        // handle.
        Code(Q.qpdf_init_write_memory(Handle), "init_write");
        Q.qpdf_set_deterministic_ID(Handle, 1);
        Q.qpdf_set_compress_streams(Handle, 1);
        Q.qpdf_set_object_stream_mode(Handle, (int)QpdfObjectStreamMode.Disable);
        Q.qpdf_set_minimum_pdf_version(Handle, Z(minVersion));
        Code(Q.qpdf_write(Handle), "write");
        int len = (int)Q.qpdf_get_buffer_length(Handle);
        var p = Q.qpdf_get_buffer(Handle);
        var bytes = new byte[len];
        Marshal.Copy(p, bytes, 0, len);
        return bytes;
    }
    /// <summary>New encoded stream: raw data plus /Filter plus /Length.</summary>
    public uint NewEncodedStream(byte[] data, string filter)
    {
        // The size check runs only for documents created with compressNewStreams; with the 32 MiB
        // default, 33,554,433 encoded bytes throw before any native object is made.
        if (_compressNewStreams && data.Length > _maximumNewStreamBytes)
            throw new InvalidDataException("Generated encoded stream exceeds native resource budget");
        var s = C(Q.qpdf_oh_new_stream(Handle), "new_stream");
        // The bytes are stored as given, with /Filter set to the filter name (NewName adds a
        // leading slash if one is missing) and null decode parameters.
        Q.qpdf_oh_replace_stream_data(Handle, s, data, (UIntPtr)data.Length, NewName(filter), NewNull());
        Check("replace_stream_data");
        Set(StreamDict(s), "/Length", NewInt(data.Length));
        // Recording the length lets CheckNewStreamBudget reject oversized generated streams later.
        _createdStreamLengths[ObjGen(s)] = data.Length;
        return s;
    }
    /// <summary>In-memory write with deterministic ID, compressed streams and preserved object streams.</summary>
    public byte[] WriteDeterministic()
    {
        // Same call order as WriteCompatible, but existing object streams are kept and no minimum
        // version is forced.
        Code(Q.qpdf_init_write_memory(Handle), "init_write");
        Q.qpdf_set_deterministic_ID(Handle, 1);
        Q.qpdf_set_compress_streams(Handle, 1);
        Q.qpdf_set_object_stream_mode(Handle, (int)QpdfObjectStreamMode.Preserve);
        Code(Q.qpdf_write(Handle), "write");
        int len = (int)Q.qpdf_get_buffer_length(Handle);
        var p = Q.qpdf_get_buffer(Handle);
        var bytes = new byte[len];
        Marshal.Copy(p, bytes, 0, len);
        return bytes;
    }

    /// <summary>File writer that preserves stream data and object streams.</summary>
    internal void WritePreserving(string path, Action<int> progress, CancellationToken ct)
        => WriteFile(path, minimumVersion: null, progress, ct);

    /// <summary>File writer for generated content: uncompressed, undecoded streams, no object
    /// streams, deterministic ID and a minimum PDF version (optionally with extension level).</summary>
    internal void WriteComposition(string path, string minimumVersion, Action<int> progress, CancellationToken ct, int extensionLevel = 0)
        => WriteFile(path, minimumVersion, progress, ct, extensionLevel);

    /// <summary>
    /// A null minimumVersion selects the preserving profile with object streams kept; any non-null
    /// value selects the composition profile. Both use Preserve stream data mode, so existing
    /// streams keep their current encoding.
    /// </summary>
    private void WriteFile(string path, string minimumVersion, Action<int> progress, CancellationToken ct, int extensionLevel = 0)
    {
        // Cancellation is observed only before the write starts and after it finishes; qpdf_write
        // itself is not interrupted.
        ct.ThrowIfCancellationRequested();
        Code(Q.qpdf_init_write(Handle, Z(path)), "init_write");
        Q.qpdf_set_stream_data_mode(Handle, (int)QpdfStreamDataMode.Preserve);
        Q.qpdf_set_object_stream_mode(Handle, (int)(minimumVersion == null ? QpdfObjectStreamMode.Preserve : QpdfObjectStreamMode.Disable));
        if (minimumVersion != null)
        {
            // Compression off and decode level 0 make generated streams go out exactly as built.
            Q.qpdf_set_compress_streams(Handle, 0);
            Q.qpdf_set_decode_level(Handle, 0);
            Q.qpdf_set_deterministic_ID(Handle, 1);
            // With minimumVersion "1.7" and extensionLevel 3, the output declares 1.7 with
            // extension level 3; a level of 0 or less sets only the version.
            if (extensionLevel > 0)
                Q.qpdf_set_minimum_pdf_version_and_extension(Handle, Z(minimumVersion), extensionLevel);
            else
                Q.qpdf_set_minimum_pdf_version(Handle, Z(minimumVersion));
        }
        // Exceptions from the progress delegate are caught inside the callback so they do not
        // unwind through native qpdf frames; the first one is kept and rethrown after the write.
        Exception progressError = null;
        var callback = new QpdfNative.WriteProgress((percent, _) =>
        {
            try { progress?.Invoke(percent); } catch (Exception ex) { progressError ??= ex; }
        });
        // GC.KeepAlive keeps the delegate reachable until qpdf_write returns, because qpdf holds
        // only a native function pointer to it.
        Q.qpdf_register_progress_reporter(Handle, callback, IntPtr.Zero);
        try { Code(Q.qpdf_write(Handle), "write"); }
        finally { GC.KeepAlive(callback); }
        // An error from qpdf_write takes precedence, because Code throws before this line is
        // reached.
        if (progressError is not null) throw new InvalidOperationException("Write progress callback failed", progressError);
        ct.ThrowIfCancellationRequested();
    }

    /// <summary>
    /// Compares the lengths recorded by NewEncodedStream and ReplaceStreamData with maximum; with a
    /// maximum of 1000, a stream recorded at 1001 bytes throws and 1000 passes.
    /// </summary>
    internal void CheckNewStreamBudget(int maximum)
    {
        if (_createdStreamLengths.Values.Any(length => length > maximum))
            throw new InvalidDataException("Generated stream exceeds the native write-stream budget");
    }

    /// <summary>
    /// Depth-first walk from root, or from the trailer when root is null. It rejects any stream
    /// whose /Length is missing, non-integer, negative or above maxStreamBytes, and any stream that
    /// has /F. Objects already in checkedObjects are skipped, and the ones visited here are added
    /// afterwards, so repeated calls over several roots share that work.
    /// </summary>
    internal void CheckWriteStreamBudget(int maxStreamBytes, CancellationToken ct, uint? root = null, ISet<(int Object, int Generation)>? checkedObjects = null)
    {
        int objects = 0;
        var seen = new HashSet<(int, int)>();
        // The starting handle is released only when it came from Trailer; a root passed in by the
        // caller stays owned by the caller.
        Walk(root ?? Trailer, 0, root is null);
        if (checkedObjects is not null) foreach (var item in seen) checkedObjects.Add(item);
        void Walk(uint handle, int depth, bool release = true)
        {
            // 0 is the absent value from Get and Item, so a missing entry ends that branch.
            if (handle == 0) return;
            try
            {
                ct.ThrowIfCancellationRequested();
                // Nesting deeper than 256, more than 2,000,000 visits, or more than 2,000,000
                // distinct objects across this call and earlier ones all throw, which bounds work
                // on very large or deeply nested graphs.
                if (depth > 256 || ++objects > 2_000_000 || (checkedObjects?.Count ?? 0) + seen.Count > 2_000_000)
                    throw new PdfEditRejectedException("graph-budget", "Object graph traversal budget exceeded");
                // Only indirect objects can be shared or form cycles, so only they are
                // deduplicated; direct objects are walked each time they appear.
                if (IsIndirect(handle) && ((checkedObjects?.Contains(ObjGen(handle)) ?? false) || !seen.Add(ObjGen(handle)))) return;
                // Codes 10, 9 and 8 are stream, dictionary and array, as in PdfObjectType; scalars
                // need no walk.
                int type = TypeCode(handle);
                if (type == 10)
                {
                    uint dict = StreamDict(handle);
                    try
                    {
                        uint length = Get(dict, "/Length");
                        try
                        {
                            // A missing /Length is handle 0, which fails IsInteger and is reported
                            // as "missing"; with maxStreamBytes at 8 MiB, a length of 8,388,609
                            // throws.
                            long declaredLength = IsInteger(length) ? Int(length) : 0;
                            if (!IsInteger(length) || declaredLength < 0 || declaredLength > maxStreamBytes)
                                throw new PdfEditRejectedException("native-stream-budget", $"Stream {ObjGen(handle)} length {(length == 0 ? "missing" : Unparse(length))}: qpdf 12.4.2 buffers individual streams; this operation supports raw streams up to {maxStreamBytes / 1024 / 1024} MiB");
                        }
                        finally
                        {
                            // Each handle fetched here is released once it has been used, so a
                            // large walk does not pile up native handles.
                            if (length != 0) QpdfNative.qpdf_oh_release(Handle, length);
                        }
                        // Get returns nonzero only for a present, non-null /F, so an /F set to
                        // null passes.
                        if (Get(dict, "/F") != 0) throw new PdfEditRejectedException("external-stream", "External streams are not supported by this edit");
                        // Stream dictionary values are walked too, because they can reference
                        // further objects.
                        foreach (var key in Keys(dict)) Walk(Get(dict, key), depth + 1);
                    }
                    finally { QpdfNative.qpdf_oh_release(Handle, dict); }
                }
                else if (type == 9) foreach (var key in Keys(handle)) Walk(Get(handle, key), depth + 1);
                else if (type == 8) { int count = Count(handle); for (int i = 0; i < count; i++) Walk(Item(handle, i), depth + 1); }
            }
            finally
            {
                // Child handles from Get and Item are released once their subtree is done; release
                // is false only for a root passed in by the caller.
                if (release && handle != 0) QpdfNative.qpdf_oh_release(Handle, handle);
            }
        }
    }

    internal bool IsEncrypted => C(Q.qpdf_is_encrypted(Handle), "is_encrypted") != 0;

    /// <summary>
    /// Handle 0 maps to Uninitialized without any native call.
    /// </summary>
    public int TypeCode(uint oh) => oh == 0 ? QpdfDataType.Uninitialized : C(Q.qpdf_oh_get_type_code(Handle, oh), "type");
    /// <summary>
    /// Get relies on this to turn explicit PDF null entries into 0.
    /// </summary>
    public bool IsNull(uint oh) => oh == 0 || TypeCode(oh) <= QpdfDataType.Reserved;
    public bool IsDict(uint oh) => TypeCode(oh) == (int)PdfObjectType.Dictionary;
    public bool IsStream(uint oh) => TypeCode(oh) == (int)PdfObjectType.Stream;
    public bool IsArray(uint oh) => TypeCode(oh) == (int)PdfObjectType.Array;
    public bool IsName(uint oh) => TypeCode(oh) == (int)PdfObjectType.Name;
    public bool IsNumber(uint oh) { int t = TypeCode(oh); return t is (int)PdfObjectType.Integer or (int)PdfObjectType.Real; }
    public bool IsIndirect(uint oh) => C(Q.qpdf_oh_is_indirect(Handle, oh), "is_indirect") != 0;
    /// <summary>
    /// Makes two native calls, each error-checked; the pair is the key used by the stream length
    /// map and the traversal sets.
    /// </summary>
    public (int Object, int Generation) ObjGen(uint oh) => (C(Q.qpdf_oh_get_object_id(Handle, oh), "objid"), C(Q.qpdf_oh_get_generation(Handle, oh), "gen"));
    public double Num(uint oh) => C(Q.qpdf_oh_get_numeric_value(Handle, oh), "numeric");
    public long Int(uint oh) => C(Q.qpdf_oh_get_int_value(Handle, oh), "int");
    /// <summary>
    /// A null native pointer becomes an empty string, not null.
    /// </summary>
    public string Name(uint oh) => C(Marshal.PtrToStringUTF8(Q.qpdf_oh_get_name(Handle, oh)) ?? "", "name");
    public string Utf8(uint oh) => C(Marshal.PtrToStringUTF8(Q.qpdf_oh_get_utf8_value(Handle, oh)) ?? "", "utf8");
    /// <summary>
    /// Bytes are copied as they are, with no text decoding; a zero length returns an empty array
    /// without reading the pointer.
    /// </summary>
    public byte[] StringBytes(uint oh) { var p = Q.qpdf_oh_get_binary_string_value(Handle, oh, out var len); Check("string"); var b = new byte[(int)len]; if (len > UIntPtr.Zero) Marshal.Copy(p, b, 0, (int)len); return b; }
    public string PdfVersion => C(Marshal.PtrToStringUTF8(Q.qpdf_get_pdf_version(Handle)) ?? "", "version");

    // ---------------- Object accessors ----------------
    public bool IsString(uint oh) => TypeCode(oh) == (int)PdfObjectType.String;
    public bool IsBool(uint oh) => TypeCode(oh) == (int)PdfObjectType.Boolean;
    public bool IsInteger(uint oh) => TypeCode(oh) == (int)PdfObjectType.Integer;
    public bool Bool(uint oh) => C(Q.qpdf_oh_get_bool_value(Handle, oh), "bool") != 0;
    /// <summary>Regenerates PDF syntax for a value.</summary>
    public string Unparse(uint oh) => C(Marshal.PtrToStringUTF8(Q.qpdf_oh_unparse(Handle, oh)) ?? "", "unparse");
    public int Count(uint arr) => C(Q.qpdf_oh_get_array_n_items(Handle, arr), "array_n");
    public uint Item(uint arr, int i) => C(Q.qpdf_oh_get_array_item(Handle, arr, i), "array_item");
    /// <summary>
    /// Lazy: the count is read when enumeration starts, and each item is fetched as it is reached.
    /// </summary>
    public IEnumerable<uint> Items(uint arr) { int n = Count(arr); for (int i = 0; i < n; i++) yield return Item(arr, i); }
    /// <summary>List of dict keys as PDF names.</summary>
    public List<string> Keys(uint dict)
    {
        var list = new List<string>();
        // The native key iterator belongs to the document handle and has no separate iterator
        // object, so the keys are collected eagerly before any nested Keys call can restart it.
        Q.qpdf_oh_begin_dict_key_iter(Handle, dict);
        Check("dict_iter");
        while (Q.qpdf_oh_dict_more_keys(Handle) != 0) list.Add(Marshal.PtrToStringUTF8(Q.qpdf_oh_dict_next_key(Handle)) ?? "");
        Check("dict_iter");
        return list;
    }
    public bool HasKey(uint dict, string key) => C(Q.qpdf_oh_has_key(Handle, dict, Z(key)), "has_key") != 0;
    public uint Get(uint dict, string key)
    {
        // HasKey is checked first so a missing key returns 0 without a fetch; a present null also
        // returns 0, so callers cannot tell the two apart.
        if (!HasKey(dict, key)) return 0;
        var v = C(Q.qpdf_oh_get_key(Handle, dict, Z(key)), "get_key");
        // PDF null entries are treated like missing keys.
        return IsNull(v) ? 0 : v;
    }
    /// <summary>
    /// The key appears in the error text, e.g. "replace_key /Length: ...".
    /// </summary>
    public void Set(uint dict, string key, uint value) { Q.qpdf_oh_replace_key(Handle, dict, Z(key), value); Check("replace_key " + key); }
    public void Remove(uint dict, string key) { Q.qpdf_oh_remove_key(Handle, dict, Z(key)); Check("remove_key " + key); }
    public uint StreamDict(uint stream) => C(Q.qpdf_oh_get_dict(Handle, stream), "stream_dict");
    /// <summary>
    /// Returns the dictionary to look keys up in: a stream's own dictionary, the dictionary itself,
    /// or 0 for any other type.
    /// </summary>
    public uint DictOf(uint oh) => IsStream(oh) ? StreamDict(oh) : IsDict(oh) ? oh : 0;

    // ---------------- Constructor ----------------
    public uint NewNull() => C(Q.qpdf_oh_new_null(Handle), "new_null");
    public uint NewBool(bool v) => C(Q.qpdf_oh_new_bool(Handle, v ? 1 : 0), "new_bool");
    public uint NewInt(long v) => C(Q.qpdf_oh_new_integer(Handle, v), "new_int");
    /// <summary>Real from its decimal text.</summary>
    public uint NewRealText(string text) => C(Q.qpdf_oh_new_real_from_string(Handle, Z(text)), "new_real");
    /// <summary>
    /// Whole values below 1e15 in magnitude become integers, so 3.0 becomes 3, while 2.5 becomes a
    /// real written as "2.5"; 1e15 itself takes the real path.
    /// </summary>
    public uint NewNumber(double v) => v == Math.Floor(v) && Math.Abs(v) < 1e15 ? NewInt((long)v) : NewRealText(VelvaZa.PdfCore.Qpdf.PdfNumberText.Format(v));
    /// <summary>
    /// Unlike NewNumber, this always makes a real, even for whole values.
    /// </summary>
    public uint NewReal(double v) => C(Q.qpdf_oh_new_real_from_double(Handle, v, 0), "new_real");
    public uint RealArray(params double[] values) => NewArray(values.Select(NewReal).ToList());
    /// <summary>
    /// The slash is added only when absent, so "Filter" and "/Filter" give the same name.
    /// </summary>
    public uint NewName(string name) => C(Q.qpdf_oh_new_name(Handle, Z(name.StartsWith('/') ? name : "/" + name)), "new_name");
    /// <summary>
    /// Latin-1 turns each char up to U+00FF into exactly one byte.
    /// </summary>
    public uint NewString(string s) => NewBinaryString(System.Text.Encoding.Latin1.GetBytes(s));
    public uint NewBinaryString(byte[] b) => C(Q.qpdf_oh_new_binary_string(Handle, b, (UIntPtr)b.Length), "new_string");
    public uint NewArray() => C(Q.qpdf_oh_new_array(Handle), "new_array");
    public uint NewDict() => C(Q.qpdf_oh_new_dictionary(Handle), "new_dict");
    public void Append(uint arr, uint item) { Q.qpdf_oh_append_item(Handle, arr, item); Check("append"); }
    public uint NewArray(IEnumerable<uint> items) { uint a = NewArray(); foreach (var it in items) Append(a, it); return a; }
    public uint NumberArray(params double[] values) => NewArray(values.Select(NewNumber).ToList());
    /// <summary>New stream with raw data and /Length; compressed when compression of new streams is enabled.</summary>
    public uint NewStream(byte[] data)
    {
        // With compression on, data goes through NewCompressedStream and is stored with
        // /FlateDecode; otherwise the raw bytes are stored without a filter.
        if (_compressNewStreams) return NewCompressedStream(data);
        uint s = C(Q.qpdf_oh_new_stream(Handle), "new_stream");
        ReplaceStreamData(s, data);
        return s;
    }
    internal uint NewCompressedStream(byte[] data)
    {
        // This checks the uncompressed input; NewEncodedStream then checks the compressed bytes
        // against the same limit.
        if (data.Length > _maximumNewStreamBytes) throw new InvalidDataException("Generated stream exceeds native resource budget before compression");
        using var ms = new MemoryStream();
        // The inner using disposes the ZLibStream before ToArray, so the final deflate block and
        // checksum are flushed; leaveOpen keeps ms readable.
        using (var z = new ZLibStream(ms, CompressionLevel.Optimal, leaveOpen: true)) z.Write(data);
        return NewEncodedStream(ms.ToArray(), "/FlateDecode");
    }
    public void ReplaceStreamData(uint stream, byte[] data)
    {
        // Null filter and decode parameters mark the data as unfiltered; /Length is then set to
        // the raw byte count and recorded for the budget check.
        Q.qpdf_oh_replace_stream_data(Handle, stream, data, (UIntPtr)data.Length, NewNull(), NewNull());
        Check("replace_stream_data");
        Set(StreamDict(stream), "/Length", NewInt(data.Length));
        _createdStreamLengths[ObjGen(stream)] = data.Length;
    }
    /// <summary>Shallow copy (new dict referring to the same values).</summary>
    public uint ShallowCopyDict(uint dict)
    {
        // Only top-level entries are copied, and values are the same handles, so nested objects
        // are shared with the original; null entries come back from Get as 0 and are written as
        // explicit nulls.
        uint d = NewDict();
        foreach (var k in Keys(dict)) { uint v = Get(dict, k); Set(d, k, v != 0 ? v : NewNull()); }
        return d;
    }
    /// <summary>Stream data decoded up to decodeLevel. With requireDecoded, a stream that has a
    /// /Filter but was not decoded throws instead of returning raw bytes.</summary>
    public byte[] StreamData(uint stream, int decodeLevel = 2, bool requireDecoded = false, int maxBytes = int.MaxValue)
    {
        // filtersApplied tells whether qpdf actually decoded the data, which the requireDecoded
        // check below relies on.
        int result = Q.qpdf_oh_get_stream_data(Handle, stream, decodeLevel, out int filtersApplied,
            out IntPtr buf, out UIntPtr len);
        try
        {
            // The status is checked inside try so the native buffer is freed even when this or the
            // budget check throws.
            Code(result, "stream_data");
            // With maxBytes at 1024, a 1025-byte result throws before any managed array is
            // allocated.
            if (len > (UIntPtr)maxBytes) throw new InvalidDataException("Decoded stream exceeds managed byte budget");
            var data = new byte[checked((int)len)];
            if (len > UIntPtr.Zero) Marshal.Copy(buf, data, 0, data.Length);
            // Only a stream that has a /Filter but had no filter applied trips this; an unfiltered
            // stream returns its raw bytes.
            if (requireDecoded && filtersApplied == 0 && Get(StreamDict(stream), "/Filter") != 0)
                throw new DieCutPdfException("Content stream filter could not be decoded; raw bytes must not be interpreted as operators");
            return data;
        }
        finally { if (buf != IntPtr.Zero) Q.FreeBuffer(ref buf); }
    }

    /// <summary>
    /// Looks at qpdf's warning queue without draining it.
    /// </summary>
    internal bool HasPendingWarnings => Q.qpdf_more_warnings(Handle) != 0;
    internal Action<string> WarningObserver { get; set; }
    internal IReadOnlyList<string> TakeWarnings()
    {
        var warnings = new List<string>();
        // At most 1000 warnings are taken per call; the rest stay queued, and HasPendingWarnings
        // shows that.
        while (warnings.Count < 1000 && Q.qpdf_more_warnings(Handle) != 0)
        {
            IntPtr error = Q.qpdf_next_warning(Handle);
            string message = Marshal.PtrToStringUTF8(Q.qpdf_get_error_full_text(Handle, error)) ?? "qpdf warning";
            warnings.Add(message);
            WarningObserver?.Invoke(message);
        }
        return warnings;
    }

    /// <summary>Decoded content of a page's /Contents.</summary>
    public byte[] PageContent(uint page, int maxBytes = int.MaxValue)
    {
        // qpdf returns the page's decoded content as one buffer; TakeBuffer copies and frees it.
        Code(Q.qpdf_oh_get_page_content_data(Handle, page, out IntPtr buf, out UIntPtr len), "page_content");
        return TakeBuffer(buf, len, maxBytes);
    }
    private static byte[] TakeBuffer(IntPtr buf, UIntPtr len, int maxBytes)
    {
        // The native buffer is freed on every path, including the budget exception.
        try
        {
            if (len > (UIntPtr)maxBytes) throw new InvalidDataException("Decoded page content exceeds managed byte budget");
            var data = new byte[checked((int)len)];
            if (len > UIntPtr.Zero) Marshal.Copy(buf, data, 0, data.Length);
            return data;
        }
        finally { if (buf != IntPtr.Zero) Q.FreeBuffer(ref buf); }
    }

    /// <summary>Attribute inherited through page tree (MediaBox, CropBox, Rotate), cycle-safe.</summary>
    public uint Inherited(uint page, string key)
    {
        var seen = new HashSet<(int, int)>();
        uint o = page;
        // Climbs /Parent links and returns the first non-null value; it stops with 0 at a
        // non-dictionary, at an indirect node already seen, or after 64 levels.
        for (int guard = 0; o != 0 && guard < 64; o = Get(o, "/Parent"), guard++)
        {
            // && binds tighter than ||, so only indirect nodes are checked for repeats.
            if (!IsDict(o) || IsIndirect(o) && !seen.Add(ObjGen(o))) break;
            uint v = Get(o, key);
            if (v != 0) return v;
        }
        return 0;
    }
    /// <summary>Rect array as normalized (x0,y0,x1,y1).</summary>
    public (double L, double B, double R, double T)? Box(uint arr)
    {
        // Only a four-element array of numbers counts as a box; any other shape returns null
        // instead of throwing.
        if (arr == 0 || !IsArray(arr) || Count(arr) != 4) return null;
        var v = new double[4];
        for (int i = 0; i < 4; i++) { uint n = Item(arr, i); if (!IsNumber(n)) return null; v[i] = Num(n); }
        // Corners are ordered per axis, so [100 200 0 50] gives (0, 50, 100, 200).
        return (Math.Min(v[0], v[2]), Math.Min(v[1], v[3]), Math.Max(v[0], v[2]), Math.Max(v[1], v[3]));
    }
}
