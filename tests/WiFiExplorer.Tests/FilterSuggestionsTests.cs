/*
 * Checks the suggestions offered for typed text: the entries that begin with it, including an
 * entry equal to it. Matching is not simply case-blind: "WiFi" finds the lowercase wifi entries
 * while "Dot11" finds nothing, and empty text gives no suggestions.
 */
using WiFiExplorer;
using Xunit;

public class FilterSuggestionsTests
{
    [Theory]
    [InlineData("dot11.net.ch", "dot11.net.channel dot11.net.channel_util dot11.net.channel_width")]
    [InlineData("dot11.ssid", "dot11.ssid dot11.ssid.ssid dot11.ssid.ssid_data")]
    [InlineData("dot11.tim.d", "dot11.tim.dtim_count dot11.tim.dtim_period")]
    [InlineData("dot11.rsn.capabilities.mfp", "dot11.rsn.capabilities.mfpc dot11.rsn.capabilities.mfpr")]
    [InlineData("WiFi", "wifi4 wifi5 wifi6 wifi7")]
    [InlineData("802.11a", "802.11a 802.11ac 802.11ax")]
    [InlineData("Dot11", "")]
    [InlineData("36", "")]
    [InlineData("", "")]
    public void SuggestionsForATypedPrefixComeFromTheShippedLists(string typed, string expected)
    {
        Assert.Equal(expected, string.Join(" ", FilterSuggestions.SharedInstance.SuggestionsForFilter(typed)));
    }
}
