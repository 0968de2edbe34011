/*
 * Builds and updates the page mask's material layer: the white underbase laid under areas that
 * match a stock colour, plus the areas kept in ClearCmyk. Colours are read from a page raster, and
 * canvas points map to pixels through Pixel. Classify labels pixels by Lab distance to a reference
 * colour. FloodPageEdges removes or collects the matching regions connected to the scanned border.
 * WhiteUnderbase.Trace turns per-pixel coverage into outlines. Install and InstallStock write a
 * new MaterialPlan, while ApplyLetters and ClearAdjacentEdgeMaterial add region-edit strokes to
 * that layer and grow its ClearCmyk through JoinClear.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Clipper2Lib;
using VelvaZa.PdfCore.Geometry;

namespace SpotMaster.App;

internal static class MaterialUnderbase
{
	internal const string LayerName = "Подложка по материалу";
	/// <summary>
	/// Pixel classes in Classify's output. The value 0 marks transparent pixels, pixels a flood has
	/// already taken, and empty slots in Classify's colour cache, so these three constants must
	/// stay nonzero.
	/// </summary>
	const byte Match = 1;
	const byte Other = 2;
	const byte Fringe = 3;

	/// <summary>
	/// Replaces the material with the stock-white result. The automatic underbase gets
	/// coverage.White as its stroke and is linked to the selective underbase, and also to the
	/// previous material layer when that layer is a different one. The old ClearCmyk is kept unless
	/// a background existed before or exists now. In that case the old background is subtracted and
	/// the new one (coverage.Material, only when clearBackground is set) is unioned in, so turning
	/// clearBackground off drops the earlier background but keeps other clear areas. Returns before
	/// when neither the mask nor the plan differs.
	/// </summary>
	internal static PageMask InstallStock(PageMask before,
		StockWhiteCoverage coverage, bool sampled, bool withoutWhite,
		bool clearBackground, out string id)
	{
		var oldMaterial = before.Material;
		var underbaseStroke = MaskStroke.FromArea(coverage.White, false);
		var next = before.WithAutomaticUnderbase(underbaseStroke, out id)
			.UseUnderbaseLayer(id, before.SelectiveUnderbaseId);
		if (oldMaterial is not null && oldMaterial.LayerId != id)
			next = next.UseUnderbaseLayer(id, oldMaterial.LayerId);
		var oldClear = oldMaterial?.ClearCmyk ?? [];
		var oldBackground = oldMaterial?.BackgroundCmyk ?? [];
		var clear = oldClear;
		var background = clearBackground ? coverage.Material : [];
		if (oldBackground.Length > 0 || background.Length > 0)
			clear = JoinClear(Clipper.Difference(MaskGeometry.Coverage(oldClear),
				MaskGeometry.Coverage(oldBackground), FillRule.NonZero),
				MaskGeometry.Coverage(background));
		var material = new MaterialPlan(id, coverage.Rgb, clear)
		{
			UsesStockWhite = true,
			SampledColor = sampled,
			HasIslands = coverage.HasIslands,
			WithoutWhiteInIslands = withoutWhite,
			IncludesPageEdgeMaterial = true,
			BackgroundCmyk = background.Length > 0 ? background : null,
		};
		return !ReferenceEquals(next, before) || material != before.Material
			? next with { Material = material } : before;
	}

	/// <summary>
	/// Samples the material colour at the chosen point, runs the stock-white calculation with it,
	/// and keeps only the colour, white area and material area.
	/// </summary>
	internal static MaterialCoverage Prepare(PageData page, Bitmap raster,
		CanvasPoint sample, UnderbaseSettings settings, CancellationToken ct)
	{
		var color = Sample(page, raster, sample);
		var coverage = StockWhiteRaster.Calculate(page, raster, settings, ct, color,
			true, false, true, null);
		return new(coverage.Rgb, coverage.White, coverage.Material);
	}

	/// <summary>
	/// Returns the pixel colour as 0xRRGGBB with alpha dropped. A pixel with alpha below 128 is
	/// rejected with a message asking for a painted area.
	/// </summary>
	internal static int Sample(PageData page, Bitmap raster, CanvasPoint sample)
	{
		var pixel = raster.GetPixel(
			Pixel(sample.X, page.WidthPt, raster.Width),
			Pixel(sample.Y, page.HeightPt, raster.Height));
		if (pixel.A < 128)
			throw new InvalidDataException(
				"Укажите цвет фона на закрашенном участке PDF.");
		return pixel.ToArgb() & 0xffffff;
	}

	/// <summary>
	/// Finds glyph shapes inside a photo box. If the box border has a dominant panel colour, every
	/// pixel that differs from it is a glyph candidate; otherwise pixels near the given colour are.
	/// Candidates connected to the box border, diagonals included, are discarded. The remaining
	/// matches, plus fringe pixels that touch a match on a side, form the coverage, which is traced
	/// into rings offset by the box position.
	/// </summary>
	internal static CanvasPoint[][] FindLetters(PageData page, Bitmap raster,
		int color, PhotoBox box, CancellationToken ct)
	{
		var left = Pixel(box.TopLeft.X, page.WidthPt, raster.Width);
		var top = Pixel(box.TopLeft.Y, page.HeightPt, raster.Height);
		// The +1 makes the bottom-right pixel inclusive; for example, corners mapping to pixels 10
		// and 19 give a width of 10.
		var right = Pixel(box.BottomRight.X, page.WidthPt, raster.Width) + 1;
		var bottom = Pixel(box.BottomRight.Y, page.HeightPt, raster.Height) + 1;
		var bounds = Rectangle.FromLTRB(left, top, right, bottom);
		// Boxes under 3 pixels in either direction yield no letters, since TouchesGlyph needs
		// interior pixels.
		if (bounds.Width < 3 || bounds.Height < 3) return [];
		var panel = FindPanelColor(raster, bounds, ct);
		var reference = panel ?? WhiteUnderbase.Lab(color);
		var classes = Classify(raster, bounds, reference, ct, foreground: panel is not null);

		bool TouchesGlyph(int x, int y)
		{
			// Border pixels return false so that all four neighbour indices stay inside the array.
			if (x == 0 || y == 0 || x + 1 == bounds.Width || y + 1 == bounds.Height) return false;
			var index = y * bounds.Width + x;
			return classes[index - 1] == Match || classes[index + 1] == Match ||
				classes[index - bounds.Width] == Match || classes[index + bounds.Width] == Match;
		}
		// Runs before the coverage loop so that matches touching the box edge, now set to 0,
		// neither count as glyphs nor qualify their neighbouring fringe pixels.
		FloodPageEdges(classes, bounds.Width, bounds.Height, ct, accepted: null, diagonals: true);
		var coverage = new float[classes.Length];
		for (var y = 0; y < bounds.Height; y++)
		{
			ct.ThrowIfCancellationRequested();
			for (var x = 0; x < bounds.Width; x++)
			{
				var index = y * bounds.Width + x;
				coverage[index] = classes[index] == Match ||
					(classes[index] == Fringe && TouchesGlyph(x, y)) ? 1 : -1;
			}
		}
		return WhiteUnderbase.Trace(page, coverage, bounds.Width, bounds.Height,
			left, top, raster.Width, raster.Height, ct, 100000);
	}

	/// <summary>
	/// Samples the outer ring of bounds every step pixels, skipping pixels with alpha below 128,
	/// and takes the per-channel Lab median. The median is returned only if at least 60% of the
	/// samples lie within distance 6 of it; otherwise the result is null. For an 800×480 box, step
	/// is 1280/320 = 4.
	/// </summary>
	static (double L, double A, double B)? FindPanelColor(Bitmap raster,
		Rectangle bounds, CancellationToken ct)
	{
		var step = Math.Max(1, (bounds.Width + bounds.Height) / 320);
		var edge = new List<(double L, double A, double B)>();
		void Sample(int x, int y)
		{
			ct.ThrowIfCancellationRequested();
			var pixel = raster.GetPixel(x, y);
			if (pixel.A >= 128) edge.Add(WhiteUnderbase.Lab(pixel.ToArgb() & 0xffffff));
		}
		for (var x = bounds.Left; x < bounds.Right; x += step)
		{
			Sample(x, bounds.Top); Sample(x, bounds.Bottom - 1);
		}
		for (var y = bounds.Top + 1; y < bounds.Bottom - 1; y += step)
		{
			Sample(bounds.Left, y); Sample(bounds.Right - 1, y);
		}
		if (edge.Count == 0) return null;
		var middle = edge.Count / 2;
		// Each channel is sorted separately, so the median can combine L, A and B values from
		// different samples.
		var median = (
			edge.Select(p => p.L).Order().ElementAt(middle),
			edge.Select(p => p.A).Order().ElementAt(middle),
			edge.Select(p => p.B).Order().ElementAt(middle));
		return edge.Count(sample => Matches(sample, median)) >= edge.Count * 0.6
			? median : null;
	}

	/// <summary>
	/// Replaces any previous material layer with a new manual mask layer painted with
	/// coverage.White, named LayerName, and linked to both underbase layers of the original mask.
	/// Throws if either area is empty or if no more manual masks can be added. The old layer is
	/// removed before the capacity check, so its slot counts as free.
	/// </summary>
	internal static PageMask Install(PageMask before, MaterialCoverage coverage)
	{
		if (coverage.White.Length == 0 || coverage.ClearCmyk.Length == 0)
			throw new InvalidDataException("Не удалось отделить цвет материала от печатной графики.");
		var next = before;
		if (before.Material is { } previous) next = next.RemoveObject(previous.LayerId);
		if (!next.CanAddManualMask) throw new InvalidDataException("Достигнут предел слоёв маски.");
		next = next.AddManualMask(out var id);
		next = next.AddStroke(MaskStroke.FromArea(coverage.White, erase: false), id)
			.SetLayerOptions(id, new(LayerName, false))
			.UseUnderbaseLayer(id, before.AutomaticUnderbaseId)
			.UseUnderbaseLayer(id, before.SelectiveUnderbaseId);
		// Ручной материал заполняет выбранную зону целиком, включая её край.
		return next with { Material = new MaterialPlan(id, coverage.Rgb,
			coverage.ClearCmyk) { IncludesPageEdgeMaterial = true } };
	}

	/// <summary>
	/// Returns material-coloured regions, connected to the raster border, that ClearCmyk does not
	/// yet cover. If the bounds of the clear area stay more than one unit inside every page side,
	/// the method returns nothing without scanning; the comparison treats coordinates as points
	/// times 10000.
	/// </summary>
	internal static Paths64 MissedEdgeMaterial(PageData page, Bitmap raster,
		MaterialPlan material, CancellationToken ct)
	{
		var existing = MaskGeometry.Coverage(material.ClearCmyk);
		var bounds = Clipper.GetBounds(existing);
		if (bounds.left > 1 && bounds.top > 1 &&
			bounds.right < page.WidthPt * 10000 - 1 &&
			bounds.bottom < page.HeightPt * 10000 - 1) return [];

		var width = raster.Width;
		var height = raster.Height;
		var classes = Classify(raster,
			new Rectangle(0, 0, width, height), WhiteUnderbase.Lab(material.Rgb), ct);
		var edges = new float[classes.Length];
		// Pixels stay -1 unless the edge flood accepts them; this flood is 4-connected, unlike the
		// one in FindLetters.
		Array.Fill(edges, -1);
		FloodPageEdges(classes, width, height, ct, accepted: index => edges[index] = 1);
		var pixels = WhiteUnderbase.Trace(page, edges, width, height,
			0, 0, width, height, ct, 100000);
		return Clipper.Difference(MaskGeometry.Coverage(pixels), existing, FillRule.NonZero);
	}

	/// <summary>
	/// Takes the outer components of missed that come within 1800 units of pieces and subtracts
	/// what ClearCmyk already covers. The remainder is erased from the material layer, except areas
	/// protected by the layer's strokes after the first. ClearCmyk still grows by the whole pending
	/// area, protected parts included. Returns mask unchanged if either input is empty or nothing
	/// is left pending.
	/// </summary>
	internal static PageMask ClearAdjacentEdgeMaterial(PageData page, PageMask mask,
		MaterialPlan material, Paths64 missed, Paths64 pieces, CancellationToken ct)
	{
		if (missed.Count == 0 || pieces.Count == 0) return mask;
		var near = Clipper.InflatePaths(pieces, 1800d, JoinType.Round,
			EndType.Polygon, 2d, 0d);
		var adjacent = new Paths64();
		void Collect(PolyPath64 parent)
		{
			for (int i = 0; i < parent.Count; i++)
			{
				ct.ThrowIfCancellationRequested();
				var child = parent[i];
				if (!child.IsHole)
				{
					var area = MaskGeometry.ComponentRings(child);
					if (Clipper.Intersect(area, near, FillRule.NonZero).Count > 0)
						adjacent.AddRange(area);
				}
				// Recursing through holes as well means islands nested inside holes are tested as
				// components of their own.
				Collect(child);
			}
		}
		Collect(MaskGeometry.ComponentTree(missed));
		if (adjacent.Count == 0) return mask;
		var clear = MaskGeometry.Coverage(material.ClearCmyk);
		var pending = Clipper.Difference(adjacent, clear, FillRule.NonZero);
		if (pending.Count == 0) return mask;
		var strokes = mask.StrokesFor(material.LayerId);
		var protect = strokes.Length > 1
			? MaskGeometry.ProtectPhotoEdits(strokes[1..], true, ct, default) : [];
		var editable = Clipper.Difference(pending, protect, FillRule.NonZero);
		var stroke = MaskGeometry.CreateRegionEdit(page, mask, material.LayerId,
			editable, erase: true, ct, storeDelta: true);
		// When CreateRegionEdit returns no stroke, ClearCmyk is still updated.
		return (stroke is null ? mask : mask.AddStroke(stroke, material.LayerId))
			with { Material = material with { ClearCmyk = JoinClear(clear, pending) } };
	}

	/// <summary>
	/// Adds the found letter shapes to the material. With printWhite false they are erased from the
	/// layer's white; otherwise they are painted into it. Parts lying outside ClearCmyk are added
	/// to it. The layer is relinked to both underbase layers even when nothing else changes. With
	/// no material or no letters, before is returned.
	/// </summary>
	internal static PageMask ApplyLetters(PageData page, PageMask before,
		CanvasPoint[][] letters, bool printWhite, CancellationToken ct)
	{
		var material = before.Material;
		if (material is null || letters.Length == 0) return before;
		var found = MaskGeometry.Coverage(letters);
		var clear = MaskGeometry.Coverage(material.ClearCmyk);
		var extra = Clipper.Difference(found, clear, FillRule.NonZero);
		var stroke = MaskGeometry.CreateRegionEdit(page, before, material.LayerId,
			found, erase: !printWhite, ct, storeDelta: true);
		var next = before
			.UseUnderbaseLayer(material.LayerId, before.AutomaticUnderbaseId)
			.UseUnderbaseLayer(material.LayerId, before.SelectiveUnderbaseId);
		if (extra.Count == 0 && stroke is null) return next;
		var clearPaths = extra.Count == 0 ? material.ClearCmyk : JoinClear(clear, extra);
		if (stroke is not null) next = next.AddStroke(stroke, material.LayerId);
		return next with { Material = material with { ClearCmyk = clearPaths } };
	}

	/// <summary>
	/// Unions both path sets and converts the result back to canvas rings; an empty union gives an
	/// empty array.
	/// </summary>
	static CanvasPoint[][] JoinClear(Paths64 clear, Paths64 extra)
	{
		var joined = Clipper.Union(new Paths64(clear.Concat(extra)), FillRule.NonZero);
		return joined.Count == 0 ? [] : MaskGeometry.CreateAreaEdit(joined, false).Area;
	}

	/// <summary>
	/// A squared threshold of 36 means a Lab distance under 6.
	/// </summary>
	static bool Matches((double L, double A, double B) pixel,
		(double L, double A, double B) reference) =>
		ColorDistanceSquared(pixel, reference) < 36;

	static double ColorDistanceSquared((double L, double A, double B) pixel,
		(double L, double A, double B) reference)
	{
		var dl = pixel.L - reference.L;
		var da = pixel.A - reference.A;
		var db = pixel.B - reference.B;
		return dl * dl + da * da + db * db;
	}

	/// <summary>
	/// Labels each pixel of bounds against reference. Normally a pixel is Match within Lab distance
	/// 6 and Other beyond it. In foreground mode the test flips: distant pixels are Match, pixels
	/// from distance 1 up to 6 are Fringe, and closer ones are Other. Pixels with alpha below 128
	/// stay 0. The output is row-major relative to bounds.
	/// </summary>
	static byte[] Classify(Bitmap raster, Rectangle bounds,
		(double L, double A, double B) reference, CancellationToken ct,
		bool foreground = false)
	{
		// Holds one byte per 24-bit RGB value (16 MiB), so each distinct colour is converted to
		// Lab at most once per call.
		var cache = new byte[1 << 24];
		var row = new int[bounds.Width];
		var output = new byte[bounds.Width * bounds.Height];
		var lock_ = raster.LockBits(bounds, ImageLockMode.ReadOnly,
			PixelFormat.Format32bppArgb);
		try
		{
			for (var y = 0; y < bounds.Height; y++)
			{
				ct.ThrowIfCancellationRequested();
				// Copies one row of the locked region; using Stride skips any row padding.
				Marshal.Copy(lock_.Scan0 + y * lock_.Stride, row, 0, row.Length);
				for (var x = 0; x < row.Length; x++)
				{
					if ((uint)row[x] >> 24 < 128) continue;
					var color = row[x] & 0xffffff;
					var state = cache[color];
					if (state == 0)
					{
						var distance = ColorDistanceSquared(WhiteUnderbase.Lab(color), reference);
						state = distance < 36 != foreground ? Match
							: foreground && distance >= 1 ? Fringe : Other;
						cache[color] = state;
					}
					output[y * row.Length + x] = state;
				}
			}
		}
		finally { raster.UnlockBits(lock_); }
		return output;
	}

	/// <summary>
	/// Breadth-first fill from start over Match pixels, 4- or 8-connected. Each accepted pixel is
	/// set to 0 before it is queued, so it is queued once and later floods skip it.
	/// </summary>
	static void FloodMatches(byte[] classes, int width, int height, int start,
		CancellationToken ct, Action<int>? accepted, bool diagonals = false)
	{
		if (classes[start] != Match) return;
		var queue = new Queue<int>();
		void Enqueue(int index)
		{
			if (classes[index] != Match) return;
			classes[index] = 0;
			accepted?.Invoke(index);
			queue.Enqueue(index);
		}
		Enqueue(start);
		for (var visited = 0UL; queue.TryDequeue(out var index); visited++)
		{
			// Checks for cancellation once every 16384 dequeued pixels.
			if ((visited & 0x3fff) == 0) ct.ThrowIfCancellationRequested();
			var x = index % width;
			var y = index / width;
			if (x != 0) Enqueue(index - 1);
			if (x + 1 != width) Enqueue(index + 1);
			if (y != 0) Enqueue(index - width);
			if (y + 1 != height) Enqueue(index + width);
			if (diagonals)
			{
				if (y != 0 && x != 0) Enqueue(index - width - 1);
				if (y != 0 && x + 1 != width) Enqueue(index - width + 1);
				if (y + 1 != height && x != 0) Enqueue(index + width - 1);
				if (y + 1 != height && x + 1 != width) Enqueue(index + width + 1);
			}
		}
	}

	/// <summary>
	/// Starts a flood from every border pixel. The side loop skips the first and last rows, because
	/// the first loop already covered them, corners included.
	/// </summary>
	static void FloodPageEdges(byte[] classes, int width, int height,
		CancellationToken ct, Action<int>? accepted, bool diagonals = false)
	{
		for (var x = 0; x < width; x++)
		{
			FloodMatches(classes, width, height, x, ct, accepted, diagonals);
			FloodMatches(classes, width, height, (height - 1) * width + x, ct,
				accepted, diagonals);
		}
		for (var y = 1; y < height - 1; y++)
		{
			FloodMatches(classes, width, height, y * width, ct, accepted, diagonals);
			FloodMatches(classes, width, height, (y + 1) * width - 1, ct,
				accepted, diagonals);
		}
	}

	/// <summary>
	/// Maps a canvas coordinate to a pixel index by proportion, clamped to the raster. On a
	/// 100-point page with 200 pixels, point 50 gives 100, and point 100 gives 200, which is
	/// clamped to 199.
	/// </summary>
	static int Pixel(double point, double size, int pixels) =>
		Math.Clamp((int)(point * pixels / size), 0, pixels - 1);
}
