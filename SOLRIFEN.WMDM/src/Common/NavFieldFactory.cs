using System;
using System.Data;
using System.Xml;
using System.Globalization;
using static SOLRIFEN.WMDM.Common.Loggy;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// Holds only static helpers that turn the compact field descriptions sent by the server into
    /// DataColumns carrying display settings in their ExtendedProperties.
    /// </summary>
    public abstract class NavFieldFactory
    {
        /// <summary>
        /// Constants for extended properties applied to the data columns in the NavigationEasyDataSet. Used for logic decisions
        /// such as whether to make a column hidden or visible
        /// </summary>
        public const string WidthAttribute = "width";
        public const string VisibleAttribute = "visible";
        public const string IndexAttribute = "index";
        public const string UserConfigurableAttribute = "userconfigurable";
        public const string ScannedField = "Scanned";
        public const string EditorAttribute = "editor";
        public const string EditorOptions = "editoroptions";
        public const string FieldTypeAttribute = "fieldtype";

        /// <summary>
        /// Parses an XmlElement to figure out the datatype, caption, width of the column and if its user configurable
        /// It adds that information to a new data column that it then generates. The data column is added to the parameter
        /// passed in, which is assumed to be the collection of columns belonging to a dataset's datatable
        /// 
        /// 
        /// /// Some simple rules for this:
        /// The attribute t is the type of the field, n is the name, u is a boolean determining if its available
        /// for the user to configure or not, and c is the caption of the column
        /// 
        /// For example:
        /// <f t="s" n="item" c="Item number" u="true" />
        /// 
        /// The tags here are 1 character in length to save on network data. baseline, fat (expanded format with lots of whitespace) xml is too bloated
        /// </summary>
        public static System.Data.DataColumn createColumn(System.Xml.XmlElement columnElement)
        {
            return createColumn(columnElement, -1);
        }


        public static System.Data.DataColumn createColumn(System.Xml.XmlElement columnElement, int columnIndexIfNotSpecified)
        {
            string type = XmlTools.GetOptionalAttributeWithDefault(columnElement, "t", "s").ToLower();
            string name = XmlTools.GetOptionalAttributeWithDefault(columnElement, "n", "???");
            string caption = XmlTools.GetOptionalAttributeWithDefault(columnElement, "c", name);
            string defaultvalue = XmlTools.GetOptionalAttributeWithDefault(columnElement, "dv", string.Empty);
            bool isUserConfigurableColumn = XmlTools.GetOptionalAttributeWithDefault(columnElement, "u", false);
            bool isVisible = XmlTools.GetOptionalAttributeWithDefault(columnElement, "v", true);
            int width = XmlTools.GetOptionalAttributeWithDefault(columnElement, "w", 80);
            // A negative fallback index becomes 0, so the one-argument overload gives index 0 to
            // every column without an "i" attribute.
            int columnIndex = XmlTools.GetOptionalAttributeWithDefault(columnElement, "i", (columnIndexIfNotSpecified >= 0) ? columnIndexIfNotSpecified : 0);
            int iEditor = XmlTools.GetOptionalAttributeWithDefault(columnElement, "e", 0); // indexed value of editorChoices
            string editorChoices = XmlTools.GetOptionalAttributeWithDefault(columnElement, "eo", string.Empty);

            // The comparison ignores case, so "Variant" and "VARIANT CODE" are also renamed to
            // "variant_code", the same name sent as the variant parameter in server requests.
            if (("variant" == name.ToLower()) || ("variant code" == name.ToLower()))
            {
                // special handling of this field name mismatch...
                name = "variant_code";
            }

            System.Data.DataColumn newColumn = null;


            // The type was lowercased above, so "D" and "d" both give a decimal column.
            switch (type)
            {
                case "d": // decimal
                    newColumn = new System.Data.DataColumn(name, typeof(System.Decimal));
                    break;

                case "i": // int
                    newColumn = new System.Data.DataColumn(name, typeof(System.Int32));
                    break;

                case "b": // Bool
                    newColumn = new System.Data.DataColumn(name, typeof(System.Boolean));
                    break;

                case "s": // String
                    newColumn = new System.Data.DataColumn(name, typeof(System.String));
                    break;

                // Dates and options are stored as text, so nothing is parsed or converted by
                // culture when rows are loaded. The original code still goes into the fieldtype
                // property.
                case "dt": // Date
                    newColumn = new System.Data.DataColumn(name, typeof(System.String));
                    break;

                case "o": // Option / list of option
                    newColumn = new System.Data.DataColumn(name, typeof(System.String));
                    break;

                default:
                    // An unrecognised type code stops the whole column build with an exception
                    // rather than falling back to text.
                    throw new Exception(string.Format(SOLRIFEN.WMDM.Resources.resn.common_dataset_unknown_field, type));
            }


            newColumn.Caption = caption;
            if (!string.IsNullOrEmpty(defaultvalue))
            {
                // The invariant culture makes "1.5" read as 1.5 for a decimal column whatever the
                // device culture is. A value that cannot be converted, such as "abc" for an int
                // column, leaves the column with no default.
                try
                {
                    newColumn.DefaultValue = Convert.ChangeType(defaultvalue, newColumn.DataType, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                    // if the default value causes an error, just continue...
                }
            }

            // A hidden column always gets width -1, whatever "w" says. The visible flag is still
            // stored separately.
            if (!isVisible)
            {
                width = -1;
            }

            // Set extended properties for a column
            addCommonDataColumnAttributes(newColumn, width, isVisible, columnIndex, isUserConfigurableColumn, iEditor, editorChoices, type);

            return newColumn;
        }

        /// <summary>
        /// ExtendedProperties.Add throws when a key is already present, so this must run only once
        /// per column.
        /// </summary>
        public static void addCommonDataColumnAttributes(DataColumn c, int width, bool isVisible, int columnIndex, bool isUserConfigurableColumn, int iEditor, string editorChoices, string fieldType)
        {
            c.ExtendedProperties.Add(WidthAttribute, width);
            c.ExtendedProperties.Add(VisibleAttribute, isVisible);
            c.ExtendedProperties.Add(IndexAttribute, columnIndex);
            c.ExtendedProperties.Add(UserConfigurableAttribute, isUserConfigurableColumn);
            c.ExtendedProperties.Add(EditorAttribute, iEditor);
            c.ExtendedProperties.Add(EditorOptions, editorChoices);
            c.ExtendedProperties.Add(FieldTypeAttribute, fieldType);
        }

        public static System.Data.DataColumn createHiddenScannedColumn()
        {
            return createHiddenScannedColumn(true);
        }

        /// <summary>
        /// The Scanned column is hidden, has width and index -1 and an empty field type, so it
        /// never comes from the server's field list. Its default (true unless given) marks every
        /// newly added row.
        /// </summary>
        public static System.Data.DataColumn createHiddenScannedColumn(bool defaultValut)
        {
            DataColumn c = new DataColumn(ScannedField, typeof(bool));
            c.Caption = ScannedField;
            c.DefaultValue = defaultValut;
            addCommonDataColumnAttributes(c, -1, false, -1, false, 0, string.Empty, string.Empty);
            return c;
        }
    }
}
