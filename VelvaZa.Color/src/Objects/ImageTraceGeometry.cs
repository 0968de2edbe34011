using VelvaZa.Core.Analysis;
using VelvaZa.Core.Model;

namespace VelvaZa.Color.Objects;

/// <summary>
/// Ergaenzt jedes <see cref="ImageInfo"/>, das einem gezeichneten Objekt zugeordnet werden konnte,
/// um dessen Geometrie: Rahmen relativ zur Seitenbox, Seitengroesse, Deckkraft, Layout-Gruppe
/// und Ausrichtung. Nicht zugeordnete Bilder bleiben unveraendert.
/// </summary>
public static class ImageTraceGeometry {

	public static List<ImageInfo> Enrich(IReadOnlyList<ImageInfo> images, PageObjects po) {
		var pairs = ImageMatcher.Match(images, po);
		var enriched = new List<ImageInfo>(images.Count);

		// A page size of zero or less leaves every image unenriched.
		double W = po.Width, H = po.Height;
		double bx0 = po.PageBox.X0, by0 = po.PageBox.Y0;

		// Boxes are shifted so the page box origin becomes (0,0). Empty rectangles stay Empty
		// instead of being shifted.
		PlacementBox Box(RectD r)
			=> r.IsEmpty
				? PlacementBox.Empty
				: new PlacementBox(r.X0 - bx0, r.Y0 - by0, r.X1 - bx0, r.Y1 - by0);

		for (int i = 0; i < images.Count; i++) {
			var im = images[i];
			if (pairs[i] < 0 || W <= 0 || H <= 0) {
				enriched.Add(im);
				continue;
			}
			var obj = po.Objects[pairs[i]];
			// B and D are negated before the orientation is derived. Without an image matrix the
			// existing orientation is kept.
			var orient = obj.ImageTransform is { } m
				? PlacementGeometry.Orientation(m.A, -m.B, m.C, -m.D)
				: im.Orientation;

			enriched.Add(im.WithGeometry(
				Box(obj.RawBBox), Box(obj.BBox), true, W, H,
				obj.EffectiveAlpha, im.SourceKey,
				obj.LayoutGroup is { } g ? "g" + g : im.LayoutKey,
				orient));
		}

		return enriched;
	}
}
