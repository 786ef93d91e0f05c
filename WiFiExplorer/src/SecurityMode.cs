/*
 * Members number implicitly from Open = 0 upward, except Unknown, which is pinned to int.MaxValue
 * so appended members never reach it.
 */
namespace WiFiExplorer;

public enum SecurityMode
{
	Open,
	Wep,
	DynamicWep,
	WpaPersonal,
	WpaEnterprise,
	Wpa2Personal,
	Wpa2PersonalTransition,
	Wpa2Enterprise,
	Wpa2EnterpriseTransition,
	Wpa2PersonalSae,
	Wpa3Personal,
	Wpa3PersonalTransition,
	Wpa3PersonalCompatibility,
	Wpa3Enterprise,
	Wpa3EnterpriseTransition,
	Wpa3Enterprise192Bit,
	EnhancedOpen,
	Unknown = int.MaxValue
}
