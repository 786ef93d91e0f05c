/*
 * A child node with tag and length -1, whose name gets a colon when it has a value and whose text
 * adds value and notes.
 */
namespace WiFiExplorer
{
    public class InfoElementSubfield : InfoElementField
    {
        public InfoElementSubfield(InfoElementField parent, string name, string value, string notes, string identifier = null, string field = null, InfoElementFieldOption options = InfoElementFieldOption.None)
            : base(parent, -1, -1, string.IsNullOrEmpty(value) ? name : $"{name}:", value, notes, null, parent.FilterName)
        {
            this.Identifier = identifier;
            this.Title = name;
            this.Field = string.IsNullOrEmpty(field) ? value : field;
            this.Options = options;
        }

        public override string ToString()
        {
            // E.g. name "Channel", value "6" and no notes give "Channel: 6".
            return $"{Name}{(string.IsNullOrEmpty(Value) ? "" : " " + Value)}{(string.IsNullOrEmpty(Notes) ? "" : " " + Notes)}";
        }
    }
}
