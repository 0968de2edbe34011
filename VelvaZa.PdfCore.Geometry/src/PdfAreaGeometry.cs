/*
 * Computes the area one painted PDF path can cover, as integer-grid polygons for its fill, its
 * stroke and their union, each intersected with the path's clipping paths. A session flattens
 * curves, snaps coordinates to a grid one sixteenth of the tolerance, and runs Clipper2 unions and
 * intersections under one GeometryBudget and a cap on boolean operations. A GeometryUnavailable
 * raised while building a component turns that component into a failed area with a recorded issue,
 * and the call still returns. The combined contour is built only when every requested component
 * succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ClipperLib = Clipper2Lib.Clipper;

namespace VelvaZa.PdfCore.Geometry;

public static class PdfAreaGeometry
{
    /// <summary>
    /// Options are validated and cancellation is checked before the session is built, so invalid
    /// settings never reach the geometry code.
    /// </summary>
    public static PdfEffectiveGeometryResult Compute(VelvaZa.PdfCore.Queries.PdfPathGeometry geometry, PdfGeometryOptions? options=null, CancellationToken ct=default)
    {
        // The session reads Paths[0] as the path to measure, so any other count is refused here.
        if (geometry.Analysis.Paths.Count!=1) throw new ArgumentException("Exactly one selected path is required");
        options ??= new();options.Validate();ct.ThrowIfCancellationRequested();
        return new Session(geometry,options,ct).Run();
    }
    /// <summary>
    /// Wraps a lone path in a synthetic page analysis whose only issue records that page coverage
    /// was not analysed, so callers can tell this result apart from one backed by a page analysis.
    /// </summary>
    public static PdfEffectiveGeometryResult Compute(VelvaZa.PdfCore.PaintedPath path,double userUnit,PdfGeometryOptions? options=null,CancellationToken ct=default)
        => Compute(new(1,0,VelvaZa.PdfCore.Queries.PdfPathIdentity.FromSource(path.Source),new(userUnit,0),new(path.Source.PageIndex,path.Source.DocumentSha256,new[]{path},new[]{new VelvaZa.PdfCore.AnalysisIssue("analysis-context-not-supplied","Only a provided path; page analysis coverage was not supplied",path.Source)},userUnit,0)),options,ct);
    private sealed class Session
    {
        readonly VelvaZa.PdfCore.Queries.PdfPathGeometry geometry;
        readonly PdfGeometryOptions options;
        /// <summary>
        /// Created per session from the options and token, and charged by flattening, stroking,
        /// quantising and the edge estimate in Guard.
        /// </summary>
        readonly GeometryBudget _budget;
        readonly VelvaZa.PdfCore.PaintedPath _path;
        /// <summary>
        /// A PDF unit is UserUnit/72 inch, so with UserUnit 1 this is 25.4/72 ≈ 0.3528 mm.
        /// </summary>
        readonly double _mmPerUnit;
        readonly List<VelvaZa.PdfCore.AnalysisIssue> _issues=new();
        /// <summary>
        /// Counts union and intersection calls through Guard; more than 128 in one session is
        /// refused.
        /// </summary>
        int _booleans;
        bool _curves;
        public Session(VelvaZa.PdfCore.Queries.PdfPathGeometry geometry,PdfGeometryOptions options,CancellationToken ct)
        {this.geometry=geometry;this.options=options;_budget=new GeometryBudget(options,ct);_path=geometry.Analysis.Paths[0];_mmPerUnit=geometry.Coordinates.UserUnit*25.4/72d;}
        /// <summary>
        /// Grid step in page units, a sixteenth of the tolerance. With tolerance 0.1 mm and
        /// UserUnit 1: 0.1/16/0.3528 ≈ 0.0177 units.
        /// </summary>
        double Grid => options.ToleranceMm/16d/_mmPerUnit;
        public PdfEffectiveGeometryResult Run()
        {
            // Fill is requested unless only the stroke was asked for, and the reverse, so a part
            // that asks for both requests both.
            var fillRequested=options.Part!=PdfGeometryPart.Stroke;var strokeRequested=options.Part!=PdfGeometryPart.Fill;
            // True when a requested component actually paints; a requested part the path doesn't
            // paint still yields an empty verified area.
            var enabled=(fillRequested&&_path.FillRule!=VelvaZa.PdfCore.FillRule.None)||(strokeRequested&&_path.Stroke);
            _curves=_path.Segments.Any(s=>s.Verb==VelvaZa.PdfCore.PathVerb.Cubic)||_path.Clips.Any(c=>c.Segments.Any(s=>s.Verb==VelvaZa.PdfCore.PathVerb.Cubic));
            Clipper2Lib.Paths64? fill=null,stroke=null;
            var f=Component(fillRequested,_path.FillRule!=VelvaZa.PdfCore.FillRule.None,()=>
            {
                // Curves are flattened to a quarter of the tolerance, leaving the rest of the
                // error budget for grid snapping.
                var curveTolerance=options.ToleranceMm/4d/_mmPerUnit;
                var p=PathFlattener.Flatten(_path.Segments,VelvaZa.PdfCore.PdfMatrix.Identity,curveTolerance,0,_budget);
                return Clip(Normalise(Quantise(p.Select(p=>p.Points),false),_path.FillRule));
            },out fill);
            var s=Component(strokeRequested,_path.Stroke,()=>
            {
                // Strokes are built in user space, so the segments are mapped back through the
                // inverse CTM and the result forward again.
                var (inv,scale)=Inverse(_path.PaintMatrix);
                // Dividing |det| by the largest singular value gives the smallest, the strongest
                // shrink the CTM applies. For A=2, D=3: 6/3 = 2.
                double scaleDeterminant=Math.Abs(_path.PaintMatrix.A*_path.PaintMatrix.D-_path.PaintMatrix.B*_path.PaintMatrix.C)/scale;
                // The narrowest painted width in mm is compared with tolerance/8, which is two
                // grid steps; anything thinner would snap away.
                if(_path.StrokeStyle.Width>0&&_path.StrokeStyle.Width*scaleDeterminant*_mmPerUnit<options.ToleranceMm/8d)
                    throw new GeometryUnavailable("geometry-subgrid-stroke","Stroke is narrower than the requested geometry grid; request finer tolerance");
                // The user-space tolerance is divided by the largest stretch, so after mapping to
                // the page no flattening error exceeds tolerance/4.
                double t=options.ToleranceMm/4d/_mmPerUnit/scale;
                var dashStep=_path.StrokeStyle.Dash.Count==0?0:t;
                var flat=PathFlattener.Flatten(_path.Segments,inv,t,dashStep,_budget);
                var polygons=StrokeBuilder.Build(flat,_path.StrokeStyle,t,_budget);
                // Quantise is told to orient every stroke polygon positively so overlapping pieces
                // add up under the NonZero union below.
                var painted=Quantise(polygons.Select(p=>p.Select(_path.PaintMatrix.Apply).ToList()),true);
                // Non-empty stroke output that vanishes on the grid is reported as collapse rather
                // than returned as an empty area.
                if(polygons.Count>0 && painted.Count==0) throw new GeometryUnavailable("geometry-grid-collapse","Stroke collapsed at requested grid; request finer tolerance");
                var normalized=Normalise(painted,VelvaZa.PdfCore.FillRule.NonZero);
                if(polygons.Count>0 && normalized.Count==0) throw new GeometryUnavailable("geometry-grid-collapse","Stroke collapsed at requested grid; request finer tolerance");
                return Clip(normalized);
            },out stroke);
            PdfPaintArea u;
            // If either requested component failed, the union would understate the area, so it is
            // not attempted.
            if((fillRequested && fill is null)||(strokeRequested&&stroke is null))
                u=Unavailable(true,enabled,"geometry-incomplete","A requested fill/stroke area is unavailable; no combined contour is returned");
            else
            {
                // Fill and stroke polygons are already normalised, so a NonZero union of their
                // concatenation covers anything either one covers.
                try{u=Area(true,enabled,Normalise(new Clipper2Lib.Paths64((fill??new Clipper2Lib.Paths64()).Concat(stroke??new Clipper2Lib.Paths64())),VelvaZa.PdfCore.FillRule.NonZero));}
                catch(GeometryUnavailable ex){u=Unavailable(true,true,ex.Code,ex.Message);}
            }
            // The grid step is reported in mm (tolerance/16), and issues from the analysis come
            // before those this session added.
            return new("velvaza.effective-geometry",1,this.geometry.PathIndex,this.geometry.Identity,this.geometry.Analysis.Paths[0].Source,this.geometry.Coordinates,options,options.ToleranceMm/16d,f,s,u,_curves,this.geometry.Analysis.IsComplete,Enumerable.Concat(this.geometry.Analysis.Issues,_issues).ToArray(),_budget.Vertices,_budget.Work);
        }
        PdfPaintArea Component(bool requested,bool enabled,Func<Clipper2Lib.Paths64> compute,out Clipper2Lib.Paths64? polygons)
        {
            polygons=null;
            // A component that was not requested is marked NotChecked with no rings, area or
            // bounds, and its out value stays null.
            if(!requested)return new(false,enabled,new(VelvaZa.PdfCore.Queries.PdfCoverageState.NotChecked,"Component not requested",Array.Empty<string>()),null,null,null);
            try
            {
                // Every component needs a known unit scale and rotation and a finite, positive
                // grid, since all later conversions divide or multiply by it.
                if(!geometry.Coordinates.IsUnitScaleKnown||!geometry.Coordinates.IsRotationKnown||!double.IsFinite(_mmPerUnit)||_mmPerUnit<=0||!double.IsFinite(Grid)||Grid<=0)
                    throw new GeometryUnavailable("geometry-coordinate-scale","Valid UserUnit and quarter-turn Rotate are required");
                if(!_path.ClipComplete)throw new GeometryUnavailable("geometry-clip-unresolved","Original clipping contains unresolved constraints");
                // An enabled component runs the supplied computation; a disabled one gets an empty
                // polygon set that still counts as verified.
                polygons=enabled?compute():new();
                return Area(true,enabled,polygons);
            }
            catch(GeometryUnavailable ex){polygons=null;return Unavailable(true,enabled,ex.Code,ex.Message);}
        }
        PdfPaintArea Unavailable(bool requested,bool enabled,string code,string detail)
        {_issues.Add(new(code,detail,_path.Source));return new(requested,enabled,new(VelvaZa.PdfCore.Queries.PdfCoverageState.Failed,"No trusted area returned for this requested component",new[]{code}),null,null,null);}
        PdfPaintArea Area(bool requested,bool enabled,Clipper2Lib.Paths64 paths)
        {
            // Rejects oversized output before any conversion work.
            if(paths.Sum(p=>p.Count)>options.MaximumVertices)throw new GeometryUnavailable("geometry-output-limit","Output polygon vertex limit exceeded");
            var rings=new List<PdfAreaRing>();double signed=0;double minX=double.PositiveInfinity,minY=double.PositiveInfinity,maxX=double.NegativeInfinity,maxY=double.NegativeInfinity;
            foreach(var p in paths)
            {
                _budget.Check();
                // Clipper's signed area in grid cells; rings with negative area are flagged as
                // holes and subtract from the total.
                var a=ClipperLib.Area(p);
                signed+=a;
                var converted=new VelvaZa.PdfCore.PdfPoint[p.Count];
                for(int i=0;i<p.Count;i++)
                {
                    // Grid integers are scaled back to page units, which can overflow to infinity
                    // for extreme grid values.
                    var q=new VelvaZa.PdfCore.PdfPoint(p[i].X*Grid,p[i].Y*Grid);
                    if(!double.IsFinite(q.X)||!double.IsFinite(q.Y))throw new GeometryUnavailable("geometry-coordinate-range","Restored page coordinates exceed finite range");
                    converted[i]=q;minX=Math.Min(minX,q.X);minY=Math.Min(minY,q.Y);maxX=Math.Max(maxX,q.X);maxY=Math.Max(maxY,q.Y);
                }
                rings.Add(new(converted,a<0));
            }
            // Area converts grid cells to mm² with (Grid·mmPerUnit)², that is (tolerance/16)² per
            // cell: with tolerance 0.1 mm one cell is about 3.9e-5 mm². A negative total is
            // clamped to zero, and bounds are null when there are no rings.
            return new(requested,enabled,new(VelvaZa.PdfCore.Queries.PdfCoverageState.Verified,"Computed polygonal potential region at declared flattening/grid tolerances; excludes device/visibility effects",Array.Empty<string>()),rings.ToArray(),Math.Max(0,signed)*(Grid*_mmPerUnit)*(Grid*_mmPerUnit),rings.Count==0?null:new(minX,minY,maxX,maxY));
        }
        Clipper2Lib.Paths64 Quantise(IEnumerable<List<VelvaZa.PdfCore.PdfPoint>> paths,bool positive)
        {
            var result=new Clipper2Lib.Paths64();
            foreach(var source in paths)
            {
                var path=new Clipper2Lib.Path64(source.Count);
                foreach(var raw in source)
                {
                    _budget.Step(1);
                    // Points are divided by the grid step and rounded; the 1e12 cap keeps the
                    // values well inside long range.
                    var x=raw.X/Grid;var y=raw.Y/Grid;
                    if(!double.IsFinite(x)||!double.IsFinite(y)||Math.Abs(x)>1e12||Math.Abs(y)>1e12)
                        throw new GeometryUnavailable("geometry-coordinate-range","Coordinates exceed reliable integer geometry range at requested precision");
                    var q=new Clipper2Lib.Point64((long)Math.Round(x),(long)Math.Round(y));
                    // Consecutive points that round to the same cell are merged, and a closing
                    // point equal to the first is then dropped.
                    if(path.Count==0||path[^1]!=q)path.Add(q);
                }
                if(path.Count>1&&path[0]==path[^1])path.RemoveAt(path.Count-1);
                var degenerate=path.Count<3;
                if(!positive&&!degenerate)
                {
                    var origin=path[0];var direction=path[1];
                    // Int128 keeps the cross products exact: coordinates up to 1e12 multiply to
                    // about 1e24, beyond long range.
                    degenerate=path.All(p=>(Int128)(direction.X-origin.X)*(p.Y-origin.Y)-(Int128)(direction.Y-origin.Y)*(p.X-origin.X)==0);
                }
                // A fill or clip ring that is flat on the grid but not in page coordinates had
                // real area before snapping, so it is reported as collapsed instead of silently
                // lost.
                if(!positive&&degenerate&&source.Count>=3)
                {
                    var origin=source[0];var direction=source.FirstOrDefault(p=>p!=origin);
                    if(source.Any(p=>(direction.X-origin.X)*(p.Y-origin.Y)-(direction.Y-origin.Y)*(p.X-origin.X)!=0))
                        throw new GeometryUnavailable("geometry-grid-collapse","Fill/clip boundary collapsed at requested grid; request finer tolerance");
                }
                if(path.Count>=3)
                {
                    // Stroke rings are reversed when their area is negative so all share one
                    // orientation.
                    if(positive&&ClipperLib.Area(path)<0)path.Reverse();
                    result.Add(path);
                }
            }
            return result;
        }
        Clipper2Lib.Paths64 Normalise(Clipper2Lib.Paths64 paths,VelvaZa.PdfCore.FillRule rule)
        {if(paths.Count==0)return paths;Guard(paths);var result=Clipper2Lib.Clipper.Union(paths,rule==VelvaZa.PdfCore.FillRule.EvenOdd?Clipper2Lib.FillRule.EvenOdd:Clipper2Lib.FillRule.NonZero);OutputGuard(result);return result;}
        Clipper2Lib.Paths64 Clip(Clipper2Lib.Paths64 subject)
        {
            foreach(var clip in _path.Clips)
            {
                _budget.Check();
                // Once the subject is empty, further clips cannot add anything back.
                if(subject.Count==0)break;
                var curveTolerance=options.ToleranceMm/4d/_mmPerUnit;
                // Clip paths are flattened in page space with the same curve tolerance as the
                // fill.
                var parsed=PathFlattener.Flatten(clip.Segments,VelvaZa.PdfCore.PdfMatrix.Identity,curveTolerance,0,_budget);
                var restored=Quantise(parsed.Select(p=>p.Points),false);
                var normalized=Normalise(restored,clip.Rule);
                // A clip whose region is empty removes everything, so the result is empty without
                // running Intersect.
                if(normalized.Count==0)return new();
                Guard(new Clipper2Lib.Paths64(subject.Concat(normalized)));
                // Both operands are already normalised unions, so NonZero intersects their covered
                // regions whatever rule each clip used.
                subject=Clipper2Lib.Clipper.Intersect(subject,normalized,Clipper2Lib.FillRule.NonZero);
                OutputGuard(subject);
            }
            return subject;
        }
        void OutputGuard(Clipper2Lib.Paths64 paths)
        {
            _budget.Check();
            // Same vertex cap as the inputs, applied to what Clipper produced.
            if(paths.Sum(p=>p.Count)>options.MaximumVertices)throw new GeometryUnavailable("geometry-output-limit","Boolean output exceeded vertex limit");
        }
        void Guard(Clipper2Lib.Paths64 paths)
        {
            _budget.Check();
            if(++_booleans>128)throw new GeometryUnavailable("geometry-boolean-limit","Too many polygon operations");
            if(paths.Sum(p=>p.Count)>options.MaximumVertices)throw new GeometryUnavailable("geometry-boolean-input-limit","Polygon input vertex limit exceeded");
            // Estimate active scanline addition/removal/query work before Clipper
            // builds adversarial comb arrangements.
            var edges=new List<(long MinX,long MaxX,long MinY,long MaxY)>();
            // Each edge is reduced to its bounding box; the modulo adds the closing edge from the
            // last vertex back to the first.
            foreach(var p in paths)for(int i=0;i<p.Count;i++)
            {var a=p[i];var b=p[(i+1)%p.Count];edges.Add((Math.Min(a.X,b.X),Math.Max(a.X,b.X),Math.Min(a.Y,b.Y),Math.Max(a.Y,b.Y)));}
            if(edges.Count==0)return;
            // Maps y linearly to bands 0–127. With minimumY 0 and maximumY 1000, y=500 gives 63.5,
            // truncated to band 63.
            long minimumY=edges.Min(e=>e.MinY),maximumY=edges.Max(e=>e.MaxY);int Band(long y)=>maximumY==minimumY?0:(int)Math.Clamp(((double)(y-minimumY)/(maximumY-minimumY))*127d,0,127);
            var endpoints=edges.Select(e=>(Band(e.MinY),Band(e.MaxY))).ToArray();
            // Edges are swept in order of MinX, so every edge still active overlaps the current
            // one in x.
            var order=Enumerable.Range(0,edges.Count).ToList();order.Sort((a,b)=>edges[a].MinX.CompareTo(edges[b].MinX));
            // Stamping seen with the running counter test avoids clearing the array per edge when
            // one edge sits in several bands.
            var buckets=new HashSet<int>[128];var active=new PriorityQueue<int,long>();int work=0;int[] seen=new int[edges.Count];int test=0;
            foreach(var i in order)
            {
                var cur=edges[i];test++;
                // Edges whose MaxX lies left of the current MinX can no longer overlap anything
                // later and are dropped from their bands.
                while(active.TryPeek(out var old,out var right)&&right<cur.MinX)
                {active.Dequeue();var (start,end)=endpoints[old];for(int b=start;b<=end;b++){_budget.Step(1);buckets[b]?.Remove(old);}}
                var range=endpoints[i];
                for(int b=range.Item1;b<=range.Item2;b++)
                {
                    _budget.Step(1);var bucket=buckets[b];if(bucket is null)continue;
                    // A candidate counts only when the y ranges also overlap; together with the x
                    // overlap its box meets the current edge's box. Past 20,000 such pairs the
                    // operation is refused.
                    foreach(var j in bucket){_budget.Step(1);if(seen[j]==test)continue;seen[j]=test;var r=edges[j];if(r.MinY<=cur.MaxY&&r.MaxY>=cur.MinY&&++work>20_000)throw new GeometryUnavailable("geometry-intersection-limit","Dense edge arrangement exceeds intersection candidate budget");}
                }
                for(int b=range.Item1;b<=range.Item2;b++){_budget.Step(1);(buckets[b]??=new()).Add(i);}
                active.Enqueue(i,cur.MaxX);
            }
        }
        static (VelvaZa.PdfCore.PdfMatrix,double) Inverse(VelvaZa.PdfCore.PdfMatrix m)
        {
            double det=m.A*m.D-m.B*m.C,norm=m.A*m.A+m.B*m.B+m.C*m.C+m.D*m.D;
            // The largest singular value of the 2×2 part: for A=2, D=3, norm is 13 and det is 6,
            // so sqrt((13+sqrt(169−144))/2) = 3. Max(0,…) keeps rounding from producing a negative
            // root.
            double scale=Math.Sqrt((norm+Math.Sqrt(Math.Max(0,norm*norm-4*det*det)))/2);
            if(!double.IsFinite(det)||!double.IsFinite(scale)||det==0||scale==0)throw new GeometryUnavailable("geometry-singular-ctm","Stroking CTM is singular or outside numeric range");
            // Standard inverse of the affine matrix [A B C D E F]; the translation terms undo E
            // and F after the linear inverse.
            return(new VelvaZa.PdfCore.PdfMatrix(m.D/det,-m.B/det,-m.C/det,m.A/det,(m.C*m.F-m.D*m.E)/det,(m.B*m.E-m.A*m.F)/det),scale);
        }
    }
}
