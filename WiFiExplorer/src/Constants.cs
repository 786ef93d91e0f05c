/*
 * Holds app-wide fixed values: titles, scan timing, display units, a port range, notification and
 * filter keywords, byte offsets and sizes, byte patterns for cipher and key-management suites and
 * vendor IDs, and data-rate tables. The pieces fit together by size: every Wpa and Rsn pattern is
 * four bytes, matching the TypeSize constants, and every vendor ID is three bytes, matching
 * VendorIdSize. The rate tables of one generation share a length, so one position picks the same
 * row in each width and guard-interval variant.
 */
using System;

namespace WiFiExplorer
{
    internal static class Constants
    {
        public const string AppName = "WiFi Explorer Pro";
        public const string TrialTitle = "Limited Trial";
        /// <summary>
        /// Const values are copied into every caller at build time, so changing one means
        /// rebuilding the code that reads it.
        /// </summary>
        public const bool BetaOrReleaseCandidate = false;
        public const string BetaOrReleaseCandidateTitle = "Beta Copy";
        public const string SupportUrl = "https://www.vendor.example/contact/";
        /// <summary>
        /// 45 seconds is four and a half ScanIntervalSeconds cycles of 10.
        /// </summary>
        public const int StaleThresholdSeconds = 45;
        /// <summary>
        /// Seconds of one live scan cycle: the scan engines hand on what they heard this often, as
        /// a capture file is read in snapshots of this length.
        /// </summary>
        public const int ScanIntervalSeconds = 10;
        /// <summary>
        /// The two unit codes must stay distinct: 0 selects dBm and 1 selects percentage.
        /// </summary>
        public const int UnitsDbm = 0;
        public const int UnitsPercentage = 1;
        /// <summary>
        /// NoRssiData, at -120, sits 24 below NoiseFloor, at -96.
        /// </summary>
        public const int NoRssiData = -120;
        public const int NoiseFloor = -96;
        /// <summary>
        /// The low and high ports are 100 apart.
        /// </summary>
        public const int DefaultUnsecureSensorPortLow = 19_000;
        public const int DefaultUnsecureSensorPortHigh = 19_100;
        public const string CreateColumnNotificationName = "CreateColumnNotification";
        public const string ApplyFilterNotificationName = "ApplyFilterNotification";
        public const string FilterOperatorAnd = "AND";
        public const string FilterOperatorOr = "OR";
        public const string FilterOperatorNot = "NOT";
        public const int HtInfoOffset = 2;
        public const int HtMcsOffset = 5;
        public const int VhtCapOffset = 2;
        public const int VhtMcsOffset = 10;
        public const int HeCwsOffset = 6;
        public const int HeMcsOffset = 17;
        public const int EhtMcsOffset = 11;
        public const int VendorIdOffset = 2;
        public const int VendorIdSize = 3;
        /// <summary>
        /// Each count offset equals its type offset plus one type size: WpaCipherTypeOffset 8 plus
        /// WpaCipherTypeSize 4 gives WpaCipherCountOffset 12, and 4 plus 4 gives 8 for the Rsn
        /// trio.
        /// </summary>
        public const int WpaCipherTypeSize = 4;
        public const int WpaCipherTypeOffset = 8;
        public const int WpaCipherCountOffset = 12;
        public const int WpaAkmTypeSize = 4;
        public const int RsnCipherTypeSize = 4;
        public const int RsnCipherTypeOffset = 4;
        public const int RsnCipherCountOffset = 8;
        public const int RsnAkmTypeSize = 4;

        /// <summary>
        /// Static readonly values are read at run time rather than copied into callers like the
        /// consts above.
        /// </summary>
        public static readonly DateTime BetaOrReleaseCandidateExpirationDate = new DateTime(2024, 10, 24);
        /// <summary>
        /// The choices ascend: 60, 120, 300, 1800, 3600 and 7200 seconds are 1, 2, 5, 30, 60 and
        /// 120 minutes.
        /// </summary>
        public static readonly int[] MaxElapsedSecondsNotSeen = new[] { 60, 120, 300, 1800, 3600, 7200 };

        /// <summary>
        /// The four Wpa cipher patterns share their first three bytes and differ only in the last.
        /// </summary>
        public static readonly byte[] WpaWep40 = new byte[] { 0x00, 0x50, 0xf2, 0x01 };
        public static readonly byte[] WpaTkip = new byte[] { 0x00, 0x50, 0xf2, 0x02 };
        public static readonly byte[] WpaCcmp = new byte[] { 0x00, 0x50, 0xf2, 0x04 };
        public static readonly byte[] WpaWep104 = new byte[] { 0x00, 0x50, 0xf2, 0x05 };

        /// <summary>
        /// The AKM patterns reuse the cipher byte values: WpaAkm8021X equals WpaWep40 and WpaAkmPsk
        /// equals WpaTkip, so a match means something only against the list for the field being
        /// read.
        /// </summary>
        public static readonly byte[] WpaAkmNone = new byte[] { 0x00, 0x50, 0xf2, 0x00 };
        public static readonly byte[] WpaAkm8021X = new byte[] { 0x00, 0x50, 0xf2, 0x01 };
        public static readonly byte[] WpaAkmPsk = new byte[] { 0x00, 0x50, 0xf2, 0x02 };
        public static readonly byte[] WpaAkmFt8021X = new byte[] { 0x00, 0x50, 0xf2, 0x03 };
        public static readonly byte[] WpaAkmFtPsk = new byte[] { 0x00, 0x50, 0xf2, 0x04 };
        public static readonly byte[] WpaAkmWpaSha256 = new byte[] { 0x00, 0x50, 0xf2, 0x05 };
        public static readonly byte[] WpaAkmPskSha256 = new byte[] { 0x00, 0x50, 0xf2, 0x06 };
        public static readonly byte[] WpaAkmTdls = new byte[] { 0x00, 0x50, 0xf2, 0x07 };
        public static readonly byte[] WpaAkmSae = new byte[] { 0x00, 0x50, 0xf2, 0x08 };
        public static readonly byte[] WpaAkmFtSae = new byte[] { 0x00, 0x50, 0xf2, 0x09 };
        public static readonly byte[] WpaAkmWpaSha256SuiteB = new byte[] { 0x00, 0x50, 0xf2, 0x0b };
        public static readonly byte[] WpaAkmWpaSha384SuiteB = new byte[] { 0x00, 0x50, 0xf2, 0x0c };
        public static readonly byte[] WpaAkmFtIeee8021XSha384 = new byte[] { 0x00, 0x50, 0xf2, 0x0d };
        public static readonly byte[] WpaAkmOwe = new byte[] { 0x00, 0x50, 0xf2, 0x12 };

        /// <summary>
        /// The Rsn patterns carry their own three-byte prefix but keep the Wpa last bytes where
        /// both lists name the same suite; for example, RsnCcmp and WpaCcmp both end in 0x04.
        /// </summary>
        public static readonly byte[] RsnWep40 = new byte[] { 0x00, 0x0f, 0xac, 0x01 };
        public static readonly byte[] RsnTkip = new byte[] { 0x00, 0x0f, 0xac, 0x02 };
        public static readonly byte[] RsnCcmp = new byte[] { 0x00, 0x0f, 0xac, 0x04 };
        public static readonly byte[] RsnWep104 = new byte[] { 0x00, 0x0f, 0xac, 0x05 };
        public static readonly byte[] RsnGcmp = new byte[] { 0x00, 0x0f, 0xac, 0x08 };
        public static readonly byte[] RsnGcmp256 = new byte[] { 0x00, 0x0f, 0xac, 0x09 };
        public static readonly byte[] RsnCcmp256 = new byte[] { 0x00, 0x0f, 0xac, 0x0a };

        /// <summary>
        /// As with Wpa, the Rsn AKM bytes overlap the Rsn cipher bytes, and the last four Rsn AKM
        /// entries have no Wpa counterpart.
        /// </summary>
        public static readonly byte[] RsnAkmNone = new byte[] { 0x00, 0x0f, 0xac, 0x00 };
        public static readonly byte[] RsnAkmWpa = new byte[] { 0x00, 0x0f, 0xac, 0x01 };
        public static readonly byte[] RsnAkmPsk = new byte[] { 0x00, 0x0f, 0xac, 0x02 };
        public static readonly byte[] RsnAkmFt8021X = new byte[] { 0x00, 0x0f, 0xac, 0x03 };
        public static readonly byte[] RsnAkmFtPsk = new byte[] { 0x00, 0x0f, 0xac, 0x04 };
        public static readonly byte[] RsnAkmWpaSha256 = new byte[] { 0x00, 0x0f, 0xac, 0x05 };
        public static readonly byte[] RsnAkmPskSha256 = new byte[] { 0x00, 0x0f, 0xac, 0x06 };
        public static readonly byte[] RsnAkmTdls = new byte[] { 0x00, 0x0f, 0xac, 0x07 };
        public static readonly byte[] RsnAkmSae = new byte[] { 0x00, 0x0f, 0xac, 0x08 };
        public static readonly byte[] RsnAkmFtSae = new byte[] { 0x00, 0x0f, 0xac, 0x09 };
        public static readonly byte[] RsnAkmWpaSha256SuiteB = new byte[] { 0x00, 0x0f, 0xac, 0x0b };
        public static readonly byte[] RsnAkmWpaSha384SuiteB = new byte[] { 0x00, 0x0f, 0xac, 0x0c };
        public static readonly byte[] RsnAkmFtIeee8021XSha384 = new byte[] { 0x00, 0x0f, 0xac, 0x0d };
        public static readonly byte[] RsnAkmOwe = new byte[] { 0x00, 0x0f, 0xac, 0x12 };
        public static readonly byte[] RsnAkmFtPskSha384 = new byte[] { 0x00, 0x0f, 0xac, 0x13 };
        public static readonly byte[] RsnAkmPskSha384 = new byte[] { 0x00, 0x0f, 0xac, 0x14 };
        public static readonly byte[] RsnAkmSaeGroupDepHash = new byte[] { 0x00, 0x0f, 0xac, 0x18 };
        public static readonly byte[] RsnAkmFtSaeGroupDepHash = new byte[] { 0x00, 0x0f, 0xac, 0x19 };

        /// <summary>
        /// Each vendor ID is three bytes, VendorIdSize long, and no two are equal, so at most one
        /// can match a given ID.
        /// </summary>
        public static readonly byte[] AlcatelVendorId = new byte[] { 0xdc, 0x08, 0x56 };
        public static readonly byte[] AltaVendorId = new byte[] { 0xbc, 0xb9, 0x23 };
        public static readonly byte[] AristaVendorId = new byte[] { 0x00, 0x11, 0x74 };
        public static readonly byte[] ArubaVendorId = new byte[] { 0x00, 0x0b, 0x86 };
        public static readonly byte[] BeldenVendorId = new byte[] { 0x3c, 0xb9, 0xa6 };
        public static readonly byte[] CiscoVendorId = new byte[] { 0x00, 0x40, 0x96 };
        public static readonly byte[] EeroVendorId = new byte[] { 0x14, 0x22, 0xdb };
        public static readonly byte[] ExtremeVendorId = new byte[] { 0x00, 0x19, 0x77 };
        public static readonly byte[] FortinetVendorId = new byte[] { 0x00, 0x09, 0x0f };
        public static readonly byte[] HuaweiVendorId = new byte[] { 0x00, 0xe0, 0xfc };
        public static readonly byte[] MeruVendorId = new byte[] { 0x00, 0x0c, 0xe6 };
        public static readonly byte[] MeterVendorId = new byte[] { 0x84, 0x80, 0x94 };
        public static readonly byte[] MicrosoftVendorId = new byte[] { 0x00, 0x50, 0xf2 };
        public static readonly byte[] MikrotikVendorId = new byte[] { 0x00, 0x0c, 0x42 };
        public static readonly byte[] MistVendorId = new byte[] { 0x5c, 0x5b, 0x35 };
        public static readonly byte[] NetgearVendorId = new byte[] { 0x00, 0x14, 0x6c };
        public static readonly byte[] NokiaVendorId = new byte[] { 0x00, 0x0f, 0xbb };
        public static readonly byte[] RuckusVendorId = new byte[] { 0x00, 0x13, 0x92 };
        public static readonly byte[] SundrayVendorId = new byte[] { 0x02, 0x11, 0x5a };
        public static readonly byte[] TelecomVendorId = new byte[] { 0x48, 0xd0, 0x17 };
        public static readonly byte[] UbiquitiVendorId = new byte[] { 0x00, 0x15, 0x6d };
        public static readonly byte[] WiFiAllianceVendorId = new byte[] { 0x50, 0x6f, 0x9a };
        public static readonly byte[] WlanPiVendorId = new byte[] { 0x31, 0x41, 0x59 };
        public static readonly byte[] ZebraVendorId = new byte[] { 0x00, 0xa0, 0xf8 };

        /// <summary>
        /// Thirty-three entries form four blocks of eight, each block being the first block times
        /// 1, 2, 3 and 4: position 8 is 13.0 = 2 × 6.5 and position 16 is 19.5 = 3 × 6.5. The last
        /// entry stands apart: -1.0 in both 20 MHz tables and a small rate in the 40 MHz ones.
        /// </summary>
        public static readonly double[] HtRates20Mhz = new double[] { 6.5, 13.0, 19.5, 26.0, 39.0, 52.0, 58.5, 65.0, 13.0, 26.0, 39.0, 52.0, 78.0, 104.0, 117.0, 130.0, 19.5, 39.0, 58.5, 78.0, 117.0, 156.0, 175.5, 195.0, 26.0, 52.0, 78.0, 104.0, 156.0, 208.0, 234.0, 260.0, -1.0 };
        /// <summary>
        /// Each ShortGi table is its plain table times about 10/9, to rounding, so 65.0 becomes
        /// 72.2.
        /// </summary>
        public static readonly double[] HtRates20MhzShortGi = new double[] { 7.2, 14.4, 21.7, 28.9, 43.3, 57.8, 65.0, 72.2, 14.4, 28.9, 43.3, 57.8, 86.7, 115.6, 130.0, 144.4, 21.7, 43.3, 65.0, 86.7, 130.0, 173.3, 195.0, 216.7, 28.9, 57.8, 86.7, 115.6, 173.3, 231.1, 260.0, 288.9, -1.0 };
        public static readonly double[] HtRates40Mhz = new double[] { 13.5, 27.0, 40.5, 54.0, 81.0, 108.0, 121.5, 135.0, 27.0, 54.0, 81.0, 108.0, 162.0, 216.0, 243.0, 270.0, 40.5, 81.0, 121.5, 162.0, 243.0, 324.0, 364.5, 405.0, 54.0, 108.0, 162.0, 216.0, 324.0, 432.0, 486.0, 540.0, 6.0 };
        public static readonly double[] HtRates40MhzShortGi = new double[] { 15.0, 30.0, 45.0, 60.0, 90.0, 120.0, 135.0, 150.0, 30.0, 60.0, 90.0, 120.0, 180.0, 240.0, 270.0, 300.0, 45.0, 90.0, 135.0, 180.0, 270.0, 360.0, 405.0, 450.0, 60.0, 120.0, 180.0, 240.0, 360.0, 480.0, 540.0, 600.0, 6.7 };

        /// <summary>
        /// Each width has ten entries. The first eight in the 20 and 40 MHz tables repeat the first
        /// eight of the matching Ht table, so positions 8 and 9 are the only new values there.
        /// </summary>
        public static readonly double[] VhtRates20Mhz = new double[] { 6.5, 13.0, 19.5, 26.0, 39.0, 52.0, 58.5, 65.0, 78.0, 86.7 };
        public static readonly double[] VhtRates20MhzShortGi = new double[] { 7.2, 14.4, 21.7, 28.9, 43.3, 57.8, 65.0, 72.2, 86.7, 96.3 };
        public static readonly double[] VhtRates40Mhz = new double[] { 13.5, 27.0, 40.5, 54.0, 81.0, 108.0, 121.5, 135.0, 162.0, 180.0 };
        public static readonly double[] VhtRates40MhzShortGi = new double[] { 15.0, 30.0, 45.0, 60.0, 90.0, 120.0, 135.0, 150.0, 180.0, 200.0 };
        public static readonly double[] VhtRates80Mhz = new double[] { 29.3, 58.5, 87.8, 117.0, 175.5, 234.0, 263.3, 292.5, 351.0, 390.0 };
        public static readonly double[] VhtRates80MhzShortGi = new double[] { 32.5, 65.0, 97.5, 130.0, 195.0, 260.0, 292.5, 325.0, 390.0, 433.334 };
        /// <summary>
        /// The 160 MHz tables are about twice the 80 MHz ones at each position: 58.5 against 29.3,
        /// and 780.0 against 390.0.
        /// </summary>
        public static readonly double[] VhtRates160Mhz = new double[] { 58.5, 117.0, 175.5, 234.0, 351.0, 468.0, 526.5, 585.0, 702.0, 780.0 };
        public static readonly double[] VhtRates160MhzShortGi = new double[] { 65.0, 130.0, 195.0, 260.0, 390.0, 520.0, 585.0, 650.0, 780.0, 866.7 };

        /// <summary>
        /// Each width has fourteen entries, read by the same position across all five tables. The
        /// 160 and 320 MHz tables double the one below to rounding (72.06 = 2 × 36.03 and 144.12 =
        /// 2 × 72.06), while the 80 MHz table is a bit more than twice the 40 MHz one, 36.03
        /// against 17.21.
        /// </summary>
        public static double[] HeRates20Mhz = new double[] { 8.6, 17.21, 25.81, 34.41, 51.62, 68.82, 77.43, 86.03, 103.24, 114.71, 129.04, 143.38, 154.85, 172.06 };
        public static double[] HeRates40Mhz = new double[] { 17.21, 34.41, 51.62, 68.82, 103.24, 137.65, 154.85, 172.06, 206.47, 229.41, 258.09, 286.76, 309.71, 344.12 };
        public static double[] HeRates80Mhz = new double[]  { 36.03, 72.06, 108.09, 144.12, 216.18, 288.24, 324.26, 360.29, 432.35, 480.39, 540.44, 600.49, 648.53, 720.59 };
        public static double[] HeRates160Mhz = new double[] { 72.06, 144.12, 216.18, 288.24, 432.35, 576.47, 648.53, 720.59, 864.71, 960.78, 1080.88, 1200.98, 1297.06, 1441.18 };
        public static double[] HeRates320Mhz = new double[] { 144.12, 288.24, 432.35, 576.47, 864.71, 1152.94, 1297.06, 1441.18, 1729.41, 1921.57, 2161.76, 2401.96, 2594.12, 2882.35 };
    }
}
