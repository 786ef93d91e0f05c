namespace WiFiExplorer;

public static class PhyModeExtension
{
	/// <summary>
	/// The amendment letters of one mode: Ieee80211ax gives "ax", the form MatchesFilter reduces
	/// "802.11ax" to.
	/// </summary>
	public static string ToPhyModeName(this PhyMode mode)
	{
		return mode.ToString().Replace("Ieee80211", string.Empty);
	}
}
