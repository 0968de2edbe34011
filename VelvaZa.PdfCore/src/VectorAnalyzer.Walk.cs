/*
 * Interprets the decoded content streams of a page or form and turns path construction and
 * painting operators into painted paths and clip constraints. The parts are joined into one
 * buffer, lexed, and each operator is dispatched with the operands gathered since the previous
 * operator; the local functions share the graphics state, the save stack, the path under
 * construction and the current point. Session counters for decoded bytes, operators and painted
 * paths carry across walks, and once the exhausted flag is set every later walk stops at once.
 */
using System.Security.Cryptography;
using System.Text;

namespace VelvaZa.PdfCore;
public sealed partial class VectorAnalyzer{sealed partial class Session{
 /// <summary>
 /// Interprets the content parts of a page or form. The parts are lexed as one stream joined by
 /// newlines, and every operator is bound to its part and its byte offset in that decoded part.
 /// </summary>
 void Walk(IReadOnlyList<ContentPart> parts,uint resources,State st,IReadOnlyList<FormInvocation> chain,HashSet<PdfObjectId> active,int depth){
  // A budget overrun in an earlier walk or a nested form ends this walk before any work.
  if(_exhausted)return;
  var starts=new int[parts.Count];var hashes=new string[parts.Count];int total=0;
  // starts[i] is the offset of part i in the joined buffer, and each part gets one extra byte for
  // its newline separator: parts of 10 and 5 bytes give starts 0 and 11 and a total of 17. checked
  // makes an overflow throw rather than wrap, and each hash is the uppercase hex SHA-256 of that
  // part alone.
  for(int i=0;i<parts.Count;i++){starts[i]=total;total=checked(total+parts[i].Bytes.Length+1);hashes[i]=Convert.ToHexString(SHA256.HashData(parts[i].Bytes));}
  // The byte count accumulates over every walk of the session, so nested forms share one budget.
  _bytes=checked(_bytes+total);
  if(_bytes>limits.MaxDecodedBytes){Issue("decoded-limit","Decoded content byte budget exceeded; subsequent content unknown");_exhausted=true;return;}
  var all=new byte[total];
  // The newline keeps the last token of one part from running into the first token of the next.
  for(int i=0;i<parts.Count;i++){parts[i].Bytes.CopyTo(all,starts[i]);all[starts[i]+parts[i].Bytes.Length]=(byte)'\n';}
  var stack=new Stack<State>();var operands=new List<ContentToken>();var path=new List<VectorSegment>();
  PdfPoint? current=null,subpath=null;FillRule pendingClip=FillRule.None;bool compat=false,textClip=false;int part=0;
  foreach(var token in ContentLexer.Tokens(all)){
   // Operands pile up until the next operator consumes them.
   if(token.Operand){operands.Add(token);continue;}
   if(++_operators>limits.MaxOperators){Issue("operator-limit","Operator budget exceeded; subsequent content unknown");_exhausted=true;return;}
   // Every 4096th operator (the low twelve bits are zero) checks cancellation and reports
   // progress.
   if((_operators&0xFFF)==0){ct.ThrowIfCancellationRequested();Report();}
   while(part+1<starts.Length&&starts[part+1]<=token.Offset)part++;
   var at=new SourceBinding(p.DocumentSha256,p.PageIndex,part,token.Offset-starts[part],parts[part].Id,hashes[part],chain);
   // A bad operand list is reported as an issue and only that operator is skipped; other exception
   // types propagate.
   try{Operator(token,at);}
   catch(InvalidDataException e){Issue("content-operands","Operator "+token.Text+": "+e.Message,at);}
   // Operands are cleared even after a failed operator, so they never leak into the next one.
   operands.Clear();
   if(_exhausted)return;
  }

  // Missing, non-numeric and non-finite operands all throw, which the loop turns into an issue.
  double N(int i)=>i<operands.Count&&operands[i].Number is {} v&&double.IsFinite(v)?v:throw new InvalidDataException("Expected number operand");
  void Count(int n){if(operands.Count!=n)throw new InvalidDataException($"Expected {n} operands");}
  // Returns the decoded name without its slash, so "/CS0" yields "CS0".
  string Name(int i)=>i<operands.Count&&operands[i].RawText is {} t&&t.StartsWith('/')?ContentLexer.DecodeName(t):throw new InvalidDataException("Expected name operand");
  // Each segment keeps the matrix in force when it was added, so a cm inside a path affects only
  // later segments.
  void Add(PathVerb verb,params PdfPoint[] points){path.Add(new(verb,points,st.Matrix));}
  PdfPoint Point(int i)=>new(N(i),N(i+1));

  void Operator(ContentToken token,SourceBinding at){
   switch(token.Text){
    case "q":stack.Push(st);break;
    // Q on an empty save stack is ignored rather than reported.
    case "Q":if(stack.Count>0)st=stack.Pop();break;
    // The new matrix is applied before the current one: cm 2 0 0 2 10 10 on the identity scales by
    // 2 and then shifts by 10,10.
    case "cm":Count(6);st=st with{Matrix=new PdfMatrix(N(0),N(1),N(2),N(3),N(4),N(5)).Then(st.Matrix)};break;
    case "w":Count(1);st=st with{Line=st.Line with{Width=N(0)}};break;
    case "J":Count(1);st=st with{Line=st.Line with{Cap=(int)N(0)}};break;
    case "j":Count(1);st=st with{Line=st.Line with{Join=(int)N(0)}};break;
    case "M":Count(1);st=st with{Line=st.Line with{MiterLimit=N(0)}};break;
    case "d":Count(2);st=st with{Line=st.Line with{Dash=ArrayNumbers(operands[0].RawText??""),DashPhase=N(1)}};break;
    case "ri":case "i":Issue("rendering-state","Rendering intent/flatness is outside path analysis",at);break;
    case "gs":Count(1);st=ExtState(resources,Name(0),st,at);break;
    case "m":Count(2);current=subpath=Point(0);Add(PathVerb.Move,current.Value);break;
    case "l":Count(2);NeedPoint();current=Point(0);Add(PathVerb.Line,current.Value);break;
    case "c":Count(6);NeedPoint();Add(PathVerb.Cubic,Point(0),Point(2),Point(4));current=Point(4);break;
    // v takes the current point as its first control point, and y repeats the end point as its
    // second.
    case "v":Count(4);NeedPoint();Add(PathVerb.Cubic,current!.Value,Point(0),Point(2));current=Point(2);break;
    case "y":Count(4);NeedPoint();Add(PathVerb.Cubic,Point(0),Point(2),Point(2));current=Point(2);break;
    // h without a current point does nothing; otherwise the current point returns to the subpath
    // start.
    case "h":if(current!=null){Add(PathVerb.Close);current=subpath;}break;
    // re adds a closed four-corner subpath: re 0 0 10 5 gives (0,0), (10,0), (10,5), (0,5), and
    // the current point becomes (0,0).
    case "re":{Count(4);double x=N(0),y=N(1),w=N(2),hh=N(3);
     Add(PathVerb.Move,new PdfPoint(x,y));Add(PathVerb.Line,new PdfPoint(x+w,y));Add(PathVerb.Line,new PdfPoint(x+w,y+hh));Add(PathVerb.Line,new PdfPoint(x,y+hh));Add(PathVerb.Close);
     current=subpath=new(x,y);break;}
    // W and W* only mark a pending clip; Paint applies it.
    case "W":pendingClip=FillRule.NonZero;break;
    case "W*":pendingClip=FillRule.EvenOdd;break;
    case "S":Paint(FillRule.None,true,at);break;
    case "s":if(current!=null)Add(PathVerb.Close);Paint(FillRule.None,true,at);break;
    case "f":case "F":Paint(FillRule.NonZero,false,at);break;
    case "f*":Paint(FillRule.EvenOdd,false,at);break;
    case "B":Paint(FillRule.NonZero,true,at);break;
    case "B*":Paint(FillRule.EvenOdd,true,at);break;
    case "b":if(current!=null)Add(PathVerb.Close);Paint(FillRule.NonZero,true,at);break;
    case "b*":if(current!=null)Add(PathVerb.Close);Paint(FillRule.EvenOdd,true,at);break;
    // n paints nothing but still commits a pending clip and clears the path.
    case "n":Paint(FillRule.None,false,at);break;
    case "CS":Count(1);st=st with{Stroke=Space(Name(0),at)};break;
    case "cs":Count(1);st=st with{Fill=Space(Name(0),at)};break;
    // The number of operands is not fixed here; Components checks it against the current space.
    case "SC":case "SCN":st=st with{Stroke=Components(st.Stroke,at)};break;
    case "sc":case "scn":st=st with{Fill=Components(st.Fill,at)};break;
    case "G":Count(1);st=st with{Stroke=Device("DeviceGray",at)};break;
    case "g":Count(1);st=st with{Fill=Device("DeviceGray",at)};break;
    case "RG":Count(3);st=st with{Stroke=Device("DeviceRGB",at)};break;
    case "rg":Count(3);st=st with{Fill=Device("DeviceRGB",at)};break;
    case "K":Count(4);st=st with{Stroke=Device("DeviceCMYK",at)};break;
    case "k":Count(4);st=st with{Fill=Device("DeviceCMYK",at)};break;
    case "sh":Issue("shading","Shading painting is outside path analysis",at);break;
    case "Do":Count(1);Invoke(resources,Name(0),st,chain,active,depth,at);break;
    case "BI":InlineImage(token,at);break;
    case "BT":textClip=false;break;
    // A clipping text mode used inside the block marks the clip set as incomplete at ET.
    case "ET":if(textClip){Issue("text-clip","Text clipping is not represented as path constraints",at);st=st with{ClipComplete=false};textClip=false;}break;
    case "Tr":Count(1);st=st with{TextMode=(int)N(0)};break;
    case "Tj":case "TJ":case "'":case "\"":Issue("text","Text painting is outside path analysis",at);if(st.TextMode>=4)textClip=true;break;
    case "Tc":case "Tw":case "Tz":case "TL":case "Tf":case "Ts":case "Td":case "TD":case "Tm":case "T*":case "d0":case "d1":break;
    case "BMC":case "EMC":break;
    case "BDC":if(operands.Count==2&&operands[0].RawText=="/OC")Issue("marked-content","Optional-content marked content visibility is unresolved",at);break;
    case "MP":case "DP":break;
    // BX and EX toggle one flag, so nesting is not counted and the first EX ends compatibility
    // mode.
    case "BX":compat=true;break;
    case "EX":compat=false;break;
    default:
     if(compat)Issue("compatibility-operator","Unknown operator "+token.Text+" inside BX/EX ignored",at);
     else Issue("content-syntax","Unknown content operator "+token.Text,at);
     break;
   }
  }
  void NeedPoint(){if(current==null)throw new InvalidDataException("Path segment without a current point");}
  void Paint(FillRule fill,bool stroke,SourceBinding at){
   // An empty path, or one ended by n, emits no painted path.
   if(path.Count>0&&(fill!=FillRule.None||stroke)){
    var painted=new PaintedPath(path.ToArray(),st.Matrix,fill,stroke,st.Fill,st.Stroke,st.Line,st.FillAlpha,st.StrokeAlpha,st.FillOp,st.StrokeOp,st.OpMode,st.Blend,st.SoftMask,
     st.Clips,st.ClipComplete,st.AppearanceComplete,at);
    _painted++;
    // When an observer is set it receives each painted path instead of the list storing it.
    if(_observe!=null)_observe(painted);else _paths.Add(painted);
   }
   // A clip set by W or W* takes effect after the painting operator that ends the path.
   if(pendingClip!=FillRule.None&&path.Count>0){
    // Reaching the clip limit sets the exhausted flag, so the walk returns after this operator.
    if(st.Clips.Count>=limits.MaxClipConstraints){Issue("clip-limit","Clipping constraint budget exceeded; subsequent content unknown",at);_exhausted=true;}
    else st=st with{Clips=[.. st.Clips,new ClipConstraint("Path",path.ToArray(),pendingClip,at)]};
   }
   // The path, current point and pending clip are reset after every painting operator.
   pendingClip=FillRule.None;path.Clear();current=subpath=null;
  }
  PdfPaint Space(string name,SourceBinding at){
   // A device space chosen by cs or CS gets its initial paint, without components from the
   // operands.
   if(name is "DeviceGray" or "DeviceRGB" or "DeviceCMYK")return Device(name,at,true);
   return ColorSpace(resources,name,at);
  }
  // A device colour operator; a Default colour space in the resources would remap it.
  PdfPaint Device(string name,SourceBinding at,bool initial=false){
   // name[6..] drops "Device", so DeviceRGB looks up /DefaultRGB; a nonzero handle means the entry
   // exists.
   var def=r.Get(r.Get(resources,"/ColorSpace"),"/Default"+name[6..]);
   if(def!=0)Issue("default-color-space","Default"+name[6..]+" remaps device colour; native values retained",at);
   var paint=ColorSpace(resources,name,at);
   // Components come from every operand in order, after the caller has checked the count.
   return initial?paint:paint with{Components=operands.Select((_,i)=>N(i)).ToArray()};
  }
  PdfPaint Components(PdfPaint paint,SourceBinding at){
   // A trailing name is a pattern; numbers must match the space's component count.
   if(operands.Count>0&&operands[^1].RawText?.StartsWith('/')==true){Issue("color-space","Pattern paint is unsupported; no RGB substitution",at);return paint with{IsKnown=false};}
   // An unknown space or a wrong operand count makes the paint unknown instead of throwing.
   if(!paint.IsKnown||operands.Count!=paint.Components.Count){Issue("color-operands","Colour operands do not match the current colour space",at);return paint with{IsKnown=false};}
   return paint with{Components=operands.Select((_,i)=>N(i)).ToArray()};
  }
  void InlineImage(ContentToken token,SourceBinding at){
   // With no EI the lexer stopped after BI, so nothing that follows can be read.
   if(token.RawText is null){Issue("inline-image","Inline image has no EI boundary; subsequent content unknown",at);_exhausted=true;return;}
   if(_observeImage==null){Issue("non-path-xobject","Inline image is outside path analysis",at);return;}
   var entries=new Dictionary<string,ContentToken>(StringComparer.Ordinal);
   var items=ContentLexer.Tokens(Encoding.Latin1.GetBytes(token.RawText)).ToList();
   // The dictionary is re-lexed and read as key/value pairs in steps of two; a repeated key keeps
   // its last value.
   for(int i=0;i+1<items.Count;i+=2)if(items[i].RawText?.StartsWith('/')==true)entries[ContentLexer.DecodeName(items[i].RawText!)]=items[i+1];
   // The full key wins over its abbreviation when both are present.
   ContentToken? Entry(string shortKey,string longKey)=>entries.TryGetValue(longKey,out var t)||entries.TryGetValue(shortKey,out t)?t:null;
   // Only positive whole numbers within int range count; anything else gives null.
   int? Integer(string s,string l)=>Entry(s,l)?.Number is double v&&v>0&&v<=int.MaxValue&&v==Math.Truncate(v)?(int)v:null;
   bool Flag(string s,string l)=>Entry(s,l)?.Text=="true";
   var width=Integer("W","Width");var height=Integer("H","Height");var bits=Integer("BPC","BitsPerComponent");bool mask=Flag("IM","ImageMask");
   // An image mask without BitsPerComponent defaults to one bit.
   if(mask&&bits==null)bits=1;
   var csText=Entry("CS","ColorSpace")?.RawText;
   // For an array colour space the first name inside the brackets is taken, so [/I /RGB ...] gives
   // I, which then maps to Indexed.
   string? space=csText is null?null:csText.StartsWith('[')?ContentLexer.Tokens(Encoding.Latin1.GetBytes(csText[1..^1])).Select(t=>t.RawText).FirstOrDefault(t=>t?.StartsWith('/')==true) is {} first?ContentLexer.DecodeName(first):null:ContentLexer.DecodeName(csText);
   space=space switch{"G"=>"DeviceGray","RGB"=>"DeviceRGB","CMYK"=>"DeviceCMYK","I"=>"Indexed",_=>space};
   bool components=mask||space=="Indexed"||space!=null&&ImageComponents(resources,space)!=null;
   // Metadata counts as complete only with width, height, a legal bit depth, one bit for masks,
   // and a known component count.
   bool metadata=width!=null&&height!=null&&bits is 1 or 2 or 4 or 8 or 16&&(!mask||bits==1)&&components;
   EmitImage(null,"",width,height,bits,mask,space,false,st.SoftMask,Flag("I","Interpolate"),metadata,st,at,inline:true);
  }
 }
}}
