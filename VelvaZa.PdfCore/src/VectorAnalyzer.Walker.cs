/*
 * Holds the immutable graphics state the session carries through page and form content; each
 * change makes a modified copy with a with-expression, so a state changed for a nested form leaves
 * the caller's instance as it was.
 */
namespace VelvaZa.PdfCore;
public sealed partial class VectorAnalyzer{sealed partial class Session{
 sealed record State{
  public PdfMatrix Matrix{get;init;}=PdfMatrix.Identity;public PdfPaint Fill{get;init;}=Black;public PdfPaint Stroke{get;init;}=Black;
  public StrokeStyle Line{get;init;}=new(1,0,0,10,[],0);public IReadOnlyList<ClipConstraint> Clips{get;init;}=[];
  public bool ClipComplete{get;init;}=true;public bool AppearanceComplete{get;init;}=true;public double FillAlpha{get;init;}=1;public double StrokeAlpha{get;init;}=1;
  public bool FillOp{get;init;}public bool StrokeOp{get;init;}public int OpMode{get;init;}public string Blend{get;init;}="Normal";public bool SoftMask{get;init;}public int TextMode{get;init;}
 }
 /// <summary>
 /// Black is a property rather than a field, so each read builds a new DeviceGray paint with a
 /// single zero component.
 /// </summary>
 static PdfPaint Black=>new("DeviceGray",[0],[],null,true);
}}
