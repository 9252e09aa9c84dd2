using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Extensibility;
using Xunit;

namespace WMDM.Tests
{
    /// <summary>
    /// The workflow screen (W1) with the stand-in's workflow ISSUE (96001): material issue ISS-1002 (item 1000, 50 pieces),
    /// taken from bin W-02-0001; then the interpreter's rules that the workflow rests on.
    /// </summary>
    public class WorkflowTests
    {
        [Fact]
        public void TheIssueScreenTakesABinItemsAQuantityAndPostsFromItsMenu()
        {
            StandIn.Start();
            DocumentWorkflowForm form = Open("ISS-1002");
            Assert.Equal("Material issue", form.Text);
            Assert.Equal("ISS-1002", form.DataSetFromNav.GetHeaderDocumentNumber());
            // Read before any posting, so the later check holds whatever earlier runs left in the
            // bin.
            decimal inBin = BinQuantity("W-02-0001", "1000");

            Dialogs.Answer(() => Scan(form, "W-02-0001"));
            Dialogs.Answer(() => Scan(form, "1000"), Dialogs.Quantity(3));
            // The second scan adds to the first, so the line's quantity to handle becomes 3 + 4 =
            // 7.
            Dialogs.Answer(() => Scan(form, "1000"), Dialogs.Quantity(4));
            Assert.Equal(7m, NavTable.GetDecimalValue(form.DataSetFromNav.LineTable.Rows[0], "Qty. to Handle"));
            Dialogs.Answer(() => ProductionTests.Menu(form, "Change Qty"), Dialogs.Quantity(10));
            Assert.Equal("10", Line("ISS-1002", "10000").GetAttribute("to_handle"));

            // Exactly two modal dialogs must open, in this order: the first is answered Yes, the
            // second OK.
            Dialogs.Answer(() => ProductionTests.Menu(form, "Post"), Dialogs.Result(DialogResult.Yes), Dialogs.Result(DialogResult.OK));
            // Posting 10 of the 50 pieces sets handled to 10 and resets to_handle to 0, while the
            // header keeps its bin.
            Assert.Equal("W-02-0001 10 0", ErpStandIn.Data.Find("issueheader", "no", "ISS-1002").GetAttribute("bin") + " " + Line("ISS-1002", "10000").GetAttribute("handled") + " " + Line("ISS-1002", "10000").GetAttribute("to_handle"));
            Assert.Equal(inBin - 10, BinQuantity("W-02-0001", "1000"));
            Assert.Equal(DialogResult.OK, form.DialogResult);
            form.Dispose();
        }

        /// <summary>
        /// The program keeps the definition as workflow_ISSUE.xml and sends its version; the stand-in then answers
        /// USECACHE and the screen runs from the cached copy.
        /// </summary>
        [Fact]
        public void ACurrentCachedDefinitionIsUsedAgain()
        {
            StandIn.Start();
            // The first open fetches the definition, so the second open can send a cached version.
            Open("ISS-1001").Dispose();
            DocumentWorkflowForm form = Open("ISS-1001");

            // A tab is appended so the match also succeeds when wfversion is the last field of the
            // tab-separated log line.
            Assert.Contains("\twfversion=1\t", StandIn.Requests().Last(line => line.Contains("\tevent=96001\t")) + "\t");
            Assert.Equal("ISS-1001", form.DataSetFromNav.GetHeaderDocumentNumber());
            form.Dispose();
        }

        /// <summary>
        /// Comparisons (texts alphabetically, ignoring case; numbers as numbers), if/else branches and context values
        /// ([key] expressions, variables), run through a definition of the test's own on the issue screen.
        /// </summary>
        [Fact]
        public void ComparisonsConditionsAndContextValues()
        {
            StandIn.Start();
            DocumentWorkflowForm form = Open("ISS-1001");
            // Expected results: apple < pear and zz > aaa are true. abc >= ABD is false when case
            // is ignored. 10 > 9 is true as numbers, though "10" sorts before "9" as text. b < a
            // is false, so the ELSE branch sets branch to "else".
            form.GetConfigurableWorkflow().LoadFromString("<xml><block type=\"wmdmdocumentnotes\"><next>"
                + Set("apple_lt_pear", Compare("LT", Text("apple"), Text("pear")), Set("zz_gt_aaa", Compare("GT", Text("zz"), Text("aaa")),
                  Set("abc_gte_abd", Compare("GTE", Text("abc"), Text("ABD")), Set("n10_gt_n9", Compare("GT", Text("10"), Text("9")),
                  Set("same", Compare("EQ", Text("Pick"), Text("PICK")),
                  "<block type=\"controls_if\"><value name=\"IF0\">" + Compare("LT", Text("b"), Text("a")) + "</value>"
                  + "<statement name=\"DO0\">" + Set("branch", Text("then"), "") + "</statement>"
                  + "<statement name=\"ELSE\">" + Set("branch", Text("else"), "") + "</statement>"
                  + "<next>" + Set("label", "<block type=\"wmdmevaltext\"><value name=\"expression\">" + Text("[branch] [workflow]") + "</value></block>",
                  "<block type=\"wmdmcopytoform\"/>") + "</next></block>")))))
                + "</next></block></xml>", "ISSUE");
            form.GetConfigurableWorkflow().StartWorkflowFrom("wmdmdocumentnotes", form.FormContext);

            Hashtable context = form.FormContext;
            // Values are joined with ToString, so booleans appear as True and False.
            Assert.Equal("True True False True True else", string.Join(" ", new[] { "apple_lt_pear", "zz_gt_aaa", "abc_gte_abd", "n10_gt_n9", "same", "branch" }.Select(key => context[key])));
            // [branch] and [workflow] are replaced from the context, giving "else" and the
            // workflow name ISSUE.
            Assert.Equal("else ISSUE", context["label"]);
            form.Dispose();
        }

        /// <summary>
        /// Opens the workflow screen as the module start does (subtype = workflow name), with the document in the search box.
        /// </summary>
        static DocumentWorkflowForm Open(string document)
        {
            DocumentWorkflowForm form = null;
            // Wrapping the open in Answer with no answers fails the test if loading raises any
            // dialog.
            Dialogs.Answer(() =>
            {
                form = new DocumentWorkflowForm();
                form.FormContext = new Hashtable { { "filter", document } };
                form.SubType = "ISSUE";
                form.SubTypeInitializerBeforeShowModalDialog();
                form.Show();
                // The first activation is what loads the screen.
                Dialogs.Activate(form);
            });
            return form;
        }

        static void Scan(WMDMStandardFormBase form, string barcode)
        {
            form.OnBarcodeEntered(form, barcode);
        }

        static string Text(string text)
        {
            return "<block type=\"text\"><field name=\"TEXT\">" + text + "</field></block>";
        }

        static string Compare(string operation, string a, string b)
        {
            return "<block type=\"logic_compare\"><field name=\"OP\">" + operation + "</field><value name=\"A\">" + a + "</value><value name=\"B\">" + b + "</value></block>";
        }

        /// <summary>
        /// variables_set of the value, followed by the next block (if any).
        /// </summary>
        static string Set(string variable, string value, string next)
        {
            // An empty next ends the chain, with no <next> element.
            return "<block type=\"variables_set\"><field name=\"VAR\">" + variable + "</field><value name=\"VALUE\">" + value + "</value>"
                + (next == "" ? "" : "<next>" + next + "</next>") + "</block>";
        }

        static XmlElement Line(string document, string line)
        {
            // Returns null when the document has no line with that number.
            return ErpStandIn.Data.Select("issueline", "doc", document).Find(row => row.GetAttribute("line_no") == line);
        }

        static decimal BinQuantity(string bin, string item)
        {
            // Sums rows with an empty lot in every location, and gives 0 when none match.
            return ErpStandIn.Data.Rows("bincontent").Where(row => row.GetAttribute("bin") == bin && row.GetAttribute("item") == item && row.GetAttribute("lot") == "")
                .Sum(row => ErpStandIn.Data.Number(row.GetAttribute("quantity")));
        }
    }
}
