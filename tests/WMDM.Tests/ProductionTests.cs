/*
 * Exercises the production screens end to end against StandIn and ErpStandIn.Data. Each test calls
 * StandIn.Start, opens a journal or output form through the helpers at the bottom, and drives it
 * with scans, menu clicks and Dialogs.Answer callbacks. It then checks both the form's
 * DataSetFromNav and the server rows or request log. Dialogs.Answer runs its action and answers
 * the windows that action raises, in order, with the callbacks that follow; where its result is
 * kept, that list holds the texts of those windows by position. Each logged request is a line of
 * tab-separated key=value fields: taking the newest line of an event, or counting them before and
 * after an action, shows what was sent or withheld.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Production;
using SOLRIFEN.WMDM.Resources;
using Xunit;

namespace WMDM.Tests
{
    /// <summary>
    /// Production (P1-P3) against the stand-in's released orders PRD-1001 (routing 10 and 20, lot-tracked output 4900,
    /// components 4100 and lot-tracked 4200) and PRD-1002 (routing 10, output 4910, component 4100). The screens are
    /// driven as a user drives them: scans, menu rows from the server, dialogs answered.
    /// </summary>
    public class ProductionTests
    {
        [Fact]
        public void AScannedComponentListsItsOrdersAndOpensTheChosenJournal()
        {
            // Figures that posting changes, such as bin content, are read after this call and
            // checked as differences, so no test depends on absolute stock figures.
            StandIn.Start();
            string opened = null;
            Dialogs.Answer(() =>
                {
                    // The scan goes in as the scanner would deliver it; the order list and then
                    // the journal open modally inside this action, so the two callbacks below
                    // answer them in that order.
                    using (ChooseProductionOrderForm chooser = new ChooseProductionOrderForm(ProductionActionType.Consumption)) chooser.OnBarcodeEntered(chooser, "5704100000003");
                },
                list =>
                {
                    DataGridManager.SelectRow((DataGrid)list.Controls.Find("dgList", true)[0], 1);
                    ((GenericListForm)list).doOK();
                },
                journal =>
                {
                    // The label is read inside the callback because the journal is closed before
                    // Answer returns.
                    opened = journal.Controls.Find("lblActiveTargetNumber", true)[0].Text;
                    journal.Close();
                });

            Assert.Equal("PRD-1002", opened);
            // Last throws when no request of event 40006 was logged, so the test also fails if the
            // chooser never asked the server.
            Assert.Contains("item_number=4100", StandIn.Requests().Last(line => line.Contains("\tevent=40006\t")));
        }

        [Fact]
        public void ScannedComponentsAreJournalLinesThatPostingTakesFromTheBin()
        {
            StandIn.Start();
            frmConsumptionJournal journal = OpenJournal("PRD-1002 10000");
            // Both baselines are taken before scanning so that posting can be checked as a change
            // of exactly 6.
            decimal inBin = BinQuantity("W-02-0001", "4100");
            decimal consumed = Component("PRD-1002", "10000").Select(row => ErpStandIn.Data.Number(row.GetAttribute("consumed"))).Single();
            Dialogs.Answer(() => Menu(journal, "Choose Bin"), bins =>
                {
                    DataGridManager.SelectRow((DataGrid)bins.Controls.Find("dgList", true)[0], 2);
                    ((GenericListForm)bins).doOK();
                });
            Dialogs.Answer(() => Scan(journal, "5704100000003"), Dialogs.Quantity(5));
            Dialogs.Answer(() => Scan(journal, "5704100000003"), Dialogs.Quantity(2));
            ((Button)journal.Controls.Find("btnViewBOM", true)[0]).PerformClick();
            ListView lines = (ListView)journal.Controls.Find("lvJournalLines", true)[0];

            // The first journal line (quantity 5) is the one whose variant and quantity are
            // changed.
            ListViewHelpers.SelectItem(lines, 0);
            // The variant dialog receives DARK, and the refusal box that follows is answered with
            // OK; refused[1] is that box's text, and the line keeps its empty variant.
            List<string> refused = Dialogs.Answer(() => Menu(journal, "Change Variant"), Dialogs.Text("DARK"), Dialogs.Result(DialogResult.OK));
            Assert.Contains("Item 4100 has no variant DARK.", refused[1]);
            Assert.Equal("", NavTable.GetVariant(journal.DataSetFromNav.LineTable.Rows[0]));
            Dialogs.Answer(() => Menu(journal, "Change Qty"), Dialogs.Quantity(6));
            // Without this, the first line would still be selected when Remove runs.
            lines.Items[0].Selected = false;
            ListViewHelpers.SelectItem(lines, 1);
            Dialogs.Answer(() => Menu(journal, "Remove"));
            // The server-side journal now holds one row: the 5 changed to 6, with the 2 removed.
            Assert.Equal("4100 6 W-02-0001", string.Join(" | ", Journal("PRD-1002").Select(row => row.GetAttribute("item") + " " + row.GetAttribute("quantity") + " " + row.GetAttribute("bin"))));

            // Posting clears the screen's lines and moves the 6 from bin W-02-0001 into the
            // component's consumed quantity.
            Dialogs.Answer(() => Menu(journal, "Post"));
            Assert.Equal(0, journal.DataSetFromNav.LineTable.Rows.Count);
            Assert.Equal(inBin - 6, BinQuantity("W-02-0001", "4100"));
            Assert.Equal(consumed + 6, ErpStandIn.Data.Number(Component("PRD-1002", "10000").Single().GetAttribute("consumed")));
            journal.Dispose();
        }

        [Fact]
        public void OutputOfTheLastOperationAddsToTheFinishedQuantityUnderANewLot()
        {
            StandIn.Start();
            frmProductionOutput output = OpenOutput("PRD-1001 10000");
            decimal finished = Finished(output);
            DataGridManager.SelectRow((DataGrid)output.Controls.Find("dgLines", true)[0], 1);
            bool scrapAndTime = false;
            Dialogs.Answer(() => Menu(output, "Report Output"), dialog =>
            {
                // Panel visibility is read inside the callback because the dialog is gone after
                // doOK.
                scrapAndTime = dialog.Controls.Find("pnlScrap", true)[0].Visible && dialog.Controls.Find("pnlTime", true)[0].Visible;
                ((frmChangeOutputQty)dialog).OutputQuantity = 3;
                ((frmChangeOutputQty)dialog).ScrapQuantity = 1;
                ((frmChangeOutputQty)dialog).RunTime = 20;
                ((frmChangeOutputQty)dialog).doOK();
            });

            Assert.True(scrapAndTime);
            string report = StandIn.Requests().Last(line => line.Contains("\tevent=40008\t"));
            // The 40008 request carries scrap 1 and run time 20 as entered.
            Assert.Equal(new[] { "1", "20" }, new[] { Key(report, "qty_to_scrap"), Key(report, "run_time") });

            // No lot was entered, so this is the lot the server assigned and returned to the form.
            string lot = output.CurrentProductBarcode.LotNumber;
            Assert.StartsWith("L-PRD-1001-", lot);
            // Finished quantity rises by the output of 3 only; the scrap of 1 is not added.
            Assert.Equal(finished + 3, Finished(output));
            Assert.Equal(3m, BinQuantity("W-08-0001", "4900", lot));
            output.Dispose();
        }

        [Fact]
        public void AnOutputAboveTheRemainingQuantityIsRefusedAndNothingIsReported()
        {
            StandIn.Start();
            frmProductionOutput output = OpenOutput("PRD-1002 10000");
            // Remaining quantity and the count of 40008 requests are taken first; both must be
            // unchanged after the refusal.
            decimal remaining = NavTable.GetDecimalValue(output.DataSetFromNav.LineTable.Rows[0], "Remaining Quantity");
            int reports = StandIn.Requests().Count(line => line.Contains("\tevent=40008\t"));
            List<string> refused = null;
            Dialogs.Answer(() => Menu(output, "Report Output"), dialog =>
            {
                ((frmChangeOutputQty)dialog).OutputQuantity = remaining + 1;
                // Entering remaining + 1 (for example 6 when 5 remain) makes doOK raise a message
                // box, which is answered with OK. doCancel then closes the dialog so that the
                // outer Answer can return.
                refused = Dialogs.Answer(() => ((frmChangeOutputQty)dialog).doOK(), Dialogs.Result(DialogResult.OK));
                ((frmChangeOutputQty)dialog).doCancel();
            });

            // The refusal text is resn.production_2 formatted with the remaining quantity.
            Assert.Contains(string.Format(resn.production_2, remaining), refused[0]);
            Assert.Equal(reports, StandIn.Requests().Count(line => line.Contains("\tevent=40008\t")));
            Assert.Equal(remaining, NavTable.GetDecimalValue(output.DataSetFromNav.LineTable.Rows[0], "Remaining Quantity"));
            output.Dispose();
        }

        /// <summary>
        /// A scan is put on the component line of the same item in the scanned bin (its line number goes with the entry),
        /// else on none (0): another item, or the item from another bin.
        /// </summary>
        [Fact]
        public void AScanTakesTheComponentLineOfItsItemAndBin()
        {
            StandIn.Start();
            frmConsumptionJournal journal = OpenJournal("PRD-1001 10000");
            List<string> lines = new List<string>();
            foreach (string[] scan in new[] { new[] { "W-02-0001", "5704100000003" }, new[] { "W-01-0001", "1000" }, new[] { "W-01-0001", "5704100000003" } })
            {
                // Each entry scans a bin and then an item, in that order, through the params
                // overload of Scan.
                Dialogs.Answer(() => Scan(journal, scan), Dialogs.Quantity(1));
                // The line number is taken from the newest 40002 request after each scan: the
                // first pair gives 10000, and the other two give 0.
                lines.Add(Key(StandIn.Requests().Last(line => line.Contains("\tevent=40002\t")), "prod_order_comp_line_number"));
            }

            Assert.Equal(new[] { "10000", "0", "0" }, lines);
            journal.Dispose();
        }

        /// <summary>
        /// The scan quantity behaviours: one, nothing, the component's open quantity (remaining less what the journal
        /// already holds), the lot's quantity in the bin when the lot is scanned, and the journal line's quantity.
        /// </summary>
        [Fact]
        public void TheScanQuantityComesFromTheConfiguredBehaviour()
        {
            StandIn.Start();
            frmConsumptionJournal journal = OpenJournal("PRD-1001 10000");
            XmlElement legs = Component("PRD-1001", "10000").Single();
            ItemBarcode leg = new ItemBarcode("4100");
            ItemBarcode varnish = new ItemBarcode("4200") { LotNumber = "VARN-02" };
            DataTable table = new DataTable();
            table.Columns.Add("Quantity", typeof(decimal));
            // A bare row with a Quantity of 7 is enough for the journal-line behaviour.
            DataRow line = table.Rows.Add(7m);

            Assert.Equal(1m, Quantity(journal, ScanQuantityBehavior.QuantityDefaultsToOne, leg, null));
            Assert.Equal(0m, Quantity(journal, ScanQuantityBehavior.NoQuantity, leg, null));
            // The open quantity is remaining less used: with remaining 10 and used 3, the expected
            // value is 7.
            Assert.Equal(ErpStandIn.Data.Number(legs.GetAttribute("remaining")) - ErpStandIn.Data.Number(legs.GetAttribute("used")), Quantity(journal, ScanQuantityBehavior.QuantityDefaultsToCardCode, leg, null));
            // With a lot set on the barcode, the quantity is the lot's content in the bin (4 for
            // VARN-02), not the open quantity.
            Assert.Equal(4m, Quantity(journal, ScanQuantityBehavior.QuantityDefaultsToCardCode, varnish, null));
            Assert.Equal(7m, Quantity(journal, ScanQuantityBehavior.QuantityDefaultsToConsumptionLine, leg, line));
            journal.Dispose();
        }

        /// <summary>
        /// The lot (or serial number) the server used comes back from an output: the one sent, or a new one for a tracked
        /// item sent without; an operation before the last reports no output into stock, so no lot.
        /// </summary>
        [Fact]
        public void AnOutputReturnsTheLotItWasReportedUnder()
        {
            StandIn.Start();
            ConsumptionDataManager manager = new ConsumptionDataManager();
            string serial = "", lot = "OWN-LOT";
            // The lot passed by ref comes back as the lot actually used; serial stays empty across
            // all three calls.
            manager.addOutput("OUTPUT", "PRD-1001", 10000, "20", 1, 0, 0, 0, ref serial, ref lot, "", "", null);
            Assert.Equal("OWN-LOT", lot);
            Assert.Equal(1m, BinQuantity("W-08-0001", "4900", "OWN-LOT"));

            // Lot is reset to empty so the server must supply one for operation 20.
            lot = "";
            manager.addOutput("OUTPUT", "PRD-1001", 10000, "20", 1, 0, 0, 0, ref serial, ref lot, "", "", null);
            Assert.StartsWith("L-PRD-1001-", lot);

            lot = "";
            // Operation 10 puts nothing into stock, so lot and serial both come back empty.
            manager.addOutput("OUTPUT", "PRD-1001", 10000, "10", 1, 0, 0, 0, ref serial, ref lot, "", "", null);
            Assert.Equal("", lot + serial);
        }

        /// <summary>
        /// With decimals allowed (allow_decimals, as the output screen passes it), the output dialog takes a decimal
        /// separator in the output quantity and in the run time alike.
        /// </summary>
        [Fact]
        public void TheOutputDialogTakesADecimalSeparatorInTheQuantityAndTheTime()
        {
            using (frmChangeOutputQty dialog = new frmChangeOutputQty("20", "", true, true, true, "PRD-1001", 10000, "MINUTES", "4900", "10", "0"))
            {
                Assert.Equal(new[] { false, false }, new[] { "edtOutputQuantity", "edtRunTime" }.Select(box =>
                {
                    Control control = dialog.Controls.Find(box, true)[0];
                    // OnKeyDown and OnKeyPress are protected on Control, so they are invoked
                    // through reflection in the order a real key press raises them.
                    KeyPressEventArgs press = new KeyPressEventArgs('.');
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new KeyEventArgs(Keys.OemPeriod) });
                    typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { press });
                    // Handled stays false only when the box lets the separator through; both boxes
                    // must leave it false.
                    return press.Handled;
                }));
            }
        }

        static frmConsumptionJournal OpenJournal(string order)
        {
            frmConsumptionJournal journal = null;
            // The form is built and shown inside Dialogs.Answer with no answers, and it is
            // returned still open, so the caller must dispose it.
            Dialogs.Answer(() =>
            {
                journal = new frmConsumptionJournal(new ProductionBarcode(order));
                journal.Show();
                Dialogs.Activate(journal);
            });
            return journal;
        }

        static frmProductionOutput OpenOutput(string order)
        {
            frmProductionOutput output = null;
            Dialogs.Answer(() =>
            {
                output = new frmProductionOutput(new ProductionBarcode(order));
                output.Show();
                Dialogs.Activate(output);
            });
            return output;
        }

        static void Scan(WMDMStandardFormBase form, params string[] barcodes)
        {
            // Each barcode goes in separately, in the order given, as consecutive scanner reads.
            foreach (string barcode in barcodes) form.OnBarcodeEntered(form, barcode);
        }

        /// <summary>
        /// Clicks the form's menu row of that caption (the rows come from the server, 80000).
        /// </summary>
        internal static void Menu(Form form, string caption)
        {
            IEnumerable<MenuItem> items = form.Menu.MenuItems.Cast<MenuItem>();
            // Only top-level rows and one level of submenus are searched; First throws when no row
            // has that caption.
            items.Concat(items.SelectMany(item => item.MenuItems.Cast<MenuItem>())).First(item => item.Text == caption).PerformClick();
        }

        static decimal Quantity(frmConsumptionJournal journal, ScanQuantityBehavior behaviour, ItemBarcode item, DataRow line)
        {
            // Only ScanQuantityBehavior is set on the defaults, and the unit is fixed at PCS.
            return journal.GetDefaultQuantityForScan(new QuantityFormDefaultValues { ScanQuantityBehavior = behaviour }, item, line, "PCS");
        }

        static decimal Finished(frmProductionOutput output)
        {
            // The header value is a string, so it is parsed on every call to reflect the latest
            // reload.
            return decimal.Parse(output.DataSetFromNav.getHeaderValue("Finished Quantity"));
        }

        static decimal BinQuantity(string bin, string item, string lot = "")
        {
            // Rows are summed over bin, item and lot. With the default empty lot, this sums only
            // rows whose lot attribute is empty or missing, because GetAttribute returns an empty
            // string for a missing attribute.
            return ErpStandIn.Data.Rows("bincontent").Where(row => row.GetAttribute("bin") == bin && row.GetAttribute("item") == item && row.GetAttribute("lot") == lot)
                .Sum(row => ErpStandIn.Data.Number(row.GetAttribute("quantity")));
        }

        static IEnumerable<XmlElement> Component(string order, string line)
        {
            return ErpStandIn.Data.Rows("prodcomponent").Where(row => row.GetAttribute("order") == order && row.GetAttribute("comp_line") == line);
        }

        static IEnumerable<XmlElement> Journal(string order)
        {
            return ErpStandIn.Data.Rows("prodjournal").Where(row => row.GetAttribute("order") == order);
        }

        /// <summary>
        /// A key's value in a stand-in log line.
        /// </summary>
        internal static string Key(string request, string key)
        {
            // The match includes the equals sign, so qty_to_scrap does not match a longer key with
            // the same prefix. For example, a field qty_to_scrap=1 yields "1". First throws when
            // the key is absent.
            return request.Split('\t').First(field => field.StartsWith(key + "=")).Substring(key.Length + 1);
        }
    }
}
