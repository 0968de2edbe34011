/*
 * Builds one page's content stream and resource dictionary through the owning composer's native
 * qpdf document. Placement, stroke and fill operators are first written into a private
 * StringBuilder and then appended to Content through one length-checked step. Colour-space,
 * XObject and ExtGState subdictionaries are attached to Resources only when first needed. Each
 * spot colour becomes a Separation space with a CMYK alternate, and there is a single shared
 * overprint state. VerifyResources later checks that another document's resources still hold those
 * entries unchanged.
 */
using System.Globalization;
using System.Text;
using VelvaZa.DieCut.Pdf;
using VelvaZa.PdfCore;
using VelvaZa.PdfCore.Composition;
using VelvaZa.PdfCore.Pages;

namespace VelvaZa.PdfCore.Qpdf;
/// <summary>Page-scoped composition backend building content and resources through qpdf primitives.</summary>
public sealed class QpdfCompositionPage
{
    /// <summary>
    /// Supplies the native document and the EnsureBuilding, Resolve and ReserveGeneratedCharacters
    /// checks used here.
    /// </summary>
    private readonly QpdfComposer _owner;
    /// <summary>
    /// Handles of lazily created subdictionaries; zero in _colors or _xobjects means that
    /// subdictionary has not been added to Resources yet.
    /// </summary>
    private uint _colors,_xobjects,_states; private string? _overprint; private QpdfDoc D=>_owner.NativeDocument; internal uint Resources{get;}
    internal PdfPageRectangle Media{get;} internal PdfPageRectangle Trim{get;}
    /// <summary>
    /// Accumulated page operators; Append keeps the total within 32 MiB of characters.
    /// </summary>
    internal readonly StringBuilder Content=new();
    /// <summary>
    /// Maps resource names to XObject handles; its count also numbers the generated /Fm names.
    /// </summary>
    internal readonly Dictionary<string,uint> Forms=new(StringComparer.Ordinal);
    /// <summary>
    /// _formAliases keeps the first name registered for a handle so repeat placements reuse it;
    /// _spots gives each colour its /CS alias; _names detects one spot name reused with different
    /// alternates.
    /// </summary>
    private readonly Dictionary<uint,string> _formAliases=new(); private readonly Dictionary<PdfSpotColor,string> _spots=new(); private readonly Dictionary<string,PdfSpotColor> _names=new(StringComparer.Ordinal);
    /// <summary>
    /// The Resources dictionary exists from construction; its subdictionaries are added later as
    /// needed.
    /// </summary>
    internal QpdfCompositionPage(QpdfComposer owner, PdfPageRectangle media, PdfPageRectangle trim) { _owner=owner; Media=media; Trim=trim; Resources=D.NewDict(); }
    /// <summary>
    /// Generated names use the current count, so after two registrations the next is /Fm2. Any name
    /// already present throws before the handle is stored. TryAdd keeps the earliest alias when a
    /// handle is registered again.
    /// </summary>
    internal string RegisterXObject(uint handle, string? preferred=null) { _owner.EnsureBuilding(); if(_xobjects==0){_xobjects=D.NewDict();D.Set(Resources,"/XObject",_xobjects);} var name=preferred??("/Fm"+Forms.Count.ToString(CultureInfo.InvariantCulture)); if(Forms.ContainsKey(name)) throw new ArgumentException("Resource name already registered"); D.Set(_xobjects,name,handle); Forms.Add(name,handle); _formAliases.TryAdd(handle,name); return name; }
    /// <summary>Places a form under the given matrix, optionally clipped by a path.</summary>
    public void Place(PdfFormReference form, PdfMatrix matrix, PdfWritePath? clip=null, FillRule clipRule=FillRule.NonZero) { _owner.EnsureBuilding(); ValidateMatrix(matrix); if(clipRule is not (FillRule.NonZero or FillRule.EvenOdd)) throw new ArgumentException("Invalid clip rule"); var handle=_owner.Resolve(form); var name=_formAliases.TryGetValue(handle,out var existing)?existing:RegisterXObject(handle); var op=new StringBuilder("q\n"); if(clip is not null){AppendPath(op,clip);op.Append(clipRule==FillRule.EvenOdd?"W* n\n":"W n\n");} op.Append(Cm(matrix)).Append(" cm ").Append(name).Append(" Do\nQ\n"); Append(op); }
    /// <summary>Strokes technical marks in exactly one spot colour; overprinting state is explicit.</summary>
    public void StrokeSpot(IEnumerable<PdfWritePath> paths,PdfSpotColor color,PdfTechnicalStroke? stroke=null){_owner.EnsureBuilding(); stroke??=new(.25,false,1,1,4);if(!double.IsFinite(stroke.Width)||stroke.Width<0||!double.IsFinite(stroke.MiterLimit)||stroke.MiterLimit<1||stroke.Cap is<0 or>2||stroke.Join is<0 or>2)throw new ArgumentException("Invalid technical stroke"); var op=new StringBuilder("q "); if(stroke.Overprint)op.Append(Overprint()).Append(" gs "); op.Append(Spot(color)).Append(" CS 1 SCN ").Append(Number(stroke.Width)).Append(" w ").Append(stroke.Join).Append(" j ").Append(stroke.Cap).Append(" J ").Append(Number(stroke.MiterLimit)).Append(" M [] 0 d\n"); foreach(var path in paths){AppendPath(op,path);op.Append("S\n");CheckLength(op.Length);} op.Append("Q\n"); Append(op);}
    /// <summary>Fills one path with exactly one spot colour; overprinting state is explicit.</summary>
    public void FillSpot(PdfWritePath path,PdfSpotColor color,bool overprint=false,FillRule rule=FillRule.NonZero){_owner.EnsureBuilding(); if(rule is not (FillRule.NonZero or FillRule.EvenOdd))throw new ArgumentException("Invalid fill rule"); var op=new StringBuilder("q "); if(overprint)op.Append(Overprint()).Append(" gs "); op.Append(Spot(color)).Append(" cs 1 scn\n"); AppendPath(op,path); op.Append(rule==FillRule.EvenOdd?"f*\nQ\n":"f\nQ\n"); Append(op);}
    /// <summary>
    /// Tint 0 maps to no ink (C0 all zero) and tint 1 maps to the given CMYK values, through a
    /// linear type-2 function with N 1. An identical colour returns its cached alias. The same name
    /// with different components throws. A page holds at most 1024 spots, and aliases run /CS0,
    /// /CS1 and onward.
    /// </summary>
    internal string Spot(PdfSpotColor color){_owner.EnsureBuilding(); if(string.IsNullOrWhiteSpace(color.Name)||color.Name.Length>1024||color.Name.Contains('\0')||new[]{color.Cyan,color.Magenta,color.Yellow,color.Black}.Any(x=>!double.IsFinite(x)||x<0||x>1))throw new ArgumentException("Spot requires an exact native name and CMYK alternate components in [0,1]"); if(_spots.TryGetValue(color,out var named))return named; if(_names.TryGetValue(color.Name,out var conflict)&&conflict!=color)throw new ArgumentException("Conflicting alternate colours for the same spot name"); if(_spots.Count>=1024)throw new InvalidDataException("Page spot resource budget exceeded"); if(_colors==0){_colors=D.NewDict();D.Set(Resources,"/ColorSpace",_colors);} var func=D.NewDict(); D.Set(func,"/FunctionType",D.NewInt(2));D.Set(func,"/Domain",D.NumberArray([0,1]));D.Set(func,"/C0",D.NumberArray([0,0,0,0]));D.Set(func,"/C1",D.NumberArray([color.Cyan,color.Magenta,color.Yellow,color.Black]));D.Set(func,"/N",D.NewInt(1)); var arr=D.NewArray([D.NewName("/Separation"),D.NewName("/"+color.Name),D.NewName("/DeviceCMYK"),D.MakeIndirect(func)]); var alias="/CS"+_spots.Count.ToString(CultureInfo.InvariantCulture);D.Set(_colors,alias,D.MakeIndirect(arr));_spots.Add(color,alias);_names.Add(color.Name,color);return alias;}
    /// <summary>
    /// Rereads each registered Separation array and function from the given document and compares
    /// the stored components exactly with SequenceEqual. When overprint was used, it also requires
    /// OP, op and OPM 1 under the same state name. Any mismatch throws InvalidDataException.
    /// </summary>
    internal void VerifyResources(QpdfDoc check,uint resources){foreach(var (color,name)in _spots){var a=check.Get(check.Get(resources,"/ColorSpace"),name);if(!check.IsArray(a)||check.Count(a)!=4||check.Name(check.Item(a,0))!="/Separation"||check.Name(check.Item(a,1))!="/"+color.Name||check.Name(check.Item(a,2))!="/DeviceCMYK")throw new InvalidDataException("Output spot resource verification failed");var f=check.Item(a,3);if(check.Num(check.Get(f,"/FunctionType"))!=2||check.Num(check.Get(f,"/N"))!=1||!check.Items(check.Get(f,"/C0")).Select(check.Num).SequenceEqual([0,0,0,0])||!check.Items(check.Get(f,"/C1")).Select(check.Num).SequenceEqual([color.Cyan,color.Magenta,color.Yellow,color.Black]))throw new InvalidDataException("Output spot alternate verification failed");}if(_overprint!=null){var g=check.Get(check.Get(resources,"/ExtGState"),_overprint);if(!check.Bool(check.Get(g,"/OP"))||!check.Bool(check.Get(g,"/op"))||check.Int(check.Get(g,"/OPM"))!=1)throw new InvalidDataException("Output overprint verification failed");}}
    /// <summary>
    /// Creates /GSop once and reuses it afterwards; OP and op enable overprint for stroking and
    /// filling, and OPM 1 selects the nonzero overprint mode.
    /// </summary>
    private string Overprint(){if(_overprint!=null)return _overprint;_states=D.NewDict();var gs=D.NewDict();D.Set(gs,"/Type",D.NewName("/ExtGState"));D.Set(gs,"/OP",D.NewBool(true));D.Set(gs,"/op",D.NewBool(true));D.Set(gs,"/OPM",D.NewInt(1));_overprint="/GSop";D.Set(_states,_overprint,gs);D.Set(Resources,"/ExtGState",_states);return _overprint;}
    /// <summary>
    /// The combined length is checked before reserving or appending, so an operation that fails
    /// validation leaves Content unchanged.
    /// </summary>
    private void Append(StringBuilder op){CheckLength(Content.Length+op.Length);_owner.ReserveGeneratedCharacters(op.Length);Content.Append(op);}
    /// <summary>
    /// The limit is counted in characters: 32 × 1024 × 1024 = 33,554,432.
    /// </summary>
    private static void CheckLength(int length){if(length>32*1024*1024)throw new InvalidDataException("Generated content exceeds 32 MiB");}
    /// <summary>
    /// Accepts 1 to 1,000,000 commands, and the first must be a Move. Unknown verbs expect -1
    /// points and so always fail. A Move at (1, 2) is written as "1 2 m\n". Close writes "h "
    /// without a line break.
    /// </summary>
    private static void AppendPath(StringBuilder op,PdfWritePath path){var n=path.Commands.Count;if(n>1_000_000||n==0)throw new ArgumentException("Path command budget exceeded");var opened=false;foreach(var c in path.Commands){var expected=c.Verb switch{PathVerb.Move=>1,PathVerb.Line=>1,PathVerb.Cubic=>3,PathVerb.Close=>0,_=>-1};if(c.Points.Length!=expected||!opened&&c.Verb!=PathVerb.Move)throw new ArgumentException("Invalid path command");foreach(var p in c.Points)op.Append(Number(p.X)).Append(' ').Append(Number(p.Y)).Append(' ');op.Append(c.Verb switch{PathVerb.Move=>"m\n",PathVerb.Line=>"l\n",PathVerb.Cubic=>"c\n",_=>"h "});opened=true;CheckLength(op.Length);}}
    /// <summary>
    /// Number is called only for its range check; the formatted strings are discarded.
    /// </summary>
    private static void ValidateMatrix(PdfMatrix m){Number(m.A);Number(m.B);Number(m.C);Number(m.D);Number(m.E);Number(m.F);}
    /// <summary>
    /// Operands are written in cm order: a b c d e f.
    /// </summary>
    internal static string Cm(PdfMatrix m)=>$"{Number(m.A)} {Number(m.B)} {Number(m.C)} {Number(m.D)} {Number(m.E)} {Number(m.F)}";
    /// <summary>
    /// Rejects NaN, infinities and magnitudes above 1e12 before formatting.
    /// </summary>
    internal static string Number(double n){if(!double.IsFinite(n)||Math.Abs(n)>1e12)throw new ArgumentOutOfRangeException(nameof(n),"Finite coordinates within ±1e12 required");return PdfNumberText.Format(n);}}
