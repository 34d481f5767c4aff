/*
 * Fixed game settings: the language that Language.xml is read in, the bombs a round of each mode
 * costs, the most bombs a refill brings the store to, and the minutes a refill takes.
 */
public static class StaticData {
	public const string LanguageCode = "EN";
	
	public const int DropModeBombs = 10;
	public const int ClimbModeBombs = 100;
	public const int TimeModeBombs = 10;
	
	public const int MaxBombs = 100;
	public const int MinutesPerRefill = 10;
}
