/*
 * Names the 802.11 information element IDs, the one-byte type that opens each element in beacon
 * and probe response bodies, and attaches a readable label to each through DescriptionAttribute.
 * Each member's integer value is the on-air element ID, so a raw ID byte can be cast straight to
 * this enum and its label read back from the member's attribute by reflection. An ID with no
 * member, such as 2, 8 or 9, still casts, but it yields an unnamed value whose ToString is just
 * the number.
 */
using System.ComponentModel;

namespace WiFiExplorer;

/// <summary>
/// Information element's or IE's types.
/// </summary>
public enum IeTypes
{
	/// <summary>
	/// Every member carries an explicit value equal to its element ID, and the list has gaps (no 2,
	/// 8, 9 or 17–31). Renumbering any member would mislabel every element read with that ID.
	/// </summary>
	[Description("SSID")]
	Ssid = 0,

	/// <summary>
	/// The standard holds at most eight rates here and puts any further rates in ExtendedSuppRates
	/// (50), so a full rate list joins both elements.
	/// </summary>
	[Description("Supported Rates")]
	SuppRates = 1,

	[Description("DSSS Parameter Set")]
	DsssParameterSet = 3,

	[Description("CF Parameter Set")]
	CfParameterSet = 4,

	[Description("Traffic Indication Map")]
	TimId = 5,

	[Description("IBSS Parameter Set")]
	IbssParameterSet = 6,

	[Description("Country")]
	Country = 7,

	[Description("Request")]
	Request = 10,

	[Description("BSS Load")]
	BssLoad = 11,

	[Description("EDCA Parameter Set")]
	EdcaParameterSet = 12,

	[Description("Traffic Specification")]
	Tspec = 13,

	[Description("Traffic Classification")]
	Tclas = 14,

	[Description("Schedule")]
	Schedule = 15,

	[Description("Challenge Text")]
	ChallengeText = 16,

	[Description("Power Constraint")]
	PowerConstraint = 32,

	[Description("Power Capability")]
	PowerCapability = 33,

	[Description("TPC Request")]
	TpcRequest = 34,

	[Description("TPC Report")]
	TpcReport = 35,

	[Description("Supported Channels")]
	SupportedChannels = 36,

	[Description("Channel Switch Announcement")]
	ChannelSwitchAnnouncement = 37,

	[Description("Measurement Request")]
	MeasurementRequest = 38,

	[Description("Measurement Report")]
	MeasurementReport = 39,

	[Description("Quiet")]
	Quiet = 40,

	[Description("IBSS DFS")]
	IbssDfs = 41,

	[Description("ERP")]
	Erp = 42,

	[Description("TS Delay")]
	TsDelay = 43,

	[Description("TCLAS Processing")]
	TclasProcessing = 44,

	[Description("HT Capabilities")]
	HtCapabilities = 45,

	[Description("QoS Capability")]
	QoSCapability = 46,

	/// <summary>
	/// Shares the label "ERP" with Erp (42), so the description text alone cannot tell 42 from 47;
	/// only the numeric value separates them.
	/// </summary>
	[Description("ERP")]
	ErpOld = 47,

	[Description("RSNE")]
	Rsne = 48,

	[Description("Extended Supported Rates")]
	ExtendedSuppRates = 50,

	[Description("AP Channel Report")]
	ApChannelReport = 51,

	[Description("Neighbor Report")]
	NeighborReport = 52,

	[Description("RCPI")]
	Rcpi = 53,

	[Description("Mobility Domain")]
	MobilityDomain = 54,

	[Description("Fast BSS Transition")]
	FastBssTransition = 55,

	[Description("Timeout Interval")]
	TimeoutInterval = 56,

	[Description("RIC Data")]
	RicData = 57,

	[Description("DSE Registered Location")]
	DseRegisteredLocation = 58,

	[Description("Supported Operating Classes")]
	SupportedOperatingClasses = 59,

	[Description("Extended Channel Switch Announcement")]
	ExtendedChannelSwitchAnnouncement = 60,

	[Description("HT Operation")]
	HtOperation = 61,

	[Description("Secondary Channel Offset")]
	SecondaryChannelOffset = 62,

	[Description("BSS Average Access Delay")]
	BssAverageAccessDelay = 63,

	[Description("Antenna")]
	Antenna = 64,

	[Description("RSNI")]
	Rsni = 65,

	[Description("Measurement Pilot Transmission")]
	MeasurementPilotTransmission = 66,

	[Description("BSS Available Admission Capacity")]
	BssAvailableAdmissionCapacity = 67,

	[Description("BSS AC Access Delay")]
	BssAcAccessDelay = 68,

	[Description("Time Advertisement")]
	TimeAdvertisement = 69,

	[Description("RM Enabled Capabilities")]
	RmEnabledCapabilities = 70,

	[Description("Multiple BSSID")]
	MultipleBssid = 71,

	[Description("20/40 BSS Coexistence")]
	TwentyFortyBssCoexistence = 72,

	[Description("20/40 BSS Intolerant Channel Report")]
	TwentyFortyBssIntolerantChannelReport = 73,

	[Description("Overlapping BSS Scan Parameters")]
	OverlappingBssScanParameters = 74,

	[Description("Management MIC")]
	ManagementMic = 76,

	[Description("Nontransmitted BSSID Capability")]
	NontransmittedBssidCapability = 83,

	[Description("Multiple BSSID-Index")]
	MultipleBssidIndex = 85,

	[Description("Time Zone")]
	TimeZone = 98,

	[Description("Interworking")]
	Interworking = 107,

	[Description("Advertisement Protocol")]
	AdvertisementProtocol = 108,

	[Description("Roaming Consortium")]
	RoamingConsortium = 111,

	[Description("Mesh Configuration")]
	MeshConfiguration = 113,

	[Description("Mesh ID")]
	MeshId = 114,

	[Description("Beacon Timing")]
	BeaconTiming = 120,

	[Description("Extended Capabilities")]
	ExtendedCapabilities = 127,

	/// <summary>
	/// The IDs from 128 upward that carry vendor names here (128, 133, 136, 149, 150 and 173) are
	/// labelled by vendor rather than by a standard element name.
	/// </summary>
	[Description("Agere Proprietary")]
	AgereProprietary = 128,

	[Description("Cisco CCX1 CKIP + Device Name")]
	CiscoCcx1Ckip = 133,

	[Description("Cisco CCX2")]
	CiscoCcx2 = 136,

	[Description("Extended Schedule")]
	ExtendedSchedule = 144,

	[Description("Cisco CCX3")]
	CiscoCcx3 = 149,

	[Description("Cisco Vendor Specific")]
	CiscoVendorSpecific = 150,

	[Description("Relay Capabilities")]
	RelayCapabilities = 167,

	[Description("Symbol Propietary")]
	SymbolPropietary = 173,

	[Description("VHT Capabilities")]
	VhtCapabilities = 191,

	[Description("VHT Operation")]
	VhtOperation = 192,

	[Description("Extended BSS Load")]
	ExtendedBssLoad = 193,

	[Description("Transmit Power Envelope")]
	TransmitPowerEnvelope = 195,

	[Description("Channel Switch Wrapper")]
	ChannelSwitchWrapper = 196,

	[Description("Operating Mode Notification")]
	OperatingModeNotification = 199,

	[Description("Reduced Neighbor Report")]
	ReducedNeighborReport = 201,

	/// <summary>
	/// Vendor Specific elements are told apart by the OUI at the start of their body, not by this
	/// ID, so many unrelated elements share 221.
	/// </summary>
	[Description("Vendor Specific")]
	VendorSpecific = 221,

	[Description("FILS Indication")]
	FilsIndication = 240,

	[Description("RSNXE")]
	Rsnxe = 244,

	/// <summary>
	/// 255 only marks an extension element. The actual type is the Element ID Extension byte that
	/// follows the length, and this enum has no member for it.
	/// </summary>
	[Description("Extension")]
	ElementIdExtension = 255
}
