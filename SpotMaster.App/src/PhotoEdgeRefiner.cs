/*
 * Refines one object's mask edge: it rasterises the object's current shape into a pixel crop of
 * the photo, moves boundary pixels onto the colour edge between nearby inner and outer samples,
 * and records the difference as add and remove area edits. Refine builds a signed field from the
 * rasters, lets KeepConnectedEdge undo disconnected changes, traces the field back into page
 * units, clips it and passes it to Commit. Every raster shares one crop size and BGRA index
 * layout, so pixel i has alpha at 4*i+3.
 */
using System.Runtime.InteropServices;
using Clipper2Lib; using System.Drawing;
using System.Drawing.Imaging; using Clipper = Clipper2Lib.Clipper;
namespace SpotMaster.App;
/// <summary>Moves a photo mask's edge onto the colour boundary between its inner and outer samples and records the change as area edits.</summary>
static class PhotoEdgeRefiner{
/// <summary>
/// Page points are multiplied by Units to give Clipper integer coordinates; BandPt is the band
/// width in points, used for shrinking, growing and padding.
/// </summary>
const double Units=10000;internal const double BandPt=2.834645669291339;
 internal static PageMask Refine(PagePreview page,Bitmap original,SpotImage image,PageMask mask,string id,CancellationToken ct,CanvasPoint[][]? smallSubject=null,Paths64? component=null){
  // Edge is cleared so the current fill is built without its edge setting; with no bands there is
  // nothing to refine.
  var bands=MaskGeometry.Build(page.Data,mask.PreviewObject(id,false) with{Edge=default},false,ct);if(bands.Count==0)return mask;
  // layer is the object's full built contour, while prior can be narrowed to one component; Commit
  // compares added area against layer and removed area against prior.
  var layer=bands[0].Rings;Paths64 prior=component??layer;
  if(smallSubject!=null&&mask.PhotoFor(id) is {} edited&&mask.StrokesFor(id).All(edit=>edit.Area!=null)){
   // Exact object proposals do not need colour tracing; protected photo edits are kept by Commit below.
   var subject=MaskGeometry.Coverage(smallSubject);if(Clipper.Area(Clipper.Intersect(prior,subject,FillRule.NonZero))>=.85*Clipper.Area(subject)){
    // Existing photo edits are grown by one band, so that ring is taken out of prior before the
    // proposal is merged in.
    var grown=Clipper.InflatePaths(MaskGeometry.Coverage(edited.Rings),BandPt*Units,JoinType.Miter,EndType.Polygon,2,4);
    var fixedPrior=Clipper.Difference(prior,grown,FillRule.NonZero);fixedPrior.AddRange(subject);return Commit(Clipper.Union(fixedPrior,FillRule.NonZero));}}
  // sx and sy convert points to pixels of the original bitmap.
  var b=Clipper.GetBounds(prior);double sx=original.Width/page.Data.WidthPt,sy=original.Height/page.Data.HeightPt;
  double pad=2*BandPt;
  // The crop is the prior's bounds padded by two bands on each side, floored or ceiled to whole
  // pixels and clamped to the image.
  var crop=Rectangle.FromLTRB(Math.Max(0,(int)Math.Floor((b.left/Units-pad)*sx)),Math.Max(0,(int)Math.Floor((b.top/Units-pad)*sy)),
   Math.Min(original.Width,(int)Math.Ceiling((b.right/Units+pad)*sx)),Math.Min(original.Height,(int)Math.Ceiling((b.bottom/Units+pad)*sy)));
  if(crop.Width<3||crop.Height<3)return mask;
  // Traced contour points are divided by 1000 to give crop pixels, then mapped back to page units.
  int w=crop.Width,h=crop.Height;Point64 ToPage(Point64 p)=>new((crop.X+p.X/1000.0)/sx*Units,(crop.Y+p.Y/1000.0)/sy*Units);
  Paths64 Inflated(double amount)=>Clipper.InflatePaths(prior,amount*Units,JoinType.Miter,EndType.Polygon,2,4);
  PointF ToPixel(Point64 p)=>new((float)(p.X/Units*sx-crop.X),(float)(p.Y/Units*sy-crop.Y));
  // Draws rings antialiased in white on a transparent crop-sized bitmap, so alpha holds the
  // coverage from 0 to 255.
  byte[] Pixels(Paths64 rings){
   using var shape=new Bitmap(w,h,PixelFormat.Format32bppArgb);
   using(var g=Graphics.FromImage(shape))using(var path=new System.Drawing.Drawing2D.GraphicsPath()){
    g.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.AntiAlias;foreach(var ring in rings)
     if(ring.Count>=3)path.AddPolygon(ring.Select(ToPixel).ToArray());
    g.FillPath(Brushes.White,path);}
   return ReadPixels(shape,new Rectangle(0,0,w,h));}
  // inner and outer sit one band inside and outside the prior; if shrinking erases the shape there
  // are no inner samples.
  var inner=Inflated(-BandPt);if(inner.Count==0)return mask;
  var outer=Inflated(BandPt);
  byte[] inside=Pixels(inner),allowed=Pixels(outer);
  // insideSeed points to nearby pixels with inner alpha of at least 224, allowedSeed to nearby
  // pixels with outer alpha of at most 31, and -1 means none was found.
  int[] insideSeed=FindNearestSeeds(inside,w,h,true,ct),allowedSeed=FindNearestSeeds(allowed,w,h,false,ct);
  var coverage=Pixels(prior);var colors=ReadPixels(original,crop);
  var @field=new float[w*h];double reach=9.921259842519685*Math.Max(sx,sy);bool changed=false;
  // Pixels in the band between the inner and outer samples take their position on the colour line between the nearest samples.
  for(int i=0;i<@field.Length;i++){if(i%w==0)ct.ThrowIfCancellationRequested();@field[i]=coverage[4*i+3]/127.5f-1;
   // Only pixels between the solid inner core and the clear outside are retraced.
   if(inside[4*i+3]>=224||allowed[4*i+3]<=31)continue;
   int seed=insideSeed[i],bgSeed=allowedSeed[i];if(seed<0||bgSeed<0)continue;
   // Distances are squared, so reach, in pixels, is squared too.
   if(Distance(i,seed,w)>reach*reach||Distance(i,bgSeed,w)>reach*reach)continue;
   int off=4*i,a=4*seed,bgOffset=4*bgSeed;
   int dx=colors[a]-colors[bgOffset],dy=colors[a+1]-colors[bgOffset+1],dz=colors[a+2]-colors[bgOffset+2];
   // Samples closer than 52 per channel in combined colour (52 squared is 2704) give no usable
   // edge.
   int contrast=dx*dx+dy*dy+dz*dz;if(contrast<2704)continue;
   // local projects the pixel's colour onto the line from outer to inner sample; a colour midway
   // gives 0.5, so the field becomes 0 and the edge passes through it.
   float local=Math.Clamp((dx*(colors[off]-colors[bgOffset])+dy*(colors[off+1]-colors[bgOffset+1])+dz*(colors[off+2]-colors[bgOffset+2]))/(float)contrast,0f,1f);
   float rx=colors[off]-colors[bgOffset]-local*dx,ry=colors[off+1]-colors[bgOffset+1]-local*dy,rz=colors[off+2]-colors[bgOffset+2]-local*dz;
   // Colours too far off the line keep their coverage value.
   if(rx*rx+ry*ry+rz*rz>81f+.04f*contrast)continue;@field[i]=2f*local-1f;changed=true;}
  if(!changed)return mask;
  KeepConnectedEdge(@field,coverage,inside,allowed,w,h,ct);
  var artwork=new Paths64(MaskContours.Trace(@field,w,h,ct).Select(ring=>new Path64(ring.Select(ToPage))));
  var photoRect=new Path64(image.Quad.Select(p=>new Point64(p[0]*Units,p[1]*Units)));
  var photo=new Paths64{photoRect};
  var brushFill=Clipper.Intersect(outer,photo,FillRule.NonZero);
  var fill=Clipper.Intersect(artwork,brushFill,FillRule.NonZero);fill.AddRange(inner);
  fill.AddRange(Clipper.Difference(prior,photo,FillRule.NonZero));
  return Commit(Clipper.Union(fill,FillRule.NonZero));
  // Only area outside the protected photo edits is recorded, as one edit for gained area and one
  // for lost area.
  PageMask Commit(Paths64 contour){
   var strokes=mask.StrokesFor(id);
   var added=Clipper.Difference(Clipper.Difference(contour,layer,FillRule.NonZero),MaskGeometry.ProtectPhotoEdits(strokes,false,ct,default),FillRule.NonZero);
   var removed=Clipper.Difference(Clipper.Difference(prior,contour,FillRule.NonZero),MaskGeometry.ProtectPhotoEdits(strokes,true,ct,default),FillRule.NonZero);
   var result=mask;
   if(added.Count>0)result=result.AddStroke(MaskGeometry.CreateAreaEdit(added,false),id);
   if(removed.Count>0)result=result.AddStroke(MaskGeometry.CreateAreaEdit(removed,true),id);
   if(!ReferenceEquals(result,mask))MaskGeometry.Build(page.Data,result.PreviewObject(id,false),false,ct);
   return result;}
 }
 // Pixels whose side is not connected to trusted pixels of that side fall back to the original coverage.
 static void KeepConnectedEdge(float[] @field,byte[] coverage,byte[] core,byte[] allowed,int width,int height,CancellationToken ct){
  // Core and Target use the same 224 and 31 alpha limits as the seeds.
  bool Inside(int i)=>coverage[4*i+3]>=128;bool Core(int i)=>core[4*i+3]>=224;bool Target(int i)=>allowed[4*i+3]<=31;
  bool[] pos=Connected(Inside,Core);
  bool[] neg=Connected(i=>!Inside(i),Target);
  // A pixel reached by neither flood keeps its original coverage.
  for(int i=0;i<@field.Length;i++){if(i%width==0)ct.ThrowIfCancellationRequested();if(!(Inside(i)?pos[i]:neg[i]))@field[i]=coverage[4*i+3]/127.5f-1;}
  bool[] posTouch=Connected(i=>@field[i]>0,Core);
  bool[] negTouch=Connected(i=>@field[i]<=0,Target);
  for(int i=0;i<@field.Length;i++){if(i%width==0)ct.ThrowIfCancellationRequested();bool value=@field[i]>0;
   // A positive pixel that was inside and connected before, but no longer reaches the core through
   // positive pixels, is pushed to at least -0.05 so it traces as outside.
   if(value&&!posTouch[i]&&pos[i])@field[i]=-Math.Max(.05f,@field[i]);
   else if(value!=Inside(i)&&!(value?posTouch[i]:negTouch[i]))@field[i]=coverage[4*i+3]/127.5f-1;}
  // Breadth-first flood over four neighbours, starting from trusted pixels that also satisfy
  // inside and spreading only through inside pixels.
  bool[] Connected(Func<int,bool> inside,Func<int,bool> trusted){
   var visited=new bool[width*height];var pending=new Queue<int>();
   void Visit(int i){if(visited[i]||!inside(i))return;visited[i]=true;pending.Enqueue(i);}
   for(int i=0;i<visited.Length;i++){if(i%width==0)ct.ThrowIfCancellationRequested();if(trusted(i)&&inside(i)){visited[i]=true;pending.Enqueue(i);}}
   for(int work=0;pending.TryDequeue(out int i);)
   {if(++work%4096==0)ct.ThrowIfCancellationRequested();int x=i%width,y=i/width;if(x>0)Visit(i-1);if(x+1<width)Visit(i+1);if(y>0)Visit(i-width);if(y+1<height)Visit(i+width);}
   return visited;
  }
 }
 static byte[] ReadPixels(Bitmap bitmap,Rectangle area){
  var data=bitmap.LockBits(area,ImageLockMode.ReadOnly,PixelFormat.Format32bppArgb);
  try{int row=area.Width*4;var pixels=new byte[row*area.Height];
   // Rows are copied one by one because Stride can be larger than the row's width times four.
   for(int y=0;y<area.Height;y++)Marshal.Copy(data.Scan0+y*data.Stride,pixels,y*row,row);
   return pixels;
  }finally{bitmap.UnlockBits(data);}
 }
 static int[] FindNearestSeeds(byte[] coverage,int w,int h,bool inside,CancellationToken ct){
  var seeds=new int[w*h];
  for(int i=0;i<seeds.Length;i++){var a=coverage[4*i+3];seeds[i]=(inside?a>=224:a<=31)?i:-1;}
  // One forward and one backward raster pass; each pixel tries the seeds of the left or right
  // neighbour and the three pixels in the row already visited. In a row with a seed at x=0, the
  // forward pass gives every pixel seed 0.
  for(int pass=0;pass<2;pass++){for(int row=0;row<h;row++){ct.ThrowIfCancellationRequested();int dir=pass==0?1:-1,y=pass==0?row:h-1-row;
    for(int col=0;col<w;col++){int x=pass==0?col:w-1-col,i=y*w+x,best=seeds[i];int distance;
     void Try(int u,int v){if((uint)u>=(uint)w||(uint)v>=(uint)h)return;int s=seeds[v*w+u];if(s<0)return;int d=Distance(i,s,w);if(d<distance){best=s;distance=d;}}
     // Pixels that are seeds themselves keep their own index.
     if(best!=i){distance=best<0?int.MaxValue:Distance(i,best,w);Try(x-dir,y);Try(x-1,y-dir);Try(x,y-dir);Try(x+1,y-dir);seeds[i]=best;}
    }}}
  return seeds;
 }
 /// <summary>
 /// Squared Euclidean distance between two flat pixel indices.
 /// </summary>
 static int Distance(int a,int b,int width){int dx=a%width-b%width,dy=a/width-b/width;return dx*dx+dy*dy;}
}
