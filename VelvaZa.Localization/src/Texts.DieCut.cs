/*
 * Exposes the texts under Texts.DieCut, each member forwarding to TextStore with a key built from
 * "DieCut." and its name, underscores turned into dots, so CutPlanner_ApplyGaps_2 reads
 * "DieCut.CutPlanner.ApplyGaps.2".
 */
namespace VelvaZa.Localization;

public static partial class Texts
{
public static partial class DieCut
{
    public static string BridgeSpec_Parse => TextStore.Get("DieCut.BridgeSpec.Parse");
    public static string CutPlanner_Build => TextStore.Get("DieCut.CutPlanner.Build");
    public static string CutPlanner_Build_2 => TextStore.Get("DieCut.CutPlanner.Build.2");
    public static string CutPlanner_Build_3(object a0,object a1) => TextStore.Format("DieCut.CutPlanner.Build.3", a0,a1);
    /// <summary>
    /// ApplyGaps takes one value, _2 takes three, _3 two and _4 one. Each call passes its values to
    /// TextStore.Format in parameter order.
    /// </summary>
    public static string CutPlanner_ApplyGaps(object a0) => TextStore.Format("DieCut.CutPlanner.ApplyGaps", a0);
    public static string CutPlanner_ApplyGaps_2(object a0,object a1,object a2) => TextStore.Format("DieCut.CutPlanner.ApplyGaps.2", a0,a1,a2);
    public static string CutPlanner_ApplyGaps_3(object a0,object a1) => TextStore.Format("DieCut.CutPlanner.ApplyGaps.3", a0,a1);
    public static string CutPlanner_ApplyGaps_4(object a0) => TextStore.Format("DieCut.CutPlanner.ApplyGaps.4", a0);
    public static string FittedShape_Describe => TextStore.Get("DieCut.FittedShape.Describe");
    public static string FittedShape_Describe_2 => TextStore.Get("DieCut.FittedShape.Describe.2");
}
}
