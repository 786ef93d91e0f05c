using System;

namespace WiFiExplorer;

/// <summary>
/// 802.11 amendments seen in a network's elements. MatchesFilter parses a member from "Ieee80211"
/// plus a lower-case letter, so the letters must stay lower case.
/// </summary>
[Flags]
public enum AmendmentType
{
	Unknown = 0,
	Ieee80211d = 1,
	Ieee80211e = 2,
	Ieee80211h = 4,
	Ieee80211i = 8,
	Ieee80211k = 16,
	Ieee80211p = 32,
	Ieee80211r = 64,
	Ieee80211s = 128,
	Ieee80211u = 256,
	Ieee80211v = 512,
	Ieee80211w = 1024
}
