using System;

namespace WiFiExplorer
{
    /// <summary>
    /// Conversions between frequencies, channels, bands and signal units.
    /// </summary>
    public static class Units
    {
        /// <summary>
        /// Returns the channel of a center frequency in MHz, or 0 when it is no Wi-Fi channel.
        /// </summary>
        public static int FrequencyToChannel(int frequency)
        {
            if (frequency == 2484)
                return 14;
            if (frequency >= 2412 && frequency <= 2472)
                return (frequency - 2407) / 5;
            if (frequency >= 5000 && frequency <= 5895)
                return (frequency - 5000) / 5;
            if (frequency == 5935)
                return 2;
            if (frequency >= 5955 && frequency <= 7115)
                return (frequency - 5950) / 5;
            return 0;
        }

        public static Band FrequencyToBand(int frequency)
        {
            if (frequency >= 2400 && frequency < 2500)
                return Band.Band2GHz;
            if (frequency >= 4900 && frequency < 5925)
                return Band.Band5GHz;
            if (frequency >= 5925 && frequency <= 7125)
                return Band.Band6GHz;
            return Band.Unknown;
        }

        /// <summary>
        /// With an unknown band, channels 1 to 14 are taken as 2.4 GHz and any other as 5 GHz.
        /// </summary>
        public static int ChannelToFrequency(int channel, Band band = Band.Unknown, ChannelWidth channelWidth = ChannelWidth.Unknown)
        {
            if (band == Band.Unknown)
                band = channel >= 1 && channel <= 14 ? Band.Band2GHz : Band.Band5GHz;

            return band switch
            {
                Band.Band2GHz => channel == 14 ? 2484 : 2407 + channel * 5,
                Band.Band6GHz => channel == 2 ? 5935 : 5950 + channel * 5,
                _ => 5000 + channel * 5,
            };
        }

        /// <summary>
        /// Maps dBm linearly from the worst (0 %) to the perfect (100 %) signal strength of the
        /// settings.
        /// </summary>
        public static int DbmToPercentage(int dbm)
        {
            var perfect = Properties.Settings.Default.PerfectSignalStrength;
            var worst = Properties.Settings.Default.WorstSignalStrength;
            return Math.Clamp((dbm - worst) * 100 / (perfect - worst), 0, 100);
        }

        /// <summary>
        /// Keeps a signal magnitude (dBm without its sign) within the 10 to 100 range the plots draw.
        /// </summary>
        public static int Normalize(int value)
        {
            return Math.Clamp(value, 10, 100);
        }

        /// <summary>
        /// A band given in GHz, such as 2.4, 5 or 6.
        /// </summary>
        public static Band ToBand(this float band)
        {
            return band switch
            {
                >= 2 and < 3 => Band.Band2GHz,
                >= 5 and < 6 => Band.Band5GHz,
                >= 6 and < 8 => Band.Band6GHz,
                _ => Band.Unknown,
            };
        }

        /// <summary>
        /// A channel width given in MHz.
        /// </summary>
        public static ChannelWidth ToChannelWidth(this int width)
        {
            return ScanSession.FromChannelWidthLiteral(width);
        }
    }
}
