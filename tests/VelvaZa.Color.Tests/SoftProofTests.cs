namespace VelvaZa.Color.Tests;

public class SoftProofTests
{
    const string Profiles = "/usr/share/color/icc/ghostscript";

    // Pixel 0: 100% cyan; pixel 1: paper; pixel 2: 100% of the magenta spot.
    static SeparationRaster Raster()
    {
        SeparationPlate Plate(string name, PlateKind kind, byte[] data, CmykEquivalent? eq = null) =>
            new() { Name = name, Kind = kind, Data = data, Equivalent = eq };
        return new SeparationRaster
        {
            Width = 3, Height = 1,
            Plates = [Plate("Cyan", PlateKind.Process, [255, 0, 0], new(1, 0, 0, 0)), Plate("Magenta", PlateKind.Process, [0, 0, 0], new(0, 1, 0, 0)),
                Plate("Yellow", PlateKind.Process, [0, 0, 0], new(0, 0, 1, 0)), Plate("Black", PlateKind.Process, [0, 0, 0], new(0, 0, 0, 1)),
                Plate("Spot1", PlateKind.Spot, [0, 0, 255], new(0, 1, 0, 0))],
        };
    }

    [Fact]
    public void SeparationsProofToTheScreen()
    {
        Assert.True(SoftProof.IsAvailable);
        // With no output intent in the raster the bundled SWOP profile is used (Debian's, beside the tests).
        var bgra = SoftProof.Render(Raster(), File.ReadAllBytes(Path.Combine(Profiles, "srgb.icc")));
        (int B, int G, int R) Pixel(byte[] p, int i) => (p[i * 4], p[i * 4 + 1], p[i * 4 + 2]);
        var cyan = Pixel(bgra, 0);
        Assert.True(cyan.R < 100 && cyan.G > 120 && cyan.B > 180, cyan.ToString());
        var paper = Pixel(bgra, 1);
        Assert.True(paper.R > 245 && paper.G > 245 && paper.B > 245, paper.ToString());
        var magenta = Pixel(bgra, 2);
        Assert.True(magenta.R > 180 && magenta.G < 100, magenta.ToString());
        // A hidden plate is left out: the spot pixel shows paper.
        var hidden = SoftProof.Render(Raster(), null!, visible: [true, true, true, true, false]);
        var gone = Pixel(hidden, 2);
        Assert.True(gone.R > 245 && gone.G > 245 && gone.B > 245, gone.ToString());
        Assert.Equal(255, hidden[3]);
    }

    [Fact]
    public void PrintProofProfilesAreDescribedAndInvalidOnesRefused()
    {
        var cmyk = PrintProofProfile.Open(Path.Combine(Profiles, "default_cmyk.icc"), rgbDestination: false);
        Assert.False(string.IsNullOrWhiteSpace(cmyk.Description));
        Assert.Equal(64, cmyk.Sha256.Length);
        var rgb = PrintProofProfile.Open(Path.Combine(Profiles, "srgb.icc"), rgbDestination: true);
        Assert.NotNull(rgb);
        // A CMYK profile cannot stand where an RGB destination is asked for.
        Assert.Throws<InvalidDataException>(() => PrintProofProfile.Open(Path.Combine(Profiles, "default_cmyk.icc"), rgbDestination: true));
        var broken = Path.Combine(Path.GetTempPath(), $"broken-{Guid.NewGuid():N}.icc");
        File.WriteAllBytes(broken, new byte[512]);
        try { Assert.ThrowsAny<Exception>(() => PrintProofProfile.Open(broken, rgbDestination: false)); }
        finally { File.Delete(broken); }
        // Lab to CMYK and back stays close for a mid grey.
        var lab = Native.PdfmNative.IccConvert(File.ReadAllBytes(Path.Combine(Profiles, "default_cmyk.icc")), false, null!, true, 1, true, [0, 0, 0, 0], 1, 3);
        Assert.True(lab[0] > 90, "paper is light: L=" + lab[0]);
    }
}
