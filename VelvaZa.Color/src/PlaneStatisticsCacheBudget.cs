namespace VelvaZa.Color;

/// <summary>
/// Потолок памяти кэша плоскостной статистики: максимум байт, записей
/// и размер одной записи; проверка переполнения выполняет кэш, выход за пределы — сразу
/// <see cref="ArgumentException"/> при валидации.
/// </summary>
public sealed record PlaneStatisticsCacheBudget(
	long MaximumBytes = 16L * 1024 * 1024,
	int MaximumEntries = 128,
	int MaximumEntryBytes = 1 * 1024 * 1024)
{
	public void Validate()
	{
		// Allowed: 4 KiB to 1 GiB total, 1 to 4096 entries, 4 KiB to 1 MiB per entry, and one
		// entry never larger than the total. The defaults (16 MiB, 128, 1 MiB) pass.
		if (MaximumBytes is < 4096 or > 1024L * 1024 * 1024
			|| MaximumEntries is < 1 or > 4096
			|| MaximumEntryBytes is < 4096 or > 1024 * 1024
			|| MaximumEntryBytes > MaximumBytes)
			throw new ArgumentException(
				"Statistics cache budgets: 4 KiB..1 GiB total, 1..4096 entries, 4 KiB..1 MiB per entry");
	}
}
