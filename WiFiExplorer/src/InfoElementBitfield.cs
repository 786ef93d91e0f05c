/*
 * One bit-level subfield of an element, rendered as its name followed by its value and notes when
 * present.
 */
namespace WiFiExplorer;

public class InfoElementBitfield : InfoElementField {
	/// <summary>
	/// With an encoding, the displayed name gets a trailing colon and Field holds the encoding;
	/// without one, both use the bare name.
	/// </summary>
	public InfoElementBitfield(InfoElementField parent, string bitmask, string name, string encoding, string identifier = null, InfoElementFieldOption options = InfoElementFieldOption.None)
		: base(parent, -1, -1, bitmask, string.IsNullOrEmpty(encoding) ? name : string.Format("{0}:", name), encoding, null, parent.FilterName) {
		Identifier = identifier;
		Title = name;
		Field = string.IsNullOrEmpty(encoding) ? name : encoding;
		Options = options;
	}

	public override string ToString() {
		return string.Format("{0}{1}{2}", Name, string.IsNullOrEmpty(Value) ? "" : " " + Value, string.IsNullOrEmpty(Notes) ? "" : " " + Notes);
	}
}
