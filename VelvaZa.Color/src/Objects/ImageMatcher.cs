using VelvaZa.Core.Model;

namespace VelvaZa.Color.Objects;

/// <summary>
/// Ordnet die im Inhaltsstrom tatsaechlich gezeichneten Bilder und Bildmasken eindeutig den
/// aufgezaehlten <see cref="ImageInfo"/>-Eintraegen zu: greedy in Paint-Reihenfolge, ueber
/// Pixelbreite/-hoehe und (bei /ImageMask) die 1-bit-Eigenschaft.
/// </summary>
public static class ImageMatcher {

	/// <summary>
	/// Returns one entry per image: an index into po.Objects, or -1. Each painted object is
	/// assigned to at most one image.
	/// </summary>
	public static int[] Match(IReadOnlyList<ImageInfo> images, PageObjects po) {

		var cand = new List<int>();
		for (int m = 0; m < po.Objects.Count; m++) {
			if (po.Objects[m].Kind is PaintKind.Image or PaintKind.ImageMask)
				cand.Add(m);
		}
		bool[] used = new bool[cand.Count];
		var pairs = new int[images.Count];
		int nextIdx = 0;
		for (int i = 0; i < images.Count; i++) {
			var im = images[i];
			int best = -1;
			// Erst in Paint-Reihenfolge nach vorn suchen, dann neu von vorn beginnen statt zu bailen.
			for (int pass = 0; pass < 2 && best < 0; pass++) {
				for (int k = pass == 0 ? nextIdx : 0; k < cand.Count; k++) {
					if (used[k])
						continue;
					var o = po.Objects[cand[k]];
					bool isMask = o.Kind == PaintKind.ImageMask;
					// Pixel dimensions must match exactly.
					if (o.ImageWidth != im.PixelWidth || o.ImageHeight != im.PixelHeight)
						continue;
					// Bildmaske braucht die 1-bit-Traversal-Daten; ein Graustufen-Sample
					// kann nicht als /ImageMask gelten.
					if (isMask && !im.IsImageMask && !im.IsOneBit)
						continue;
					best = k;
					break;
				}
			}
			if (best >= 0) {
				used[best] = true;
				// The forward search for the next image resumes after this match, even when it was
				// found on the wrap-around pass.
				nextIdx = best + 1;
				pairs[i] = cand[best];
			} else
				pairs[i] = -1;
		}
		return pairs;
	}

	/// <summary>
	/// Platzierung eines gezeichneten Bildes aus seiner Bildmatrix, oder <c>null</c>,
	/// wenn das Objekt keine Bildmatrix hat.
	/// </summary>
	public static ImagePlacement? Placement(PaintedObject o, double userUnit = 1) {
		if (o.ImageTransform is not { } m)
			return null;
		return ImagePlacement.FromMatrix(o.ImageWidth, o.ImageHeight, m.A, m.B, m.C, m.D, userUnit);
	}
}
