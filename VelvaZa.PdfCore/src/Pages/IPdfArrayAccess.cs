/*
 * Gives indexed access to PDF arrays addressed by uint handles: count, then item by index.
 */
namespace VelvaZa.PdfCore.Pages;

public interface IPdfArrayAccess
{
    int ArrayCount(uint array);
    uint ArrayItem(uint array, int index);
}
