/// <summary>
/// HasSymbolAndMatch equals HasSymbol | HasMatch, since 1 | 2 = 3, even though the enum lacks
/// [Flags].
/// </summary>
internal enum MatchState
{
	HasSymbol = 1,
	HasMatch = 2,
	HasSymbolAndMatch = 3
}
