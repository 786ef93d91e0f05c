/*
 * One bit per 802.11 amendment, so combined modes OR together, e.g. a|n = 9.
 */
using System;

namespace WiFiExplorer;

[Flags]
public enum PhyMode
{
	Unknown = 0,
	Ieee80211a = 1,
	Ieee80211b = 2,
	Ieee80211g = 4,
	Ieee80211n = 8,
	Ieee80211ac = 16,
	Ieee80211ax = 32,
	Ieee80211be = 64
}
