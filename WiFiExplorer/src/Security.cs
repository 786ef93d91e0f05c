using System;
using System.Security.Cryptography;

namespace WiFiExplorer
{
    /// <summary>
    /// Information Element Auth Key Management type
    /// </summary>
    /// <remarks>
    /// See 802.11-2020 Standard, table 9-190 and 
    /// the header file ieee80211.h, defines IEEE80211_AKM_
    /// </remarks>
    public enum AuthKeyManagementType
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// IEEE 802.1X/ RSNA
        /// </summary>
        Ieee8021x = 1,

        /// <summary>
        /// Personal (PSK)
        /// </summary>
        Psk = 2,

        /// <summary>
        /// Fast Transition (IEEE 802.11r) over 802.1x
        /// </summary>
        FtOver8021x = 3,

        /// <summary>
        /// Fast Transition (IEEE 802.11r) over PSK
        /// </summary>
        FtOverPsk = 4,

        /// <summary>
        /// IEEE 802.1x/RSNA with SHA256
        /// </summary>
        Ieee8021xSha256 = 5,

        /// <summary>
        /// PSK (Pre-Shared Key) with SHA256
        /// </summary>
        PskSha256 = 6,

        /// <summary>
        /// TDLS (Tunneled Direct Link Setup). Not used for infrastructure networks.
        /// </summary>
        Tdls = 7,

        /// <summary>
        /// Simultaneous Authentication of Equals (SAE), WPA3
        /// </summary>
        Sae = 8,

        /// <summary>
        /// Fast Transition (FT) with SAE
        /// </summary>
        FtOverSae = 9,

        /// <summary>
        /// AP Peer Key (APPeerKey) exchange with SHA256
        /// </summary>
        ApPeerKeySha256 = 10,

        /// <summary>
        /// IEEE 802.1x/RSNA Suite:B
        /// </summary>
        Ieee8021xSha256SuiteB = 11,

        /// <summary>
        /// IEEE 802.1x/RSNA Suite:B-192 Cnsa
        /// </summary>
        Ieee8021xSha384Cnsa = 12,

        /// <summary>
        /// Fast Transition (FT) over EAP with restricted pairwise master key (PMK) R1 names
        /// </summary>
        FtOver8021xSha384Restricted = 13,

        /// <summary>
        /// Opportunistic Wireless Encryption (OWE)
        /// </summary>
        Owe = 18,

        /// <summary>
        /// Fast Transition (IEEE 802.11r) over PSK-SHA384
        /// </summary>
        FtOverPskSha384 = 19,

        /// <summary>
        /// PSK-SHA384
        /// </summary>
        PskSha384 = 20,

        /// <summary>
        /// Pre-Association Security Negotiation
        /// </summary>
        Pasn = 21,

        /// <summary>
        /// Fast Transition (FT) over 8021x with SHA384 and PMK R1 names
        /// </summary>
        FtOver8021xSha384 = 22,

        /// <summary>
        /// IEEE 802.1x/RSNA with SHA384
        /// </summary>
        Ieee8021xSha384 = 23,

        /// <summary>
        /// Key Exchange using hunting and pecking with SHA-256
        /// </summary>
        SaeGroupHash = 24,

        /// <summary>
        /// Fast initial Authentication using hunting and pecking with SHA-256
        /// </summary>
        FtOverSaeGroupHash = 25,
    }

    /// <summary>
    /// Cipher type flags
    /// </summary>
    [Flags]
    public enum CipherType
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// WEP-40
        /// </summary>
        Wep40 = 1,

        /// <summary>
        /// TKIP
        /// </summary>
        Tkip = 2,

        /// <summary>
        /// CCMP-128
        /// </summary>
        Ccmp = 4,

        /// <summary>
        /// WEP-104
        /// </summary>
        Wep104 = 8,

        /// <summary>
        /// TKIP and CCMP
        /// </summary>
        TkipCcmp = 6,

        /// <summary>
        /// GCMP-128
        /// </summary>
        Gcmp = 16,

        /// <summary>
        /// GCMP-256
        /// </summary>
        Gcmp256 = 32,

        /// <summary>
        /// CCMP-256
        /// </summary>
        Ccmp256 = 64,
    }
}
