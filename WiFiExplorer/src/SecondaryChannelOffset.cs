/*
 * Values match the 802.11 secondary channel offset field, where 2 is reserved.
 */
namespace WiFiExplorer;

public enum SecondaryChannelOffset
{
	None = 0,
	Above = 1,
	Below = 3
}
