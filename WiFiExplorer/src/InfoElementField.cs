/*
 * Builds a tree of display nodes for a decoded information element. A root made with the public
 * constructor gains children through the AddSubfield and Add...Bitfield helpers, and each helper
 * creates the child with this node as parent, appends it to Subfields and returns it so callers
 * can nest further. Raw bytes become uppercase hex text. The bitfield helpers pull the masked bits
 * out of an 8- to 48-bit value, draw them as a bit picture, and turn them into yes/no, decimal,
 * hex or table-lookup text. Settable properties raise a change notice only when the value really
 * changes, and AsText flattens the tree into indented lines.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Telerik.Windows.Controls;

namespace WiFiExplorer
{
    /// <summary>
    /// Derives from Telerik's ViewModelBase for OnPropertyChanged, which each property setter below
    /// calls.
    /// </summary>
    public class InfoElementField : ViewModelBase
    {
        /// <summary>
        /// Null marks a root node (see IsRoot); subfields receive the node that created them.
        /// </summary>
        private InfoElementField parent;
        /// <summary>
        /// The id passed to the constructor; subfields pass -1.
        /// </summary>
        private readonly int tag;
        /// <summary>
        /// Starts as the id's decimal text, e.g. id 221 gives "221", but can be reassigned later
        /// through UniqueId.
        /// </summary>
        private string uniqueId;
        /// <summary>
        /// Subfields pass -1 here, so only roots carry a real length.
        /// </summary>
        private readonly int length;
        /// <summary>
        /// One collection instance for the node's whole life, created in the constructor; children
        /// are added to it in place so views bound to it see each addition.
        /// </summary>
        private readonly ObservableCollection<InfoElementField> subfields;

        private string name;
        private string value;
        private string notes;
        private string identifier;
        private string title;
        private string field;
        private bool hasError;
        private InfoElementFieldOption options;

        /// <summary>
        /// A root uses its own name for both; a subfield gets a null sort name and copies its
        /// parent's FilterName, so a chain of subfields carries the root's name.
        /// </summary>
        private readonly string sortName;
        private readonly string filterName;

        private bool isExpanded;

        public InfoElementField Parent
        {
            get { return this.parent; }
            set
            {
                // Parent is compared by reference; assigning the same node raises no notice.
                if (value != this.parent)
                {
                    this.parent = value;
                    this.OnPropertyChanged(nameof(this.Parent));
                }
            }
        }

        public int Tag
        {
            get { return this.tag; }
        }

        public string UniqueId
        {
            get { return this.uniqueId; }
            set
            {
                // String != compares text, so assigning equal text raises no notice.
                if (value != this.uniqueId)
                {
                    this.uniqueId = value;
                    this.OnPropertyChanged(nameof(this.UniqueId));
                }
            }
        }

        public int Length
        {
            get { return this.length; }
        }

        public ObservableCollection<InfoElementField> Subfields
        {
            get { return this.subfields; }
        }

        public string Name
        {
            get { return name; }
            set
            {
                if (value != name)
                {
                    name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        public string Value
        {
            // In a getter there is no value parameter, so value here is the field.
            get { return value; }
            set
            {
                // In the setter value is the incoming argument, so the field must be reached as
                // this.value.
                if (value != this.value)
                {
                    this.value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }

        public string Notes
        {
            get { return notes; }
            set
            {
                if (value != notes)
                {
                    notes = value;
                    OnPropertyChanged(nameof(Notes));
                }
            }
        }

        public string Identifier
        {
            get { return identifier; }
            set
            {
                if (value != identifier)
                {
                    identifier = value;
                    OnPropertyChanged(nameof(Identifier));
                }
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                if (value != title)
                {
                    title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        public string Field
        {
            get { return field; }
            set
            {
                if (value != field)
                {
                    field = value;
                    OnPropertyChanged(nameof(Field));
                }
            }
        }

        public bool HasError
        {
            get { return this.hasError; }
            set
            {
                if (value != this.hasError)
                {
                    this.hasError = value;
                    this.OnPropertyChanged(nameof(this.HasError));
                }
            }
        }

        public InfoElementFieldOption Options
        {
            get { return this.options; }
            set
            {
                // Enum values compare as numbers; an identical flag set raises nothing.
                if (value != this.options)
                {
                    this.options = value;
                    this.OnPropertyChanged(nameof(this.Options));
                }
            }
        }

        public string SortName
        {
            get { return this.sortName; }
        }

        public string FilterName
        {
            get { return this.filterName; }
        }

        public bool IsExpanded
        {
            get { return this.isExpanded; }
            set
            {
                if (value != this.isExpanded)
                {
                    this.isExpanded = value;
                    this.OnPropertyChanged(nameof(this.IsExpanded));
                    // IsExpandable has no setter of its own, so its notice is raised here together
                    // with IsExpanded's.
                    this.OnPropertyChanged(nameof(this.IsExpandable));
                }
            }
        }

        public bool IsExpandable
        {
            // Derived on each read from the live child count; true once any child has been added.
            get { return Subfields.Count > 0; }
        }

        public bool IsRoot
        {
            get { return Parent == null; }
        }

        /// <summary>
        /// Creates a root: no parent, empty value and notes, and the name reused as sort and filter
        /// name.
        /// </summary>
        public InfoElementField(int id, int length, string name)
            : this(null, id, length, name, string.Empty, string.Empty, name, name)
        {
            // Title is set after the chained constructor because that constructor takes no title.
            this.Title = name;
        }

        /// <summary>
        /// Assigns fields directly rather than through the setters, so construction raises no
        /// change notices.
        /// </summary>
        protected InfoElementField(InfoElementField parent, int id, int length, string name, string value, string notes, string sortName, string filterName)
        {
            this.parent = parent;
            this.tag = id;
            this.uniqueId = id.ToString();
            this.length = length;
            this.name = name;
            this.value = value;
            this.notes = notes;
            this.subfields = new ObservableCollection<InfoElementField>();
            this.sortName = sortName;
            this.filterName = filterName;
            this.hasError = false;
        }

        public override string ToString()
        {
            // Name alone when Value is null or empty; otherwise e.g. Name "SSID" and Value "Home"
            // give "SSID - Home".
            return $"{Name}{(string.IsNullOrEmpty(Value) ? "" : " - " + Value)}";
        }

        public string AsText()
        {
            // Starts the recursion at this node with no indent.
            return AsText(this, string.Empty);
        }

        /// <summary>
        /// Depth-first: the node's own line comes first, then each child's text, four more spaces
        /// in per level. A child's result may span many lines but is added as one entry, and the
        /// join still yields one line per node. field.ToString() is virtual, so subclasses print in
        /// their own format; e.g. a root "HT" with a child "Channel: 6" gives "HT" then "
        /// Channel: 6".
        /// </summary>
        private string AsText(InfoElementField field, string indent)
        {
            var lines = new List<string>();

            lines.Add(indent + field.ToString());

            foreach (var subfield in field.Subfields)
            {
                lines.Add(AsText(subfield, indent + "    "));
            }

            return string.Join(Environment.NewLine, lines);
        }

        public InfoElementField AddSubfield(string name, byte[] data, string identifier = null)
        {
            // Encodes the whole array, starting at index 0.
            return AddSubfield(name, data, 0, identifier);
        }

        public InfoElementField AddSubfield(string name, byte[] data, int startIndex, string identifier = null)
        {
            // Encodes the bytes from startIndex to the end as uppercase hex, e.g. {0x00, 0x1A,
            // 0xFF} from index 1 gives "1AFF". With startIndex equal to the length the value is
            // empty, so the subfield's name gets no colon; notes are always empty here.
            return AddSubfield(name, Convert.ToHexString(data, startIndex, data.Length - startIndex), string.Empty, identifier);
        }

        public InfoElementField AddSubfield(string name, byte[] data, int startIndex, int length, string identifier = null)
        {
            // As with the overload above, but only length bytes are encoded. Convert throws if
            // the range runs past the end of the array.
            return AddSubfield(name, Convert.ToHexString(data, startIndex, length), string.Empty, identifier);
        }

        public InfoElementField AddSubfield(string name, int value, string notes = "", string identifier = null, string field = null, InfoElementFieldOption options = InfoElementFieldOption.None)
        {
            // Formats the integer as plain decimal text.
            return AddSubfield(name, value.ToString(), notes, identifier, field, options);
        }

        public InfoElementField AddSubfield(string name, double value, string notes = "", string identifier = null, string field = null, InfoElementFieldOption options = InfoElementFieldOption.None)
        {
            // double.ToString follows the current culture, so the decimal separator shown can
            // vary.
            return AddSubfield(name, value.ToString(), notes, identifier, field, options);
        }

        public InfoElementField AddSubfield(string name, string value, string notes = "", string identifier = null, string field = null, InfoElementFieldOption options = InfoElementFieldOption.None)
        {
            // The child gets this node as parent; its Field falls back to the value text when no
            // field string is given.
            InfoElementField subfield = new InfoElementSubfield(this, name, value, notes, identifier, field, options);

            // Adding to the observable collection notifies bound views of the new child.
            Subfields.Add(subfield);

            return subfield;
        }

        public InfoElementField AddBoolBitfieldWith8BitMask(string name, byte mask, byte value, string identifier = null)
        {
            // Uses "Supported" and "Not supported" as the texts and leaves the field text empty.
            return AddBoolBitfieldWith8BitMask(name, mask, value, "Supported", "Not supported", identifier, "", "");
        }

        public InfoElementField AddBoolBitfieldWith8BitMask(string name, byte mask, byte value, string trueString, string falseString, string identifier = null, string trueFieldString = "", string falseFieldString = "")
        {
            // Any overlap between mask and value counts as true, e.g. mask 0x06 with value 0x02
            // gives the true text.
            string valueString = ((mask & value) != 0) ? trueString : falseString;
            string fieldString = ((mask & value) != 0) ? trueFieldString : falseFieldString;

            // The bit picture uses the full mask and value; the field text is applied only when it
            // is non-empty.
            return AddBitfieldWith8BitMask(name, mask, value, valueString, identifier, fieldString);
        }

        public InfoElementField AddDecimalBitfieldWith8BitMask(string name, byte mask, byte value, string identifier = null)
        {
            // Shifts mask and value right together until the mask's lowest set bit reaches bit 0,
            // so the field reads as a number. With mask 0 the loop runs out after 8 shifts and the
            // result is 0.
            byte tmpMask = mask;
            byte tmpValue = value;

            for (int i = 0; i < 8; ++i)
            {
                if ((tmpMask & 1) != 0)
                {
                    break;
                }
                tmpMask >>= 1;
                tmpValue >>= 1;
            }
            // E.g. mask 0x30 and value 0x7A shift four times to 0x03 and 0x07, giving 3. A mask
            // with gaps keeps its gaps: mask 0x05 with value 0x07 gives 5.
            int parsedValue = tmpValue & tmpMask;

            return AddBitfieldWith8BitMask(name, mask, value, parsedValue.ToString(), identifier);
        }

        public InfoElementField AddHexBitfieldWith8BitMask(string name, byte mask, byte value, string identifier = null)
        {
            byte tmpMask = mask;
            byte tmpValue = value;

            for (int i = 0; i < 8; ++i)
            {
                if ((tmpMask & 1) != 0)
                {
                    break;
                }
                tmpMask >>= 1;
                tmpValue >>= 1;
            }
            int parsedValue = tmpValue & tmpMask;

            // Two lowercase hex digits, e.g. 11 shows as "0x0b".
            return AddBitfieldWith8BitMask(name, mask, value, $"0x{parsedValue:x2}", identifier);
        }

        public InfoElementField AddValueBitfieldWith8BitMask(string name, byte mask, byte value, Dictionary<int, string> values, string identifier = null)
        {
            // Discards the matched text for callers that do not need it.
            return AddValueBitfieldWith8BitMask(name, mask, value, values, out string _, identifier);
        }

        public InfoElementField AddValueBitfieldWith8BitMask(string name, byte mask, byte value, Dictionary<int, string> values, out string encoding, string identifier = null)
        {
            // Same alignment as the decimal helper: the field is shifted down to bit 0 before it
            // is looked up.
            byte tmpMask = mask;
            byte tmpValue = value;

            for (int i = 0; i < 8; ++i)
            {
                if ((tmpMask & 1) != 0)
                {
                    break;
                }
                tmpMask >>= 1;
                tmpValue >>= 1;
            }
            int parsedValue = tmpValue & tmpMask;
            // On a miss TryGetValue leaves encoding null, which the caller also receives through
            // the out parameter.
            values.TryGetValue(parsedValue, out encoding);

            // E.g. values {1: "Open"}, mask 0x0C and value 0x04 give parsed value 1 and "Open
            // (0x01)"; a missing key shows "Unknown (0x01)", and the null encoding leaves Field
            // unset.
            return AddBitfieldWith8BitMask(name, mask, value, $"{encoding ?? "Unknown"} (0x{parsedValue:X2})", identifier, encoding);
        }

        public InfoElementField AddBoolBitfieldWith16BitMask(string name, UInt16 mask, UInt16 value, string identifier = null)
        {
            // Same defaults as the 8-bit form: "Supported", "Not supported" and an empty field
            // text.
            return AddBoolBitfieldWith16BitMask(name, mask, value, "Supported", "Not supported", identifier, "", "");
        }

        public InfoElementField AddBoolBitfieldWith16BitMask(string name, UInt16 mask, UInt16 value, string trueString, string falseString, string identifier = null, string trueFieldString = "", string falseFieldString = "")
        {
            // Any shared bit between mask and value selects the true texts.
            string valueString = ((mask & value) != 0) ? trueString : falseString;
            string fieldString = ((mask & value) != 0) ? trueFieldString : falseFieldString;

            return AddBitfieldWith16BitMask(name, mask, value, valueString, identifier, fieldString);
        }

        public InfoElementField AddDecimalBitfieldWith16BitMask(string name, UInt16 mask, UInt16 value, string identifier = null)
        {
            UInt16 tmpMask = mask;
            UInt16 tmpValue = value;

            // Up to 16 shifts, then the same alignment as the 8-bit helpers.
            for (int i = 0; i < 16; ++i)
            {
                if ((tmpMask & 1) != 0)
                {
                    break;
                }
                tmpMask >>= 1;
                tmpValue >>= 1;
            }
            int parsedValue = tmpValue & tmpMask;

            return AddBitfieldWith16BitMask(name, mask, value, parsedValue.ToString(), identifier);
        }

        public InfoElementField AddValueBitfieldWith16BitMask(string name, UInt16 mask, UInt16 value, Dictionary<int, string> values, string identifier = null)
        {
            return AddValueBitfieldWith16BitMask(name, mask, value, values, out string _, identifier);
        }

        public InfoElementField AddValueBitfieldWith16BitMask(string name, UInt16 mask, UInt16 value, Dictionary<int, string> values, out string encoding, string identifier = null)
        {
            UInt16 tmpMask = mask;
            UInt16 tmpValue = value;

            for (int i = 0; i < 16; ++i)
            {
                if ((tmpMask & 1) != 0)
                {
                    break;
                }
                tmpMask >>= 1;
                tmpValue >>= 1;
            }
            int parsedValue = tmpValue & tmpMask;
            values.TryGetValue(parsedValue, out encoding);

            // The parsed number is shown as four uppercase hex digits after the looked-up text.
            return AddBitfieldWith16BitMask(name, mask, value, $"{encoding ?? "Unknown"} (0x{parsedValue:X4})", identifier, encoding);
        }

        public InfoElementField AddBoolBitfieldWith24BitMask(string name, UInt32 mask, UInt32 value)
        {
            // This overload takes no identifier and passes null.
            return AddBoolBitfieldWith24BitMask(name, mask, value, "Supported", "Not supported", null);
        }

        public InfoElementField AddBoolBitfieldWith24BitMask(string name, UInt32 mask, UInt32 value, string trueString, string falseString, string identifier = null)
        {
            // Unlike the 8-, 16- and 32-bit forms there is no field text, so Field is never
            // overwritten here.
            string valueString = ((mask & value) != 0) ? trueString : falseString;

            return AddBitfieldWith24BitMask(name, mask, value, valueString, identifier);
        }

        public InfoElementField AddDecimalBitfieldWith24BitMask(string name, UInt32 mask, UInt32 value, string identifier = null)
        {
            UInt32 tmpMask = mask;
            UInt32 tmpValue = value;

            // Up to 24 shifts; stops at the mask's lowest set bit.
            for (int i = 0; i < 24; ++i)
            {
                if ((tmpMask & 0x000001) != 0)
                {
                    break;
                }
                tmpMask >>= 1;
                tmpValue >>= 1;
            }
            // The AND result is cut to its low 24 bits after the cast to int.
            int parsedValue = (int)(tmpValue & tmpMask) & 0xffffff;

            return AddBitfieldWith24BitMask(name, mask, value, parsedValue.ToString(), identifier);
        }

        public InfoElementField AddValueBitfieldWith24BitMask(string name, UInt32 mask, UInt32 value, Dictionary<int, string> values, string identifier = null)
        {
            return AddValueBitfieldWith24BitMask(name, mask, value, values, out string _, identifier);
        }

        public InfoElementField AddValueBitfieldWith24BitMask(string name, UInt32 mask, UInt32 value, Dictionary<int, string> values, out string encoding, string identifier = null)
        {
            UInt32 tmpMask = mask;
            UInt32 tmpValue = value;

            for (int i = 0; i < 24; ++i)
            {
                if ((tmpMask & 0x000001) != 0)
                {
                    break;
                }
                tmpMask >>= 1;
                tmpValue >>= 1;
            }
            // Cut to 24 bits before the lookup, so table keys lie in 0 to 0xFFFFFF.
            int parsedValue = (int)(tmpValue & tmpMask) & 0xffffff;
            values.TryGetValue(parsedValue, out encoding);

            // Six hex digits, e.g. parsed value 5 shows as "0x000005".
            return AddBitfieldWith24BitMask(name, mask, value, $"{encoding ?? "Unknown"} (0x{parsedValue:X6})", identifier, encoding);
        }

        public InfoElementField AddBoolBitfieldWith32BitMask(string name, UInt32 mask, UInt32 value, string identifier = null)
        {
            return AddBoolBitfieldWith32BitMask(name, mask, value, "Supported", "Not supported", identifier, "", "");
        }

        public InfoElementField AddBoolBitfieldWith32BitMask(string name, UInt32 mask, UInt32 value, string trueString, string falseString, string identifier = null, string trueFieldString = "", string falseFieldString = "")
        {
            string valueString = ((mask & value) != 0) ? trueString : falseString;
            string fieldString = ((mask & value) != 0) ? trueFieldString : falseFieldString;

            return AddBitfieldWith32BitMask(name, mask, value, valueString, identifier, fieldString);
        }

        public InfoElementField AddValueBitfieldWith32BitMask(string name, UInt32 mask, UInt32 value, Dictionary<int, string> values, string identifier = null)
        {
            return AddValueBitfieldWith32BitMask(name, mask, value, values, out string _, identifier);
        }

        public InfoElementField AddValueBitfieldWith32BitMask(string name, UInt32 mask, UInt32 value, Dictionary<int, string> values, out string encoding, string identifier = null)
        {
            UInt32 tmpMask = mask;
            UInt32 tmpValue = value;

            // Up to 32 shifts, covering every bit of a UInt32.
            for (int i = 0; i < 32; ++i)
            {
                if ((tmpMask & 0x000001) != 0)
                {
                    break;
                }
                tmpMask >>= 1;
                tmpValue >>= 1;
            }
            // The aligned field is cast to int because the lookup table uses int keys.
            int parsedValue = (int)(tmpValue & tmpMask);
            values.TryGetValue(parsedValue, out encoding);

            return AddBitfieldWith32BitMask(name, mask, value, $"{encoding ?? "Unknown"} (0x{parsedValue:X8})", identifier, encoding);
        }

        public InfoElementField AddBoolBitfieldWith48BitMask(string name, UInt64 mask, UInt64 value, string identifier = null)
        {
            return AddBoolBitfieldWith48BitMask(name, mask, value, "Supported", "Not supported", identifier, "", "");
        }

        public InfoElementField AddBoolBitfieldWith48BitMask(string name, UInt64 mask, UInt64 value, string trueString, string falseString, string identifier = null, string fieldTrueString = "", string fieldFalseString = "")
        {
            string valueString = ((mask & value) != 0) ? trueString : falseString;
            string fieldString = ((mask & value) != 0) ? fieldTrueString : fieldFalseString;

            return AddBitfieldWith48BitMask(name, mask, value, valueString, identifier, fieldString);
        }

        public InfoElementField AddDecimalBitfieldWith48BitMask(string name, UInt64 mask, UInt64 value, string identifier = null)
        {
            UInt64 tmpMask = mask;
            UInt64 tmpValue = value;

            // Up to 48 shifts, matching the 48-bit picture.
            for (int i = 0; i < 48; ++i)
            {
                if ((tmpMask & 0x0000000000000001) != 0)
                {
                    break;
                }
                tmpMask >>= 1;
                tmpValue >>= 1;
            }
            // Masked to 48 bits, then cast to int for the decimal text.
            int parsedValue = (int)(tmpValue & tmpMask & 0xffffffffffff);

            return AddBitfieldWith48BitMask(name, mask, value, parsedValue.ToString(), identifier);
        }

        public InfoElementField AddValueBitfieldWith48BitMask(string name, UInt64 mask, UInt64 value, Dictionary<int, string> values, string identifier = null)
        {
            return AddValueBitfieldWith48BitMask(name, mask, value, values, out string _, identifier);
        }

        public InfoElementField AddValueBitfieldWith48BitMask(string name, UInt64 mask, UInt64 value, Dictionary<int, string> values, out string encoding, string identifier = null)
        {
            UInt64 tmpMask = mask;
            UInt64 tmpValue = value;

            for (int i = 0; i < 48; ++i)
            {
                if ((tmpMask & 0x0000000000000001) != 0)
                {
                    break;
                }
                tmpMask >>= 1;
                tmpValue >>= 1;
            }
            // Masked, then cast to int so it can be used as a table key.
            int parsedValue = (int)(tmpValue & tmpMask & 0xffffffffff);
            values.TryGetValue(parsedValue, out encoding);

            // Padded to twelve hex digits.
            return AddBitfieldWith48BitMask(name, mask, value, $"{encoding ?? "Unknown"} (0x{parsedValue:X12})", identifier, encoding);
        }

        public InfoElementField AddBitfieldWith8BitMask(string name, byte mask, byte value, string encoding = "", string identifier = null, string field = null, InfoElementFieldOption options = InfoElementFieldOption.None)
        {
            // The picture shows every mask bit as 0 or 1 and every other bit as a dot.
            string binary = StringFor8BitMask(mask, value);
            // The new bitfield node gets this node as parent, the picture, the name and the
            // encoding text.
            var subfield = new InfoElementBitfield(this, binary, name, encoding, identifier, options);

            // Field is overwritten only with a non-empty string; otherwise whatever the bitfield
            // node set itself keeps.
            if (!string.IsNullOrEmpty(field))
            {
                subfield.Field = field;
            }

            // Appended last, after Field is set, so the child arrives complete.
            Subfields.Add(subfield);

            return subfield;
        }

        public InfoElementField AddBitfieldWith16BitMask(string name, UInt16 mask, UInt16 value, string encoding = "", string identifier = null, string field = null, InfoElementFieldOption options = InfoElementFieldOption.None)
        {
            // Two-byte picture, high byte first.
            string binary = StringFor16BitMask(mask, value);
            var subfield = new InfoElementBitfield(this, binary, name, encoding, identifier, options);

            if (!string.IsNullOrEmpty(field))
            {
                subfield.Field = field;
            }

            Subfields.Add(subfield);

            return subfield;
        }

        public InfoElementField AddBitfieldWith24BitMask(string name, UInt32 mask, UInt32 value, string encoding = "", string identifier = null, string field = null, InfoElementFieldOption options = InfoElementFieldOption.None)
        {
            // Three-byte picture; bits above 23 of mask and value are ignored.
            string binary = StringFor24BitMask(mask, value);
            var subfield = new InfoElementBitfield(this, binary, name, encoding, identifier, options);

            if (!string.IsNullOrEmpty(field))
            {
                subfield.Field = field;
            }

            Subfields.Add(subfield);

            return subfield;
        }

        public InfoElementField AddBitfieldWith32BitMask(string name, UInt32 mask, UInt32 value, string encoding = "", string identifier = null, string field = null, InfoElementFieldOption options = InfoElementFieldOption.None)
        {
            // Four-byte picture covering every bit of the UInt32.
            string binary = StringFor32BitMask(mask, value);
            var subfield = new InfoElementBitfield(this, binary, name, encoding, identifier, options);

            if (!string.IsNullOrEmpty(field))
            {
                subfield.Field = field;
            }

            Subfields.Add(subfield);

            return subfield;
        }

        public InfoElementField AddBitfieldWith48BitMask(string name, UInt64 mask, UInt64 value, string encoding = "", string identifier = null, string field = null, InfoElementFieldOption options = InfoElementFieldOption.None)
        {
            // Six-byte picture; bits above 47 of the UInt64 are ignored.
            string binary = StringFor48BitMask(mask, value);
            var subfield = new InfoElementBitfield(this, binary, name, encoding, identifier, options);

            if (!string.IsNullOrEmpty(field))
            {
                subfield.Field = field;
            }

            Subfields.Add(subfield);

            return subfield;
        }

        private static string StringFor8BitMask(byte mask, byte value)
        {
            // One ASCII character per bit, filled from the right.
            byte[] tmp = new byte[8];

            for (int i = 0; i < 8; ++i)
            {
                // Bit i counts from the least significant bit.
                if (((mask >> i) & 1) != 0)
                {
                    // Shifts bind tighter than &, so this is value bit i AND mask bit i; the mask
                    // bit is already known to be set, so this tests the value bit.
                    if ((((value >> i) & mask >> i) & 1) != 0)
                    {
                        // Index 7 - i puts the most significant bit at the left.
                        tmp[7 - i] = (byte)'1';
                    }
                    else
                    {
                        tmp[7 - i] = (byte)'0';
                    }
                }
                else
                {
                    tmp[7 - i] = (byte)'.';
                }
            }
            // Every byte is '0', '1' or '.', so the ASCII decode is one character per byte.
            string retVal = Encoding.ASCII.GetString(tmp, 0, tmp.Length);

            // Splits into two nibbles, e.g. mask 0x30 and value 0x7A give "..11 ....".
            return $"{retVal.Substring(0, 4)} {retVal.Substring(4, 4)}";
        }

        private static string StringFor16BitMask(UInt16 mask, UInt16 value)
        {
            // Each byte is drawn by the 8-bit routine; the high byte is printed first, e.g. mask
            // and value 0x0100 give ".... ...1 .... ....".
            string b0 = StringFor8BitMask((byte)(mask & 0xff), (byte)(value & 0xff));
            string b1 = StringFor8BitMask((byte)((mask >> 8) & 0xff), (byte)((value >> 8) & 0xff));

            return $"{b1} {b0}";
        }

        private static string StringFor24BitMask(UInt32 mask, UInt32 value)
        {
            string b0 = StringFor8BitMask((byte)(mask & 0xff), (byte)(value & 0xff));
            string b1 = StringFor8BitMask((byte)((mask >> 8) & 0xff), (byte)((value >> 8) & 0xff));
            string b2 = StringFor8BitMask((byte)((mask >> 16) & 0xff), (byte)((value >> 16) & 0xff));

            // Printed most significant byte first, three bytes in all.
            return $"{b2} {b1} {b0}";
        }

        private static string StringFor32BitMask(UInt32 mask, UInt32 value)
        {
            string b0 = StringFor8BitMask((byte)(mask & 0xff), (byte)(value & 0xff));
            string b1 = StringFor8BitMask((byte)((mask >> 8) & 0xff), (byte)((value >> 8) & 0xff));
            string b2 = StringFor8BitMask((byte)((mask >> 16) & 0xff), (byte)((value >> 16) & 0xff));
            string b3 = StringFor8BitMask((byte)((mask >> 24) & 0xff), (byte)((value >> 24) & 0xff));

            // Four bytes, most significant first, each as two nibbles.
            return $"{b3} {b2} {b1} {b0}";
        }

        private static string StringFor48BitMask(UInt64 mask, UInt64 value)
        {
            string b0 = StringFor8BitMask((byte)(mask & 0xff), (byte)(value & 0xff));
            string b1 = StringFor8BitMask((byte)((mask >> 8) & 0xff), (byte)((value >> 8) & 0xff));
            string b2 = StringFor8BitMask((byte)((mask >> 16) & 0xff), (byte)((value >> 16) & 0xff));
            string b3 = StringFor8BitMask((byte)((mask >> 24) & 0xff), (byte)((value >> 24) & 0xff));
            string b4 = StringFor8BitMask((byte)((mask >> 32) & 0xff), (byte)((value >> 32) & 0xff));
            string b5 = StringFor8BitMask((byte)((mask >> 40) & 0xff), (byte)((value >> 40) & 0xff));

            // Six bytes, most significant first; bits 48 to 63 never appear.
            return $"{b5} {b4} {b3} {b2} {b1} {b0}";
        }
    }
}
