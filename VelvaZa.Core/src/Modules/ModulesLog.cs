/*
 * Joins enabled module ids into one log line, in the given order.
 */
namespace VelvaZa.Core.Modules;

public static class ModulesLog
{
    public static string Line(IEnumerable<string> enabledIds)
        => "modules: enabled=" + string.Join(",", enabledIds);
}
