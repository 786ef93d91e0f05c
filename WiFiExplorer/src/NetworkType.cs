namespace WiFiExplorer;

/// <summary>
/// IEEE 802.11 operational modes.
/// </summary>
public enum NetworkType
{
	/// <summary>
	/// Implicitly numbered 0, 1, 2; inserting a member renumbers those after it.
	/// </summary>
	Infrastructure,
	AdHoc,
	Mesh
}
