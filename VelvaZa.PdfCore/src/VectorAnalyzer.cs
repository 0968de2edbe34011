/*
 * Analyzes one page's content into painted paths and diagnostics, and optionally into image
 * instances. Each public entry point builds a fresh Session that owns the counters, collected
 * paths and issues for that one call. Run seeds a State with the crop-box clip and walks the page
 * contents. Form XObjects recurse back into Walk through Invoke with a combined matrix, an added
 * BBox clip and a copy of the active-form set. Image XObjects go through Image to EmitImage, and
 * every limitation is recorded through Issue.
 */
namespace VelvaZa.PdfCore;
public sealed partial class VectorAnalyzer{
 IPdfObjectReader r;readonly VectorAnalysisLimits _limits;
 /// <summary>
 /// A null limits argument falls back to one fixed default VectorAnalysisLimits.
 /// </summary>
 public VectorAnalyzer(IPdfObjectReader reader,VectorAnalysisLimits? limits=null){r=reader;_limits=limits??new VectorAnalysisLimits(32,10000,1000000,67108864,1024);}
 public VectorAnalysis Analyze(VectorPageInput page,CancellationToken ct=default,IProgress<PdfAnalysisProgress>?progress=null)
 =>new Session(r,_limits,page,ct,progress,null,null,null).Run();
 public VectorAnalysis VisitPaths(VectorPageInput page,Action<PaintedPath> visitor,CancellationToken ct=default,IProgress<PdfAnalysisProgress>?progress=null)
 =>new Session(r,_limits,page,ct,progress,visitor??throw new ArgumentNullException(nameof(visitor)),null,null).Run();
 /// <summary>
 /// Passes an empty path visitor and sets the image visitor, which puts Issue into image mode: each
 /// issue is forwarded to issueVisitor, and only the first issue of each code is stored.
 /// </summary>
 public VectorAnalysis VisitImages(VectorPageInput page,Action<VelvaZa.PdfCore.Queries.PdfImageInstance> visitor,CancellationToken ct=default,
  IProgress<PdfAnalysisProgress>? progress=null,Action<string,string,SourceBinding?>? issueVisitor=null)
 =>new Session(r,_limits,page,ct,progress,_=>{ },visitor??throw new ArgumentNullException(nameof(visitor)),issueVisitor).Run();
 sealed partial class Session{ // one call → one mutable session
  IPdfObjectReader r;VectorAnalysisLimits limits;VectorPageInput p;CancellationToken ct;IProgress<PdfAnalysisProgress>? progress;
  readonly List<PaintedPath> _paths=new();readonly List<AnalysisIssue> _issues=new();Action<PaintedPath>? _observe;Action<VelvaZa.PdfCore.Queries.PdfImageInstance>? _observeImage;
  /// <summary>
  /// _imageIssueKinds remembers the issue codes already stored in image mode, and _exhausted marks
  /// that the clip budget has run out.
  /// </summary>
  readonly HashSet<string> _imageIssueKinds=new(StringComparer.Ordinal);int _operators,_bytes,_invocations,_painted,_images;bool _exhausted,_diagnosticsTruncated;Action<string,string,SourceBinding?>? _issue;
  public Session(IPdfObjectReader r,VectorAnalysisLimits limits,VectorPageInput page,CancellationToken ct,IProgress<PdfAnalysisProgress>? progress,Action<PaintedPath>? visitor,
   Action<VelvaZa.PdfCore.Queries.PdfImageInstance>? imageVisitor,Action<string,string,SourceBinding?>? imageIssues){
   this.r=r;this.limits=limits;p=page;this.ct=ct;this.progress=progress;_observe=visitor;_observeImage=imageVisitor;_issue=imageIssues;}
  public VectorAnalysis Run(){
   // Progress is reported once before the walk, with all counts at zero, and once after it.
   Report();
   if(p.HasAnnotations)Issue("annotations","Annotation appearances are outside this analysis scope");
   // Rotation passes when it is a multiple of 90, so 270 and -90 pass and 45 is flagged.
   if(!double.IsFinite(p.UserUnit)||p.UserUnit<=0||p.Rotation%90!=0)Issue("page-coordinate-metadata","Invalid declared UserUnit/Rotate; physical/page interpretation is incomplete");
   var st=new State();
   // A four-number CropBox becomes the first clip, in page space with the identity matrix;
   // otherwise clipping is marked incomplete.
   if(p.CropBox.Count==4)st=st with{Clips=[RectangleClip("PageCropBox",p.CropBox,PdfMatrix.Identity)]};
   else {Issue("page-box","Missing or invalid page CropBox");st=st with{ClipComplete=false};}
   // The top-level walk starts with an empty form chain, no active forms and depth 0.
   Walk(p.Contents,p.Resources,st,[],[],0);
   Report();return new VectorAnalysis(p.PageIndex,p.DocumentSha256,_paths.ToArray(),_issues.ToArray(),p.UserUnit,p.Rotation);
  }
  void Report()=>progress?.Report(new(PdfAnalysisStage.Analyzing,p.PageIndex,Operations:_operators,Painted:_painted,Diagnostics:_issues.Count,Images:_images));
  void Issue(string code,string detail,SourceBinding? source=null){
   // In image mode, every issue reaches the issue visitor, but a repeated code returns here before
   // it can be stored again.
   if(_observeImage!=null){_issue?.Invoke(code,detail,source);
    if(!_imageIssueKinds.Add(code))return;}
   // Storage stops at 1000 issues; the first overflow replaces the last entry with a
   // diagnostic-limit marker, and later issues are dropped.
   if(_issues.Count<1000)_issues.Add(new(code,detail,source));
   else if(!_diagnosticsTruncated){_diagnosticsTruncated=true;_issues[^1]=new("diagnostic-limit","Diagnostic sample limit exceeded; later limitations may be missing",null);}
  }
  void Invoke(uint resources,string name,State st,IReadOnlyList<FormInvocation> chain,HashSet<PdfObjectId> active,int depth,SourceBinding at){
   // The name is looked up in the given resources' /XObject dictionary; anything that is not a
   // stream is reported as missing.
   var x=r.Get(r.Get(resources,"/XObject"),"/"+name);if(!r.IsStream(x)){Issue("xobject","Missing XObject "+name,at);return;}
   string? sub=r.Name(r.Get(x,"/Subtype"));
   // Images are handled only when an image visitor is set; otherwise they fall through to the
   // non-path-xobject issue below.
   if(sub=="Image"&&_observeImage!=null){Image(x,name,st,at);return;}
   if(sub!="Form"){Issue("non-path-xobject",(sub??"Unknown")+" XObject is outside path analysis",at);return;}
   // The invocation count is incremented only after the depth check passes. Cycle detection needs
   // an object identity, so forms without one are bounded only by depth and the invocation count.
   var id=r.Identity(x);if(depth>=limits.MaxDepth||++_invocations>limits.MaxInvocations||(id!=null&&active.Contains(id))){Issue("form-limit","Form recursion/cycle/invocation limit",at);return;}
   // The active set is copied so that it holds only this form's ancestors; forms invoked side by
   // side do not see each other.
   var nextActive=new HashSet<PdfObjectId>(active);if(id!=null)nextActive.Add(id);
   // The form /Matrix is combined with the current matrix through Then; Numbers throws
   // InvalidDataException unless it holds six finite numbers.
   var fm=r.Get(x,"/Matrix");if(fm!=0){var v=Numbers(fm,6);st=st with{Matrix=new PdfMatrix(v[0],v[1],v[2],v[3],v[4],v[5]).Then(st.Matrix)};}
   var b=r.Get(x,"/BBox");
   if(b==0){Issue("form-bbox","Form has no BBox",at);st=st with{ClipComplete=false};}
   else {
    // When the clip budget is full, the form is skipped, and _exhausted records that later content
    // is unknown.
    if(st.Clips.Count>=limits.MaxClipConstraints){Issue("clip-limit","Clipping constraint budget exceeded; subsequent content unknown",at);_exhausted=true;return;}
    // The BBox clip uses the already-combined matrix, so it lands in the same space as the form's
    // content.
    st=st with{Clips=[.. st.Clips,RectangleClip("FormBBox",Numbers(b,4),st.Matrix)]};
   }
   // Group and optional content are flagged but not evaluated; the form is still walked, with the
   // appearance marked incomplete.
   if(r.Get(x,"/Group")!=0){Issue("form-group","Transparency group compositing is unresolved",at);st=st with{AppearanceComplete=false};}
   if(r.Get(x,"/OC")!=0){Issue("optional-content","Form optional-content visibility is unresolved",at);st=st with{AppearanceComplete=false};}
   // A form without /Resources uses its caller's resource dictionary.
   var res=r.Get(x,"/Resources");if(res==0)res=resources;
   // The chain entry records where the Do was invoked: the stream, the content index and the
   // operator offset.
   var child=new FormInvocation(id,name,at.Stream,at.ContentIndex,at.OperatorOffset);
   Walk([new ContentPart(id,r.Decode(x))],res,st,[.. chain,child],nextActive,depth+1);
  }
  void Image(uint image,string name,State st,SourceBinding at){
   // Accepts only positive whole numbers up to int.MaxValue: 100.0 gives 100, while 0, -3, 2.5 or
   // a missing key give null.
   int? Integer(string key){var x=r.Number(r.Get(image,key));return x is double v&&v>0&&v<=int.MaxValue&&v==Math.Truncate(v)?(int)v:null;}
   var width=Integer("/Width");var height=Integer("/Height");var maskObject=r.Get(image,"/ImageMask");bool mask=r.Boolean(maskObject)??false;
   // An image mask that omits /BitsPerComponent defaults to 1 bit.
   var bits=Integer("/BitsPerComponent");if(mask&&r.Get(image,"/BitsPerComponent")==0)bits=1;
   // Metadata is valid only with both dimensions, a bit depth of 1, 2, 4, 8 or 16, a depth of 1
   // for masks, and a boolean /ImageMask if one is present; a mask declared with 8 bits fails.
   bool metadata=width!=null&&height!=null&&bits is 1 or 2 or 4 or 8 or 16&&(!mask||bits==1)&&(maskObject==0||r.Boolean(maskObject)!=null);
   var colorSpace=r.Get(image,"/ColorSpace");string? space=r.Name(colorSpace);
   // For an array color space, the family name comes from its first element, so [/ICCBased …]
   // gives ICCBased.
   if(r.IsArray(colorSpace)){var pieces=r.Items(colorSpace);if(pieces!=null&&pieces.Count>0)space=r.Name(pieces[0]);}
   var smask=r.Get(image,"/SMask");
   // The soft mask counts as set when the graphics state has one or /SMask is present and is not
   // the name None; any /Mask entry counts as an explicit mask.
   EmitImage(r.Identity(image),name,width,height,bits,mask,space,r.Get(image,"/Mask")!=0,st.SoftMask||(smask!=0&&r.Name(smask)!="None"),
    r.Boolean(r.Get(image,"/Interpolate"))??false,metadata,st,at);
  }
  void EmitImage(PdfObjectId? image,string name,int? width,int? height,int? bits,bool mask,string? space,bool explicitMask,
   bool softMask,bool interpolate,bool metadata,State st,SourceBinding at,bool inline=false){
   if(!metadata)Issue("image-metadata","Image dimensions/bit depth missing or invalid; encoded pixels are not validated",at);
   var sampling=width!=null&&height!=null?VelvaZa.PdfCore.Queries.PdfImageSampling.Calculate(width.Value,height.Value,st.Matrix,p.UserUnit):null;
   // Geometry is usable only when all six matrix entries are finite.
   var geometry=double.IsFinite(st.Matrix.A)&&double.IsFinite(st.Matrix.B)&&double.IsFinite(st.Matrix.C)&&double.IsFinite(st.Matrix.D)&&double.IsFinite(st.Matrix.E)&&double.IsFinite(st.Matrix.F);
   // Scale is resolved only when both directional PPI values exist, the rotation is a multiple of
   // 90 and the geometry is finite.
   var scale=sampling is{MinimumDirectionalPpi:not null,MaximumDirectionalPpi:not null}&&p.Rotation%90==0&&geometry;
   if(!scale)Issue("image-placement","Image has unresolved dimensions, scale, singular/non-finite matrix or invalid page coordinates",at);
   // _images++ gives sequential indexes from 0; with no image visitor, the null-conditional call
   // skips its arguments, so the counter does not advance.
   _observeImage?.Invoke(new(_images++,at,image,name,width,height,bits,mask,space,explicitMask,softMask,interpolate,geometry?st.Matrix:null,sampling,st.Clips.Count,
    VelvaZa.PdfCore.Queries.PdfImageQueries.ImageMetadata(metadata),VelvaZa.PdfCore.Queries.PdfImageQueries.ImagePlacement(scale),VelvaZa.PdfCore.Queries.PdfImageQueries.ImageClips(st.ClipComplete),inline){FillAlpha=st.FillAlpha});
  }
  int? ImageComponents(uint resources,string name,int depth=0){
   // The depth guard stops alias chains that loop back on themselves.
   if(depth>16)return null;
   if(name=="DeviceGray")return 1;if(name=="DeviceRGB")return 3;if(name=="DeviceCMYK")return 4;
   // A named alias recurses, so a resource entry naming DeviceRGB yields 3.
   var cs=r.Get(r.Get(resources,"/ColorSpace"),"/"+name);var alias=r.Name(cs);if(alias!=null)return ImageComponents(resources,alias,depth+1);
   if(!r.IsArray(cs))return null;var a=r.Items(cs);if(a.Count==0)return null;
   // Indexed and Separation count as one component per sample, ICCBased takes a whole-number /N
   // from 1 to 15, and DeviceN counts 1 to 32 colorant names.
   return r.Name(a[0])switch{ "Indexed"or"Separation"=>1,"CalGray"=>1,"CalRGB"or"Lab"=>3,
    "ICCBased" when a.Count>=2&&r.Number(r.Get(a[1],"/N"))is>=1 and<=15 and{} n&&n==Math.Truncate(n)=>(int)n,
    "DeviceN" when a.Count>=2&&r.IsArray(a[1])&&r.Items(a[1]).Count is>0 and<=32=>r.Items(a[1]).Count, _=>null };
  }
  PdfPaint ColorSpace(uint resources,string name,SourceBinding at){
   // Device spaces start at black: gray [0], RGB [0,0,0], CMYK [0,0,0,1].
   if(name=="DeviceGray"||name=="DeviceRGB"||name=="DeviceCMYK") return new(name,name=="DeviceGray"?[0]:name=="DeviceRGB"?[0,0,0]:[0,0,0,1],Array.Empty<string>(),null,true);
   var obj=r.Get(r.Get(resources,"/ColorSpace"),"/"+name);var alias=r.Name(obj);
   // Only aliases that name a device space are followed.
   if(alias is "DeviceGray" or "DeviceRGB" or "DeviceCMYK")return ColorSpace(resources,alias,at);
   var a=r.IsArray(obj)?r.Items(obj):[];var kind=a.Count>0?r.Name(a[0]):null;
   // Separation and DeviceN need the names, alternate space and tint transform entries; each
   // colorant starts at tint 1.
   if((kind=="Separation"||kind=="DeviceN")&&a.Count>=4){
    var names=kind=="Separation"?new[]{r.Name(a[1])}:r.Items(a[1]).Select(r.Name).ToArray();
    if(names.Length>0&&names.All(x=>x!=null))return new(kind,Enumerable.Repeat(1d,names.Length).ToArray(),names.Select(x=>x!).ToArray(),r.Identity(obj),true);
   }
   // Every other family, and any unnamed colorant, is flagged and returns empty components with
   // the final flag false.
   Issue("color-space","Native interpretation of "+(kind??name)+" is unsupported; no RGB substitution",at);
   return new(kind??name,Array.Empty<double>(),Array.Empty<string>(),r.Identity(obj),false);
  }
  State ExtState(uint resources,string name,State st,SourceBinding at){
   // A missing dictionary leaves the state unchanged except that the appearance is marked
   // incomplete.
   var g=r.Get(r.Get(resources,"/ExtGState"),"/"+name);if(!r.IsDictionary(g)){Issue("extgstate","Missing ExtGState "+name,at);return st with{AppearanceComplete=false};}
   Issue("extgstate-partial","ExtGState alpha/overprint/line state retained; remaining rendering semantics unresolved",at);
   // Absent keys keep the current values; cap and join are truncated to integers.
   var line=st.Line with{Width=r.Number(r.Get(g,"/LW"))??st.Line.Width,Cap=(int)(r.Number(r.Get(g,"/LC"))??st.Line.Cap),
    Join=(int)(r.Number(r.Get(g,"/LJ"))??st.Line.Join),MiterLimit=r.Number(r.Get(g,"/ML"))??st.Line.MiterLimit};
   // The dash is replaced only by a two-element /D array; a missing phase becomes 0, and
   // non-numeric dash entries throw.
   var d=r.Get(g,"/D");if(r.IsArray(d)){var ch=r.Items(d);if(ch.Count==2)line=line with{Dash=Numbers(ch[0]),DashPhase=r.Number(ch[1])??0};}
   // Without /op, fill overprint follows /OP when /OP is present; for example, /OP true alone also
   // turns fill overprint on.
   var strokeOp=r.Boolean(r.Get(g,"/OP"))??st.StrokeOp;var fillOp=r.Boolean(r.Get(g,"/op"))??(r.Get(g,"/OP")!=0?strokeOp:st.FillOp);
   // An absent /SMask keeps the current flag, the name None clears it, and any other value sets
   // it.
   var sm=r.Get(g,"/SMask");
   return st with{Line=line,FillAlpha=r.Number(r.Get(g,"/ca"))??st.FillAlpha,StrokeAlpha=r.Number(r.Get(g,"/CA"))??st.StrokeAlpha,FillOp=fillOp,
    StrokeOp=strokeOp,OpMode=(int)(r.Number(r.Get(g,"/OPM"))??st.OpMode),Blend=r.Name(r.Get(g,"/BM"))??st.Blend,
    SoftMask=sm==0?st.SoftMask:r.Name(sm)!="None",AppearanceComplete=false};
  }
  /// <summary>
  /// Throws InvalidDataException for a non-array, a non-number entry, a wrong count or a non-finite
  /// value.
  /// </summary>
  double[] Numbers(uint array,int? expected=null){if(!r.IsArray(array))throw new InvalidDataException("Expected numeric array");
   var ns=r.Items(array).Select(x=>r.Number(x)??throw new InvalidDataException("Expected number")).ToArray();
   if((expected!=null&&ns.Length!=expected)||ns.Any(x=>!double.IsFinite(x)))throw new InvalidDataException("Invalid numeric array");return ns;}
  static double[] ArrayNumbers(string array){
   // The text must start with '[' and end with ']', so "[3 2]" yields 3 and 2, and any non-numeric
   // token throws.
   if(!array.StartsWith('[')||!array.EndsWith(']'))throw new InvalidDataException("Expected dash array");
   return ContentLexer.Tokens(System.Text.Encoding.Latin1.GetBytes(array[1..^1])).Select(t=>t.Number is {} x&&double.IsFinite(x)?x:throw new InvalidDataException("Invalid dash value")).ToArray();
  }
  /// <summary>
  /// From [x0 y0 x1 y1], the path moves to (x0,y0), draws lines to (x1,y0), (x1,y1) and (x0,y1),
  /// then closes, using the nonzero rule, with each segment carrying the matrix m.
  /// </summary>
  static ClipConstraint RectangleClip(string kind,IReadOnlyList<double> b,PdfMatrix m)=>new(kind,[
   new(PathVerb.Move,[new(b[0],b[1])],m,null),new(PathVerb.Line,[new(b[2],b[1])],m,null),new(PathVerb.Line,[new(b[2],b[3])],m,null),new(PathVerb.Line,[new(b[0],b[3])],m,null),new(PathVerb.Close,[],m,null)],
   FillRule.NonZero,null);
 }
}
