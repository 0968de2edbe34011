/*
 * Declares P/Invoke bindings to the native qpdf C library, plus one helper that frees buffers the
 * library returns. Every call is keyed by an instance pointer from qpdf_init and released with
 * qpdf_cleanup, and PDF objects inside an instance are uint handles that stay valid until released
 * one at a time or all at once. Input comes first (qpdf_read, qpdf_read_memory or qpdf_empty_pdf),
 * then object queries and edits, then output: an init_write call, option setters, qpdf_write and,
 * for memory output, the buffer getters.
 */
namespace VelvaZa.DieCut.Pdf;

using System.Runtime.InteropServices;

internal static class QpdfNative
{
    /// <summary>
    /// The .NET runtime probes this bare name with platform prefixes and suffixes, so the same
    /// binding loads the library on each OS.
    /// </summary>
    internal const string Lib = "qpdf";
    /// <summary>
    /// These type codes are compared against qpdf_oh_get_type_code results; codes 0 and 1 have no
    /// constant here, so such a result matches none of them.
    /// </summary>
    internal const int OtNull = 2, OtBoolean = 3, OtInteger = 4, OtReal = 5, OtString = 6,
        OtName = 7, OtArray = 8, OtDictionary = 9, OtStream = 10;
    /// <summary>
    /// Decode levels are ordered: each higher value decodes more stream filters, and the same
    /// values go to qpdf_set_decode_level and to the decodeLevel argument of
    /// qpdf_oh_get_stream_data.
    /// </summary>
    internal const int DlNone = 0, DlGeneralized = 1, DlSpecialized = 2, DlAll = 3;
    internal const int ObjStreamDisable = 0, ObjStreamPreserve = 1, ObjStreamGenerate = 2;

    [DllImport(Lib)]
    internal static extern nint qpdf_get_qpdf_version();

    [DllImport(Lib)]
    internal static extern nint qpdf_init();

    /// <summary>
    /// Passed by ref because the C function takes a pointer to the handle, which lets it clear the
    /// caller's variable.
    /// </summary>
    [DllImport(Lib)]
    internal static extern void qpdf_cleanup(ref nint qpdf);

    [DllImport(Lib)]
    internal static extern void qpdf_silence_errors(nint qpdf);

    [DllImport(Lib)]
    internal static extern int qpdf_has_error(nint qpdf);

    [DllImport(Lib)]
    internal static extern nint qpdf_get_error(nint qpdf);

    [DllImport(Lib)]
    internal static extern int qpdf_more_warnings(nint qpdf);

    [DllImport(Lib)]
    internal static extern nint qpdf_next_warning(nint qpdf);

    /// <summary>
    /// The second argument is an error handle taken from qpdf_get_error or qpdf_next_warning.
    /// </summary>
    [DllImport(Lib)]
    internal static extern nint qpdf_get_error_full_text(nint qpdf, nint e);

    [DllImport(Lib)]
    internal static extern void qpdf_set_suppress_warnings(nint qpdf, int value);

    [DllImport(Lib)]
    internal static extern void qpdf_set_attempt_recovery(nint qpdf, int value);

    [DllImport(Lib)]
    internal static extern void qpdf_oh_release(nint qpdf, uint handle);

    /// <summary>
    /// String arguments typed byte[] bypass string marshalling: the C side reads until a zero byte,
    /// so callers must pass already-encoded bytes that end in 0.
    /// </summary>
    [DllImport(Lib)]
    internal static extern int qpdf_read(nint qpdf, byte[] filename, nint password);

    [DllImport(Lib)]
    internal static extern int qpdf_read_memory(nint qpdf, byte[] description, nint buffer, ulong size, nint password);

    [DllImport(Lib)]
    internal static extern int qpdf_empty_pdf(nint qpdf);

    [DllImport(Lib)]
    internal static extern int qpdf_init_write(nint qpdf, byte[] filename);

    [DllImport(Lib)]
    internal static extern int qpdf_is_encrypted(nint qpdf);

    [DllImport(Lib)]
    internal static extern void qpdf_set_stream_data_mode(nint qpdf, int mode);

    /// <summary>
    /// Cdecl matches the C callback type, and the caller must keep this delegate instance
    /// referenced while it is registered, because the function pointer handed to native code does
    /// not keep it alive.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void WriteProgress(int percent, nint data);

    [DllImport(Lib)]
    internal static extern void qpdf_register_progress_reporter(nint qpdf, WriteProgress callback, nint data);

    [DllImport(Lib)]
    internal static extern int qpdf_init_write_memory(nint qpdf);

    /// <summary>
    /// Only meaningful after qpdf_init_write_memory and a successful qpdf_write; nuint matches the
    /// native size_t.
    /// </summary>
    [DllImport(Lib)]
    internal static extern nuint qpdf_get_buffer_length(nint qpdf);

    [DllImport(Lib)]
    internal static extern nint qpdf_get_buffer(nint qpdf);

    [DllImport(Lib)]
    internal static extern void qpdf_set_object_stream_mode(nint qpdf, int mode);

    [DllImport(Lib)]
    internal static extern void qpdf_set_decode_level(nint qpdf, int level);

    [DllImport(Lib)]
    internal static extern void qpdf_set_compress_streams(nint qpdf, int value);

    [DllImport(Lib)]
    internal static extern void qpdf_set_deterministic_ID(nint qpdf, int value);

    [DllImport(Lib)]
    internal static extern int qpdf_write(nint qpdf);

    /// <summary>
    /// The version is text such as "1.7", encoded and zero-terminated like the other byte[]
    /// strings.
    /// </summary>
    [DllImport(Lib)]
    internal static extern void qpdf_set_minimum_pdf_version(nint qpdf, byte[] version);

    [DllImport(Lib)]
    internal static extern void qpdf_set_minimum_pdf_version_and_extension(nint qpdf, byte[] version, int level);

    [DllImport(Lib)]
    internal static extern void qpdf_force_pdf_version(nint qpdf, byte[] version);

    [DllImport(Lib)]
    internal static extern void qpdf_set_info_key(nint qpdf, byte[] key, byte[] value);

    [DllImport(Lib)]
    internal static extern uint qpdf_get_trailer(nint qpdf);

    [DllImport(Lib)]
    internal static extern uint qpdf_get_root(nint qpdf);

    [DllImport(Lib)]
    internal static extern int qpdf_get_num_pages(nint qpdf);

    /// <summary>
    /// The index is zero-based and typed nuint to match size_t.
    /// </summary>
    [DllImport(Lib)]
    internal static extern uint qpdf_get_page_n(nint qpdf, nuint n);

    /// <summary>
    /// newpage is a handle that belongs to newpageQpdf, and a nonzero first inserts the page at the
    /// front instead of the end.
    /// </summary>
    [DllImport(Lib)]
    internal static extern int qpdf_add_page(nint qpdf, nint newpageQpdf, uint newpage, int first);

    [DllImport(Lib)]
    internal static extern uint qpdf_make_indirect_object(nint qpdf, uint oh);

    [DllImport(Lib)]
    internal static extern void qpdf_oh_release_all(nint qpdf);

    [DllImport(Lib)]
    internal static extern int qpdf_oh_get_type_code(nint qpdf, uint oh);

    [DllImport(Lib)]
    internal static extern int qpdf_oh_is_indirect(nint qpdf, uint oh);

    [DllImport(Lib)]
    internal static extern int qpdf_oh_get_object_id(nint qpdf, uint oh);

    [DllImport(Lib)]
    internal static extern int qpdf_oh_get_generation(nint qpdf, uint oh);

    [DllImport(Lib)]
    internal static extern double qpdf_oh_get_numeric_value(nint qpdf, uint oh);

    [DllImport(Lib)]
    internal static extern long qpdf_oh_get_int_value(nint qpdf, uint oh);

    [DllImport(Lib)]
    internal static extern int qpdf_oh_get_bool_value(nint qpdf, uint oh);

    [DllImport(Lib)]
    internal static extern nint qpdf_oh_get_name(nint qpdf, uint oh);

    [DllImport(Lib)]
    internal static extern nint qpdf_oh_get_utf8_value(nint qpdf, uint oh);

    [DllImport(Lib)]
    internal static extern nint qpdf_oh_unparse(nint qpdf, uint oh);

    /// <summary>
    /// Binary strings can hold zero bytes, so their length comes back separately rather than from a
    /// terminator.
    /// </summary>
    [DllImport(Lib)]
    internal static extern nint qpdf_oh_get_binary_string_value(nint qpdf, uint oh, out nuint length);

    [DllImport(Lib)]
    internal static extern nint qpdf_get_pdf_version(nint qpdf);

    [DllImport(Lib)]
    internal static extern nuint qpdf_get_last_string_length(nint qpdf);

    [DllImport(Lib)]
    internal static extern int qpdf_oh_get_array_n_items(nint qpdf, uint oh);

    [DllImport(Lib)]
    internal static extern uint qpdf_oh_get_array_item(nint qpdf, uint oh, int n);

    [DllImport(Lib)]
    internal static extern void qpdf_oh_append_item(nint qpdf, uint oh, uint item);

    /// <summary>
    /// Iteration state lives in the instance, not in the dictionary, since the next two calls take
    /// only the instance: begin, then loop qpdf_oh_dict_more_keys and qpdf_oh_dict_next_key, one
    /// dictionary at a time per instance.
    /// </summary>
    [DllImport(Lib)]
    internal static extern void qpdf_oh_begin_dict_key_iter(nint qpdf, uint dict);

    [DllImport(Lib)]
    internal static extern int qpdf_oh_dict_more_keys(nint qpdf);

    [DllImport(Lib)]
    internal static extern nint qpdf_oh_dict_next_key(nint qpdf);

    /// <summary>
    /// Keys are PDF names with their leading slash, for example "/Type".
    /// </summary>
    [DllImport(Lib)]
    internal static extern int qpdf_oh_has_key(nint qpdf, uint oh, byte[] key);

    [DllImport(Lib)]
    internal static extern uint qpdf_oh_get_key(nint qpdf, uint oh, byte[] key);

    [DllImport(Lib)]
    internal static extern void qpdf_oh_replace_key(nint qpdf, uint oh, byte[] key, uint item);

    [DllImport(Lib)]
    internal static extern void qpdf_oh_remove_key(nint qpdf, uint oh, byte[] key);

    [DllImport(Lib)]
    internal static extern uint qpdf_oh_get_dict(nint qpdf, uint oh);

    [DllImport(Lib)]
    internal static extern uint qpdf_oh_new_null(nint qpdf);

    [DllImport(Lib)]
    internal static extern uint qpdf_oh_new_bool(nint qpdf, int value);

    [DllImport(Lib)]
    internal static extern uint qpdf_oh_new_integer(nint qpdf, long value);

    [DllImport(Lib)]
    internal static extern uint qpdf_oh_new_real_from_string(nint qpdf, byte[] value);

    [DllImport(Lib)]
    internal static extern uint qpdf_oh_new_real_from_double(nint qpdf, double value, int decimalPlaces);

    [DllImport(Lib)]
    internal static extern uint qpdf_oh_new_name(nint qpdf, byte[] name);

    /// <summary>
    /// The explicit length lets the string contain zero bytes.
    /// </summary>
    [DllImport(Lib)]
    internal static extern uint qpdf_oh_new_binary_string(nint qpdf, byte[] str, nuint length);

    [DllImport(Lib)]
    internal static extern uint qpdf_oh_new_array(nint qpdf);

    [DllImport(Lib)]
    internal static extern uint qpdf_oh_new_dictionary(nint qpdf);

    [DllImport(Lib)]
    internal static extern uint qpdf_oh_new_stream(nint qpdf);

    [DllImport(Lib)]
    internal static extern uint qpdf_oh_copy_foreign_object(nint qpdf, nint otherQpdf, uint foreignOh);

    /// <summary>
    /// On success bufp and len describe a native buffer the caller owns and must release through
    /// FreeBuffer.
    /// </summary>
    [DllImport(Lib)]
    internal static extern int qpdf_oh_get_stream_data(nint qpdf, uint oh, int decodeLevel,
        out int filtered, out nint bufp, out nuint len);

    [DllImport(Lib)]
    internal static extern int qpdf_oh_get_page_content_data(nint qpdf, uint pageOh,
        out nint bufp, out nuint len);

    [DllImport(Lib)]
    internal static extern void qpdf_oh_free_buffer(ref nint bufp);

    // qpdf 11 has no qpdf_oh_free_buffer: its header says those buffers are malloc'ed and freed by the caller.
    static bool _noFreeBuffer;
    /// <summary>
    /// The first call tries the native free; because P/Invoke binds on first use, a missing export
    /// surfaces here as EntryPointNotFoundException, and from then on the flag routes every call to
    /// the C-runtime free.
    /// </summary>
    internal static unsafe void FreeBuffer(ref nint bufp)
    {
        if (!_noFreeBuffer)
            try { qpdf_oh_free_buffer(ref bufp); return; } catch (EntryPointNotFoundException) { _noFreeBuffer = true; }
        // Zeroing bufp makes a repeated call pass a null pointer, which NativeMemory.Free ignores.
        NativeMemory.Free((void*)bufp); bufp = 0;
    }

    /// <summary>
    /// filter and decodeParms are object handles written into the stream dictionary alongside the
    /// new data.
    /// </summary>
    [DllImport(Lib)]
    internal static extern void qpdf_oh_replace_stream_data(nint qpdf, uint oh, byte[] buf, nuint len,
        uint filter, uint decodeParms);
}
