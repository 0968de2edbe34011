/*
 * Wraps a native planes pointer in a SafeHandle so the runtime frees it once through
 * pdfm_planes_free. A zero pointer counts as invalid, and the runtime does not release an invalid
 * handle.
 */
using System.Runtime.InteropServices;

namespace VelvaZa.Color.Native;

public sealed class PlanesHandle : SafeHandle
{
    public PlanesHandle() : base(IntPtr.Zero, ownsHandle: true) { }

    internal PlanesHandle(IntPtr ptr) : base(IntPtr.Zero, ownsHandle: true)
    {
        if (ptr != IntPtr.Zero)
            SetHandle(ptr);
    }

    public override bool IsInvalid => handle == IntPtr.Zero;

    protected override bool ReleaseHandle()
    {
        PdfmNative.pdfm_planes_free(handle);
        return true;
    }
}
