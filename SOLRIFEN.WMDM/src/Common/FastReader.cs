/*
 * Turns an XML response into a NavDataSet in one forward pass with XmlReader: TABLE, C, R and F
 * elements become tables, typed columns and rows, LINE elements become reservation entries on the
 * latest row, and ERROR, MESSAGE, MSG and VALUE fill the result properties. The static ReadXml
 * methods create a fresh reader per call, and the Read overloads wrap a string into an XmlReader
 * and end in the core loop. Parsing state lives in LastTable, LastRow, LastColumn and
 * LastReservationEntry, which the start and end handlers update as elements open and close.
 * Element names are compared by reference, so setupNameTable must run on the reader's own name
 * table before the loop starts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;
using SOLRIFEN.WMDM.Common.Exceptions;
using SOLRIFEN.WMDM.Resources;

namespace SOLRIFEN.WMDM.Common
{
	public class FastReader
	{
		/// <summary>
		/// Atomized names filled by setupNameTable; each is compared with ReferenceEquals against
		/// reader.LocalName, which works only because both strings come from the same XmlNameTable.
		/// </summary>
		private object tableElement = null;
		private object colElement = null;
		private object errorElement = null;
		private object messageElementOne = null;
		private object messageElementTwo = null;
		private object resultElement = null;
		private object resultValueElement = null;
		private object rowElement = null;
		private object fieldElement = null;

		/// <summary>
		/// Atomized attribute names of a C column element, plus the id attribute used on TABLE.
		/// </summary>
		private object colType = null;
		private object colName = null;
		private object colCaption = null;
		private object colVisible = null;
		private object colWidth = null;
		private object colIndex = null;
		private object colUser = null;
		private object colEditor = null;
		private object colEditorOption = null;
		private object colDefaultValue = null;
		private object colId = null;

		/// <summary>
		/// Atomized element names for a LINE reservation entry and the child elements that fill it.
		/// </summary>
		private object reservationEntryLineElement = null;
		private object resEntentryNumberElement = null;
		private object resEntitemNumberElement = null;
		private object resEntsourceIdElement = null;
		private object resEntsourceRefElement = null;
		private object resEntpositiveElement = null;
		private object resEntqtyBaseElement = null;
		private object resEntSerialElement = null;
		private object resEntqtyHandleBaseElement = null;
		private object resEntLotElement = null;
		private object resEntqtyPerUomElement = null;
		private object resEntExpiration = null;

		/// <summary>
		/// The double culture parses reservation entry numbers and source reference numbers.
		/// </summary>
		private System.Globalization.CultureInfo specificDecimalCulture;
		private System.Globalization.CultureInfo specificDoubleCulture;

		private NavDataSet DataSet { get; set; }
		private NavTable LastTable { get; set; }
		private DataColumn LastColumn { get; set; }
		private DataRow LastRow { get; set; }
		private ReservationEntry LastReservationEntry { get; set; }

		/// <summary>
		/// Errors collects MESSAGE or MSG text seen after an ERROR element, Messages the text seen
		/// before one; Read clears both at its start.
		/// </summary>
		public List<string> Errors { get; set; }
		public List<string> Messages { get; set; }
		public bool ResultIsErrorCondition { get; set; }
		public string ResultValue { get; set; }

		/// <summary>
		/// Both cultures are read from configuration once here, so a later configuration change
		/// only affects readers created afterwards.
		/// </summary>
		public FastReader()
		{
			Errors = new List<string>();
			Messages = new List<string>();

			specificDecimalCulture = ConfigManager.Instance.GetSpecificDecimalCulture();
			specificDoubleCulture = ConfigManager.Instance.GetSpecificDoubleCulture();
		}

		/// <summary>
		/// Read throws on the first non-empty error text, so this flag can only come back true when
		/// every collected error string was empty; non-empty errors surface as a WMDMDataException
		/// instead.
		/// </summary>
		public static NavDataSet ReadXml(string xml, bool scanned, out bool hadError)
		{   //This is the primary public API
			hadError = false;
			FastReader reader = new FastReader();
			NavDataSet retval = reader.Read(xml, scanned);
			hadError = 0 < reader.Errors.Count;
			return retval;
		}

		public static NavDataSet ReadXml(string xml, bool scanned)
		{   //This is the primary public API
			FastReader reader = new FastReader();
			return reader.Read(xml, scanned);
		}

		public NavDataSet Read(string xml, bool scanned)
		{
			StringReader rdr = new StringReader(xml);
			return Read(rdr, scanned);
		}

		/// <summary>
		/// Fragment conformance lets the input hold several top-level elements, for example several
		/// TABLE elements, without a single enclosing root.
		/// </summary>
		public NavDataSet Read(StringReader reader, bool scanned)
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.ConformanceLevel = ConformanceLevel.Fragment;
			XmlReader xmlReader = XmlReader.Create(reader, settings); // if comments are ever inserted at end then need to '-> ConformanceLevel.Document'
			return Read(xmlReader, scanned);
		}

		public NavDataSet Read(XmlReader reader, bool scanned)
		{   //This is the core routine for reading
			// Each call starts a new data set and clears LastTable, the error flag and both lists,
			// so one FastReader can be used for several reads.
			DataSet = new NavDataSet();
			LastTable = null;

			ResultIsErrorCondition = false;
			Messages.Clear();
			Errors.Clear();

			// Must come before the loop: it atomizes every name in this reader's table, and any
			// element whose name is not added here is simply skipped by the handlers.
			setupNameTable(reader.NameTable);

			object lastElementName = null;
			// Position of the last F value written in the current row; starting at -1 puts an F
			// without an i attribute into column 0.
			int lastColumnIndex = -1;

			while (reader.Read())
			{
				object localName = reader.LocalName;
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.IsStartElement())
						{
							lastElementName = localName;
							lastColumnIndex = handleStartElement(reader, scanned, lastColumnIndex, localName);
						}
						break;
					case XmlNodeType.Attribute:
						if (object.ReferenceEquals(localName, colId) && object.ReferenceEquals(lastElementName, tableElement))
						{   //Set up the table name
							LastTable.TableName = reader.Value;
						}
						break;

					case XmlNodeType.EndElement:
						handleEndElement(scanned, localName);
						break;
				}
			}

			// Stores the final table in case no closing TABLE tag added it; if the end tag was
			// already handled, the name check makes this a no-op.
			addLastTableIfNeeded(scanned);

			// Only the first non-empty error is thrown; empty error strings are passed over, and
			// if all of them are empty no exception is raised and the data set is returned.
			if (ResultIsErrorCondition)
			{
				foreach (string errormsg in Errors)
				{
					if (!string.IsNullOrEmpty(errormsg))
					{
						throw new WMDMDataException(errormsg);
					}
				}
			}

			// The list returned by HelperFunctions.DisplayMessages replaces Messages, so callers
			// see that returned list.
			Messages = HelperFunctions.DisplayMessages(true, Messages);

			return DataSet;
		}

		private void handleEndElement(bool scanned, object localName)
		{
			// Closing TABLE stores the table at once; repeated calls for the same table do nothing
			// because addLastTableIfNeeded checks the name first.
			if (object.ReferenceEquals(localName, tableElement))
			{
				addLastTableIfNeeded(scanned);
			}
			else if (object.ReferenceEquals(localName, rowElement))
			{
				// The row is added only on its closing R tag, after all of its F values have been
				// written.
				LastTable.Rows.Add(LastRow);
			}
			else if (object.ReferenceEquals(localName, reservationEntryLineElement))
			{
				// The entry is keyed by the line number of the most recent row, so a LINE must
				// follow the R it belongs to; clearing LastReservationEntry stops later detail
				// elements from landing on a finished entry.
				LastTable.AddReservationEntry(NavTable.GetLineNo(LastRow), LastReservationEntry);
				LastReservationEntry = null;
			}
		}

		private int handleStartElement(XmlReader reader, bool scanned, int lastColumnIndex, object localName)
		{
			// The previous table is stored before LastTable is replaced, so it isn't lost when a
			// new TABLE begins.
			if (object.ReferenceEquals(localName, tableElement))
			{
				addLastTableIfNeeded(scanned);
				LastTable = readNewTable(reader);
			}
			else if (object.ReferenceEquals(localName, colElement))
			{
				LastColumn = readColumn(reader);
				LastTable.Columns.Add(LastColumn);
			}
			else if (object.ReferenceEquals(localName, rowElement))
			{
				if (null == LastTable)
				{
					throw new WMDMDataException("There is no table defined in the response from NAV.");
				}

				LastRow = LastTable.NewRow();

				// Scanned is written only when scanned is true and the table already defines that
				// column; otherwise the value stays as NewRow left it.
				if (scanned)
				{
					if (LastTable.Columns.Contains("Scanned"))
					{
						LastRow["Scanned"] = scanned;
					}
				}

				// Resets the implicit field position so the row's first F without an i attribute
				// goes to column 0.
				lastColumnIndex = -1;
			}
			else if (object.ReferenceEquals(localName, fieldElement))
			{
				// An i attribute sets the column position directly; without one the position moves
				// one past the previous field, so F, F i=5, F put their values into columns 0, 5
				// and 6.
				if (reader.MoveToAttribute(this.colIndex.ToString()))
				{
					lastColumnIndex = reader.ReadContentAsInt();
				}
				else
				{
					lastColumnIndex++;
				}

				// An index past the last column makes the column indexer throw; the text is
				// converted to the column's type before it is stored.
				DataColumn col = LastTable.Columns[lastColumnIndex];
				LastRow[lastColumnIndex] = getSOLRIFENValueForRow(col, reader.ReadString());
			}
			else if (object.ReferenceEquals(localName, reservationEntryLineElement))
			{
				// Opens an entry that the detail elements fill until the closing LINE; detail
				// elements outside a LINE are ignored because they are only checked while this
				// entry exists.
				LastReservationEntry = new ReservationEntry();
			}
			else if (object.ReferenceEquals(localName, errorElement))
			{
				// From here on MESSAGE and MSG text goes to Errors instead of Messages, so the
				// position of a message relative to ERROR decides which list it joins.
				ResultIsErrorCondition = true;
			}
			else if (object.ReferenceEquals(localName, messageElementOne) || object.ReferenceEquals(localName, messageElementTwo))
			{
				if (ResultIsErrorCondition)
				{
					Errors.Add(reader.ReadString());
				}
				else
				{
					Messages.Add(reader.ReadString());
				}
			}
			else if (object.ReferenceEquals(localName, resultValueElement))
			{
				// A later VALUE element overwrites the text of an earlier one.
				this.ResultValue = reader.ReadString();
			}
			else if (null != LastReservationEntry && checkAndHandleReservationDetail(localName, reader))
			{ /* no-op */ }

			return lastColumnIndex;
		}

		/// <summary>
		/// Returns true when the element is one of the reservation detail names and its text was
		/// stored on the open entry, false otherwise; entry and source reference numbers use the
		/// configured double culture, quantities the server decimal format.
		/// </summary>
		private bool checkAndHandleReservationDetail(object localName, XmlReader reader)
		{
			bool retVal = true;
			if (object.ReferenceEquals(localName, resEntentryNumberElement))
			{
				LastReservationEntry.EntryNumber = CommonFunctions.GetMultiLanguageInt(reader.ReadString(), specificDoubleCulture);
			}
			else if (object.ReferenceEquals(localName, resEntitemNumberElement))
			{
				LastReservationEntry.ItemNumber = reader.ReadString();
			}
			else if (object.ReferenceEquals(localName, resEntsourceIdElement))
			{
				LastReservationEntry.SourceID = reader.ReadString();
			}
			else if (object.ReferenceEquals(localName, resEntsourceRefElement))
			{
				LastReservationEntry.SourceRefNumber = CommonFunctions.GetMultiLanguageInt(reader.ReadString(), specificDoubleCulture);
			}
			else if (object.ReferenceEquals(localName, resEntpositiveElement))
			{
				LastReservationEntry.IsPositive = CommonFunctions.ConvertToBool(reader.ReadString());
			}
			else if (object.ReferenceEquals(localName, resEntSerialElement))
			{
				LastReservationEntry.SerialNumber = reader.ReadString();
			}
			else if (object.ReferenceEquals(localName, resEntLotElement))
			{
				LastReservationEntry.LotNumber = reader.ReadString();
			}
			else if (object.ReferenceEquals(localName, resEntqtyBaseElement))
			{
				LastReservationEntry.QtyBase = CommonFunctions.GetNAVServerFormatDecimal(reader.ReadString());
			}
			else if (object.ReferenceEquals(localName, resEntqtyHandleBaseElement))
			{
				LastReservationEntry.QtyToHandleBase = CommonFunctions.GetNAVServerFormatDecimal(reader.ReadString());
			}
			else if (object.ReferenceEquals(localName, resEntqtyPerUomElement))
			{
				LastReservationEntry.QtyPerUOM = CommonFunctions.GetNAVServerFormatDecimal(reader.ReadString());
			}
			else if (object.ReferenceEquals(localName, resEntExpiration))
			{
				LastReservationEntry.ExpirationDate = reader.ReadString();
			}
			else
			{
				retVal = false;
			}
			return retVal;
		}

		/// <summary>
		/// A table whose name is already in the set is skipped, so a second table with a repeated
		/// id is dropped; a hidden Scanned column is added first when the table lacks one.
		/// </summary>
		private void addLastTableIfNeeded(bool scanned)
		{
			if (null != LastTable)
			{
				if (!DataSet.Tables.Contains(LastTable.TableName))
				{
					if (!LastTable.Columns.Contains("Scanned"))
					{
						LastTable.Columns.Add(NavFieldFactory.createHiddenScannedColumn(scanned));
					}

					DataSet.Tables.Add(LastTable);
				}
			}
		}

		private NavTable readNewTable(XmlReader reader)
		{
			NavTable retVal = new NavTable();
			// A unique suffix keeps unnamed tables from colliding. Only the first attribute is
			// checked for the id.
			string tableName = "default" + Guid.NewGuid().ToString("N");
			if (reader.MoveToNextAttribute())
			{
				object localName = reader.LocalName;
				if (object.ReferenceEquals(localName, colId))
				{
					// The id is lowercased, so two ids that differ only in case give the same
					// table name.
					tableName = reader.Value.ToLower();
				}
			}
			retVal.TableName = tableName;
			return retVal;
		}

		/// <summary>
		/// Reads every attribute of a C element into a typed DataColumn; attributes left out keep
		/// the defaults below. For example t="D" n="Qty" w="50" gives a decimal column Qty,
		/// captioned Qty, width 50, visible, index -1.
		/// </summary>
		private DataColumn readColumn(XmlReader reader)
		{
			string fieldType = "s";
			string fieldName = "???";
			string caption = null;
			string defaultValue = string.Empty;
			bool user = false;
			bool visible = true;
			int width = 80;
			int index = -1;
			int editor = 0;
			string editorOption = string.Empty;

			while (reader.MoveToNextAttribute())
			{
				object localName = reader.LocalName;
				if (object.ReferenceEquals(localName, colType))
				{
					fieldType = reader.Value;
				}
				else if (object.ReferenceEquals(localName, colName))
				{
					fieldName = reader.Value;
				}
				else if (object.ReferenceEquals(localName, colCaption))
				{
					caption = reader.Value;
				}
				else if (object.ReferenceEquals(localName, colUser))
				{
					user = readSOLRIFENBool(reader);
				}
				else if (object.ReferenceEquals(localName, colVisible))
				{
					visible = readSOLRIFENBool(reader);
				}
				else if (object.ReferenceEquals(localName, colWidth))
				{
					// A value that isn't an integer makes ReadContentAsInt throw rather than
					// keeping the default.
					width = reader.ReadContentAsInt();
				}
				else if (object.ReferenceEquals(localName, colIndex))
				{
					index = reader.ReadContentAsInt();
				}
				else if (object.ReferenceEquals(localName, colEditor))
				{
					editor = reader.ReadContentAsInt();
				}
				else if (object.ReferenceEquals(localName, colEditorOption))
				{
					editorOption = reader.Value;
				}
				else if (object.ReferenceEquals(localName, colDefaultValue))
				{
					defaultValue = reader.Value;
				}
			}

			if (string.IsNullOrEmpty(caption))
			{
				caption = fieldName;
			}

			//Start:problem with variant_Code in where clause in .net 2008
			if ("variant" == fieldName.ToLower() || "variant code" == fieldName.ToLower())
			{
				// The match ignores case, so Variant, VARIANT CODE and similar names all become
				// variant_code.
				fieldName = "variant_code";
			}
			//End:problem with variant_Code in where clause in .net 2008

			System.Data.DataColumn retval = null;
			// The type code is lowercased, so D and d both give decimal; date-time and option
			// columns are held as text, and an unknown code throws with the code in the message.
			switch (fieldType.ToLower())
			{
				case "d": //Currency, Decimal, Integer
					retval = new System.Data.DataColumn(fieldName, typeof(decimal));
					break;
				case "i": //Integer
					retval = new System.Data.DataColumn(fieldName, typeof(int));
					break;
				case "b": //Boolean
					retval = new System.Data.DataColumn(fieldName, typeof(bool));
					break;
				case "s": //String
					retval = new System.Data.DataColumn(fieldName, typeof(string));
					break;
				case "dt": //DateTime
					retval = new System.Data.DataColumn(fieldName, typeof(string));
					break;
				case "o": //OptionString
					retval = new System.Data.DataColumn(fieldName, typeof(string));
					break;
				default:
					throw new System.Exception(String.Format(resn.common_dataset_unknown_field, fieldType));
			}

			retval.Caption = caption;

			if (!string.IsNullOrEmpty(defaultValue))
			{
				try
				{
					// The default is parsed with the invariant culture, so a decimal default must
					// use a dot, like 1.5; a value that can't be converted, such as dv="1" on a b
					// column, leaves the column without a default.
					retval.DefaultValue = Convert.ChangeType(defaultValue, retval.DataType, System.Globalization.CultureInfo.InvariantCulture);
				}
				catch
				{ /* do not worry if default value fails */ }
			}

			if (!visible)
			{
				// Hidden columns get width -1 whatever the w attribute said.
				width = -1;
			}

			NavFieldFactory.addCommonDataColumnAttributes(retval, width, visible, index, user, editor, editorOption, fieldType);

			return retval;
		}

		private bool readSOLRIFENBool(XmlReader reader)
		{
			return CommonFunctions.ConvertToBool(reader.Value);
		}

		/// <summary>
		/// Bool and decimal text goes through the shared converters, double columns, which
		/// readColumn itself never creates, use the server double format, and all other columns,
		/// int ones included, receive the raw text.
		/// </summary>
		private object getSOLRIFENValueForRow(DataColumn col, string inputValue)
		{
			object retval = String.Empty;
			if (col.DataType == typeof(bool)) retval = CommonFunctions.ConvertToBool(inputValue);
			else if (col.DataType == typeof(decimal))
			{
				retval = CommonFunctions.GetNAVServerFormatDecimal(inputValue);
			}
			else if (col.DataType == typeof(double))
			{
				retval = CommonFunctions.GetNAVServerFormatDouble(inputValue);
			}
			else
			{
				retval = Convert.ToString(inputValue);
			}
			return retval;
		}

		/// <summary>
		/// Add returns the table's existing instance when a name is already present, so each field
		/// ends up holding the same string object the reader reports as LocalName; matching is
		/// case-sensitive, so an element spelled Table won't match.
		/// </summary>
		private void setupNameTable(XmlNameTable xmlNameTable)
		{
			this.errorElement = xmlNameTable.Add("ERROR");
			this.messageElementOne = xmlNameTable.Add("MESSAGE");
			this.messageElementTwo = xmlNameTable.Add("MSG");
			this.resultElement = xmlNameTable.Add("RESULT");
			this.resultValueElement = xmlNameTable.Add("VALUE");
			this.tableElement = xmlNameTable.Add("TABLE");
			this.colElement = xmlNameTable.Add("C");
			this.rowElement = xmlNameTable.Add("R");
			this.fieldElement = xmlNameTable.Add("F");

			this.reservationEntryLineElement = xmlNameTable.Add("LINE");
			this.resEntentryNumberElement = xmlNameTable.Add("ENTRY_NUMBER");
			this.resEntitemNumberElement = xmlNameTable.Add("ITEM_NUMBER");
			this.resEntSerialElement = xmlNameTable.Add("SERIAL_NUMBER");
			this.resEntsourceIdElement = xmlNameTable.Add("SOURCE_ID");
			this.resEntsourceRefElement = xmlNameTable.Add("SOURCE_REF_NUMBER");
			this.resEntpositiveElement = xmlNameTable.Add("POSITIVE");
			this.resEntqtyBaseElement = xmlNameTable.Add("QTY_BASE");
			this.resEntqtyHandleBaseElement = xmlNameTable.Add("QTY_HANDLE_BASE");
			this.resEntLotElement = xmlNameTable.Add("LOT_NUMBER");
			this.resEntqtyPerUomElement = xmlNameTable.Add("QTY_PER_UOM");
			this.resEntExpiration = xmlNameTable.Add("EXP");

			// Attribute names differ from element names only by case in places, for example c is a
			// column caption while C is a column element.
			this.colType = xmlNameTable.Add("t");
			this.colName = xmlNameTable.Add("n");
			this.colCaption = xmlNameTable.Add("c");
			this.colVisible = xmlNameTable.Add("v");
			this.colWidth = xmlNameTable.Add("w");
			this.colIndex = xmlNameTable.Add("i");
			this.colUser = xmlNameTable.Add("u");
			this.colEditor = xmlNameTable.Add("e");
			this.colEditorOption = xmlNameTable.Add("eo");
			this.colDefaultValue = xmlNameTable.Add("dv");
			this.colId = xmlNameTable.Add("id");
		}
	}
}
