using System;

namespace WiFiExplorer;

/// <summary>
/// The AKM suites found in an RSN element, one flag each. Ieee8021xSha384 stands for both the
/// Suite B SHA-384 and the FT SHA-384 suites.
/// </summary>
[Flags]
public enum AuthKeyManagementFlags
{
	Ieee8021x = 1,
	Psk = 2,
	FtOver8021x = 4,
	FtOverPsk = 8,
	Ieee8021xSha256 = 16,
	PskSha256 = 32,
	Sae = 64,
	FtOverSae = 128,
	Owe = 256,
	FtOverPskSha384 = 512,
	PskSha384 = 1024,
	Ieee8021xSha384 = 2048,
	SaeGroupHash = 4096,
	FtOverSaeGroupHash = 8192
}
