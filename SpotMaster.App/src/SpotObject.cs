/*
 * Holds one spot object's outline rings and bounding box, with hit tests against photo boxes and
 * canvas points.
 */
namespace SpotMaster.App;

sealed record SpotObject(
	string Id,
	int Index,
	double[][][] Rings,
	double[] Bounds,
	bool AppearanceComplete,
	string Label)
{
	/// <summary>
	/// Reads Bounds as minX, minY, maxX, maxY.
	/// </summary>
	internal bool IsInside(PhotoBox box) =>
		box.Contains(new CanvasPoint(Bounds[0], Bounds[1])) &&
		box.Contains(new CanvasPoint(Bounds[2], Bounds[3]));

	internal CanvasPoint[][] CanvasRings() => Rings.Select(ring =>
		ring.Select(p => new CanvasPoint(p[0], p[1])).ToArray()).ToArray();

	/// <summary>
	/// Runs an even-odd ray test over all rings together, so a point inside a hole ring counts as
	/// outside. The bounding-box check rejects far points first.
	/// </summary>
	internal bool Contains(CanvasPoint point)
	{
		if (point.X < Bounds[0] || point.X > Bounds[2] ||
			point.Y < Bounds[1] || point.Y > Bounds[3]) return false;
		var inside = false;
		foreach (var ring in Rings)
			for (int i = 0, j = ring.Length - 1; i < ring.Length; j = i++)
			{
				var a = ring[i];
				var b = ring[j];
				if (a[1] > point.Y != b[1] > point.Y &&
					point.X < (b[0] - a[0]) * (point.Y - a[1]) /
						(b[1] - a[1]) + a[0]) inside = !inside;
			}
		return inside;
	}
}
