/*
 * Checks how server replies are parsed (errors, empty replies, messages beside data, typed tables)
 * and how NavTable.updateRows applies a line update, all from literal XML strings with no server
 * involved.
 */
using System.Data;
using System.Linq;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Exceptions;
using Xunit;

namespace WMDM.Tests
{
    public class ReplyTests
    {
        [Fact]
        public void ErrorReplyThrowsItsMessage()
        {
            string reply = "<ERROR><MSG>Unknown Event ID: 962</MSG></ERROR>";

            // The text of MSG inside ERROR becomes the exception message.
            WMDMDataException ex = Assert.Throws<WMDMDataException>(() => HelperFunctions.CheckForXmlError(ref reply));
            Assert.Equal("Unknown Event ID: 962", ex.Message);
        }

        [Fact]
        public void EmptyReplyThrows()
        {
            // A reply of a single space counts as empty.
            string reply = " ";

            Assert.Throws<WMDMEmptyException>(() => HelperFunctions.CheckForXmlError(ref reply));
        }

        [Fact]
        public void MessageBesideDataIsReturnedAndTheReplyWrapped()
        {
            string reply = "<MESSAGE>Line posted.</MESSAGE><VALUE>1</VALUE>";

            // The MESSAGE text is returned, and the reply is rewritten by ref inside a single
            // wrapper root.
            Assert.Equal(new[] { "Line posted." }, HelperFunctions.CheckForXmlErrorAndMessages(ref reply, false));
            Assert.Equal("<wrapper><MESSAGE>Line posted.</MESSAGE><VALUE>1</VALUE></wrapper>", reply);
        }

        [Fact]
        public void ErrorInATableReplyThrowsItsMessage()
        {
            WMDMDataException ex = Assert.Throws<WMDMDataException>(() => FastReader.ReadXml("<ERROR><MSG>No such document.</MSG></ERROR>", false));

            Assert.Equal("No such document.", ex.Message);
        }

        [Fact]
        public void TableReplyBecomesTypedColumnsAndRows()
        {
            // Column types come from t (i, s, d). The second row sets only index 2 through its i
            // attribute, leaving Variant unset there.
            string reply = "<TABLE id=\"LINE\"><C t=\"i\" n=\"Line No.\"/><C t=\"s\" n=\"Variant\"/><C t=\"d\" n=\"Quantity\"/>"
                + "<R><F>10000</F><F>RED</F><F>2.5</F></R><R><F>20000</F><F i=\"2\">1</F></R></TABLE>";

            NavDataSet data = FastReader.ReadXml(reply, false);

            // The table declared as LINE is found under the name line.
            NavTable lines = data.getTableByName("line");
            Assert.Equal(2, lines.Rows.Count);
            Assert.Equal(10000, lines.Rows[0]["Line No."]);
            // The Variant column is read back as variant_code.
            Assert.Equal("RED", lines.Rows[0]["variant_code"]);
            Assert.Equal(2.5m, lines.Rows[0]["Quantity"]);
            Assert.Equal(1m, lines.Rows[1]["Quantity"]);
        }

        [Fact]
        public void LineUpdateWithRowsStraightUnderItsTableChangesTheLine()
        {
            NavTable lines = Lines();

            // The update returns the number of the line it changed; fields are matched by position
            // through i.
            Assert.Equal(10000, lines.updateRows("<DATASET><TABLE id=\"lines\"><R><F i=\"0\">10000</F><F i=\"1\">5</F></R></TABLE></DATASET>"));

            Assert.Equal(5m, Assert.Single(lines.Rows.Cast<DataRow>())["Qty. to Handle"]);
        }

        [Fact]
        public void LineUpdateWithFieldsNamedChangesTheLine()
        {
            NavTable lines = Lines();

            // Here the fields are matched by column name through n, with no DATASET or TABLE
            // around the rows.
            lines.updateRows("<LINES><R><F n=\"Line No.\">10000</F><F n=\"Qty. to Handle\">5</F></R></LINES>");

            Assert.Equal(5m, Assert.Single(lines.Rows.Cast<DataRow>())["Qty. to Handle"]);
        }

        static NavTable Lines()
        {
            return FastReader.ReadXml("<TABLE id=\"lines\"><C t=\"i\" n=\"Line No.\" i=\"0\"/><C t=\"d\" n=\"Qty. to Handle\" i=\"1\"/>"
                + "<R><F>10000</F><F>0</F></R></TABLE>", false).LineTable;
        }
    }
}
