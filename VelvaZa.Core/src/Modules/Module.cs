using System;
using System.IO;

namespace VelvaZa.Core.Modules;

/// <summary>
/// CLI-субкоманда модуля: имя, описание и обработчик (argv, вывод) → код возврата.
/// </summary>
public sealed record ModuleCliCommand(
    string Name,
    string Description,
    Func<string[], TextWriter, int> Run);

/// <summary>
/// Точка входа CLI-субкоманд glue. <see cref="Run"/> устанавливается снаружи;
/// если он не установлен, показывается справка (<see cref="Usage"/>).
/// </summary>
public static class PdfGlueEntry
{
    /// <summary>Установленный CLI-раннер; argv без glue-токена.</summary>
    public static Func<string[], TextWriter, int>? Run { get; set; }

    /// <summary>
    /// Used when Run is unset. Prints the usage text and returns 0, so asking for help counts as
    /// success, not as an error exit code.
    /// </summary>
    public static int Usage(TextWriter output)
    {
        output.WriteLine(Localization.Texts.Common.GlueModule_CliUsage);
        return 0;
    }
}
