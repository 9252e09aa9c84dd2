using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.WarehouseActivities;
using Xunit;

namespace WMDM.Tests
{
    /// <summary>
    /// Warehouse activities (A1-A3) and the reclass journals (A4, A5) against the stand-in: the activities PA-0001, PI-0001,
    /// MV-0001, IPA-0001, IPI-0001 (opened only), PI-0101 and MV-0101 (handled and registered), MV-0102 (the rules), MV-0002
    /// (added to a journal), the plates LP0021/LP0401 (scanned on PI-0001) and the bins W-07-0001/W-07-0002. Scans go to the
    /// screens' controllers or OnBarcodeEntered as the screens pass them; registering goes through the screens' menu rows or
    /// their closing.
    /// </summary>
    public class ActivityTests
    {
        [Fact]
        public void SearchOfEachKindOpensTheChosenActivity()
        {
            StandIn.Start();
            string[][] kinds = { new[] { "2", "%a%PI-0001 2", "Take 10000 30000" }, new[] { "1", "%a%PA-0001 1", "Take 10000 30000" },
                new[] { "3", "%a%MV-0001 3", "Take 10000 30000" }, new[] { "5", "%a%IPI-0001 5", "Take 10000 20000" }, new[] { "4", "%a%IPA-0001 4", "Place 10000 20000" } };
            foreach (string[] kind in kinds)
            {
                List<string> listed = null;
                string shown = null;
                using (WarehouseMain main = new WarehouseMain { SubType = int.Parse(kind[0]) })
                {
                    // The first handler answers the document list by selecting the wanted row and
                    // closing with OK; the second answers the activity screen that opens next,
                    // reading it and then cancelling it.
                    Dialogs.Answer(main.DoLookup, list =>
                        {
                            listed = Column(list, "Barcode");
                            DataGridManager.SelectRow((DataGrid)list.Controls.Find("dgList", true)[0], listed.IndexOf(kind[1]));
                            list.DialogResult = DialogResult.OK;
                        },
                        activity =>
                        {
                            // A card view screen holds a grid screen, and the lines are read from
                            // that inner grid screen.
                            WarehouseActivityBaseForm form = (WarehouseActivityBaseForm)(activity is WMDMCardViewLinesForm ? ((WMDMCardViewLinesForm)activity).GridViewForm : activity);
                            shown = (form.ConfigurationMode.ShowTakes ? "Take " : "Place ") + string.Join(" ", Visible(form));
                            activity.DialogResult = DialogResult.Cancel;
                        });
                }
                Assert.Contains(kind[1], listed);
                Assert.Equal(kind[2], shown);
            }
            // The last five list requests are the ones from this loop, in row order: subtypes 2,
            // 1, 3, 5 and 4 send document_type 0, 1, 2, 0 and 1.
            Assert.Equal(new[] { "0", "1", "2", "0", "1" }, Sent("20008", "document_type").Skip(Sent("20008", "document_type").Count - 5));
        }

        [Fact]
        public void PickScansTakeAndPlaceLinesAndTheMenuRegistersThem()
        {
            StandIn.Start();
            // Stock is read before the scans so the checks below compare differences rather than
            // absolute quantities.
            decimal rack = InBin("1100", "W-03-0001", ""), staging = InBin("1100", "W-06-0001", "");
            WarehouseActivityForm form = null;
            Dialogs.Answer(() =>
                {
                    form = new WarehouseActivityForm(new ActivityBarcode("PI-0101 2"));
                    form.Controller.HandleBarcodeWorkflow(new BinBarcode("W-03-0001"));
                    form.Controller.HandleItemBarcode(Item("5711000000003"));
                    form.Controller.HandleBarcodeWorkflow(new BinBarcode("W-04-0001"));
                    form.Controller.HandleItemBarcode(Serial("SN3103"));
                    ChangeView(form);
                    form.Controller.HandleBarcodeWorkflow(new BinBarcode("W-06-0001"));
                    form.Controller.HandleItemBarcode(Item("5711000000003"));
                    form.Controller.HandleItemBarcode(Serial("SN3103"));
                },
                Dialogs.Quantity(3), Dialogs.LotSerial("", "SN3103", 1), Dialogs.Quantity(3), Dialogs.LotSerial("", "SN3103", 1));
            Assert.Equal(new[] { "10000 3", "20000 3", "30000 1", "40000 1" }, ToHandle(form));
            Assert.Equal("SN3103", NavTable.GetSerial(Line(form, 30000)));

            // Event 20003 is the register row; afterwards the activity is gone, so asking for it
            // with event 20001 gives an error containing "does not exist".
            Dialogs.Answer(() => Menu(form, 20003));

            Assert.Equal(new[] { rack - 3, staging + 3 }, new[] { InBin("1100", "W-03-0001", ""), InBin("1100", "W-06-0001", "") });
            Assert.Equal(1m, InBin("3100", "W-06-0001", "", "SN3103"));
            Assert.Contains("does not exist", Error(20001, "doc_num", "PI-0101", "document_type", "2"));
            form.Dispose();
        }

        [Fact]
        public void APlateIsTakenOnTheLineOfItsItemAndAnotherIsRefused()
        {
            StandIn.Start();
            WarehouseActivityForm form = null;
            // Confirms the plate's line choice by calling the selection dialog's private OK
            // handler.
            Action<Form> choose = select => Invoke(select, "miOK_Click", select, EventArgs.Empty);
            Dialogs.Answer(() =>
                {
                    form = new WarehouseActivityForm(new ActivityBarcode("PI-0001 2"));
                    form.Controller.HandleBarcodeWorkflow(new LPBarcode("LP0021"));
                },
                choose);
            Assert.Equal("LP0021 5", NavTable.GetLicencePlate(Line(form, 10000)) + " " + Line(form, 10000)["Qty. to Handle"]);

            // Entry 1 of what Answer returns must be the message that the plate holds another
            // item, and neither line's plate may change.
            List<string> refused = Dialogs.Answer(() => form.Controller.HandleBarcodeWorkflow(new LPBarcode("LP0401")), choose, Dialogs.Result(DialogResult.OK));
            Assert.Contains("LP0401 holds item 1000", refused[1]);
            Assert.Equal(new[] { "LP0021", "" }, new[] { 10000, 30000 }.Select(line => NavTable.GetLicencePlate(Line(form, line))));
            form.Dispose();
        }

        [Fact]
        public void ClosingRegistersTheMovementWhenAutoRegisterIsOn()
        {
            StandIn.Start();
            decimal bulk = InBin("1100", "W-04-0001", "");
            WarehouseActivityForm form = null;
            Dialogs.Answer(() =>
                {
                    form = new WarehouseActivityForm(new ActivityBarcode("MV-0101 3"));
                    form.Controller.HandleItemBarcode(Item("5711000000003"));
                    ChangeView(form);
                    form.Controller.HandleItemBarcode(Item("5711000000003"));
                },
                Dialogs.Quantity(6), Dialogs.Quantity(6));

            // Cancel starts false, so the assert below shows that closing was not stopped.
            CancelEventArgs closing = new CancelEventArgs();
            // auto_reg_move is 1 only for this call, and closing registers the movement: 6 leave
            // bin W-04-0001, and the last 20003 and 971 requests name MV-0101.
            With("auto_reg_move", "1", () => Dialogs.Answer(() => form.Controller.HandleClosing(closing)));

            Assert.False(closing.Cancel);
            Assert.Equal(bulk - 6, InBin("1100", "W-04-0001", ""));
            Assert.Equal("MV-0101", Sent("20003", "No.").Last());
            Assert.Equal("MV-0101", Sent("971", "doc_num").Last());
            form.Dispose();
        }

        [Fact]
        public void ScansAddToTheLineOfTheShownSide()
        {
            StandIn.Start();
            WarehouseActivityForm form = null;
            Dialogs.Answer(() => form = new WarehouseActivityForm(new ActivityBarcode("MV-0102 3")));
            // On the take side of a movement the line search allows action types 0 and 1; after
            // the view change below it allows only 2.
            Assert.Equal(" AND ([Action Type]='0' OR [Action Type]='1')", form.GetExtraConditionToFindMatchingLine());
            Dialogs.Answer(() =>
                {
                    form.Controller.HandleItemBarcode(Item("5711000000003"));
                    form.Controller.HandleItemBarcode(Item("5711000000003"));
                },
                Dialogs.Quantity(2), Dialogs.Quantity(3));
            Assert.Equal(new[] { "2", "5" }, Sent("20006", "qty_to_handle").Skip(Sent("20006", "qty_to_handle").Count - 2));
            Assert.Equal(new[] { "10000 5", "20000 0" }, ToHandle(form).Take(2));

            Dialogs.Answer(() => ChangeView(form));
            Assert.Equal(" AND [Action Type]='2'", form.GetExtraConditionToFindMatchingLine());
            Dialogs.Answer(() => form.Controller.HandleItemBarcode(Item("5711000000003")), Dialogs.Quantity(4));
            Assert.Equal(new[] { "10000 5", "20000 4" }, ToHandle(form).Take(2));

            decimal most = 0;
            // A fourth scan offers at most 6; cancelling the quantity dialog leaves both lines as
            // they were.
            Dialogs.Answer(() => form.Controller.HandleItemBarcode(Item("5711000000003")), dialog => { most = ((InputQuantityForm)dialog).MaxValue; dialog.DialogResult = DialogResult.Cancel; });
            Assert.Equal(6m, most);
            Assert.Equal(new[] { "10000 5", "20000 4" }, ToHandle(form).Take(2));
            form.Dispose();
        }

        [Fact]
        public void BinHandlingOptionsDecideWhetherTheLineTakesTheScannedBin()
        {
            StandIn.Start();
            // req_bins is 1 only inside this block; the 20004 count is taken after the screen
            // opens, so only bin changes made here are counted.
            With("req_bins", "1", () =>
            {
                WarehouseActivityForm form = null;
                Dialogs.Answer(() => { form = new WarehouseActivityForm(new ActivityBarcode("MV-0102 3")); ChangeView(form); });
                WarehouseActivityController controller = (WarehouseActivityController)form.Controller;
                int changes = Sent("20004", "bin").Count;

                Assert.True(Bin(controller, Line(form, 40000), BinHandlingOptions.UseBinsWhenEmpty, "W-04-0001"));
                Assert.True(Bin(controller, Line(form, 40000), BinHandlingOptions.UseBinsWhenEmpty, "W-03-0002"));
                Assert.Equal("W-04-0001", NavTable.GetBin(Line(form, 40000)));
                Assert.True(Bin(controller, Line(form, 20000), BinHandlingOptions.EnforceBins, "W-03-0001"));
                Assert.Equal("W-03-0001", NavTable.GetBin(Line(form, 20000)));
                Assert.Equal(new[] { "W-04-0001", "W-03-0001" }, Sent("20004", "bin").Skip(changes));

                bool accepted = true;
                // NoBins refuses W-07-0001 with a message, answered with OK, but accepts W-04-0001
                // without sending another bin request.
                Dialogs.Answer(() => accepted = controller.HandleBinBarcode(Line(form, 20000), BinHandlingOptions.NoBins, new BinBarcode("W-07-0001")), Dialogs.Result(DialogResult.OK));
                Assert.False(accepted);
                Assert.True(Bin(controller, Line(form, 20000), BinHandlingOptions.NoBins, "W-04-0001"));
                Assert.Equal(2, Sent("20004", "bin").Count - changes);
                form.Dispose();
            });
        }

        [Fact]
        public void DirectedReclassAddsADocumentAndRegistersIt()
        {
            StandIn.Start();
            decimal from = InBin("1100", "W-07-0001", ""), to = InBin("1100", "W-07-0002", ""), lot = InBin("2100", "W-07-0002", "LOT2103");
            // With directed at 1, scanning movement MV-0002 fills the journal with its lines: 5 of
            // item 1100 and 2 of item 2100, both from W-07-0001 to W-07-0002.
            With("directed", "1", () =>
            {
                frmWhseReclass form = null;
                Dialogs.Answer(() => { form = new frmWhseReclass(); form.OnBarcodeEntered(form, "%a%MV-0002 3"); });
                Assert.Equal(new[] { "1100 W-07-0001>W-07-0002 5", "2100 W-07-0001>W-07-0002 2" }, Journal(form));

                // Registering through menu event 20075 empties the journal and moves the stock,
                // with item 2100 arriving under lot LOT2103.
                Dialogs.Answer(() => Menu(form, 20075));

                Assert.Empty(form.DataSetFromNav.LineTable.Rows);
                form.Dispose();
            });
            Assert.Equal(new[] { from - 5, to + 5, lot + 2 }, new[] { InBin("1100", "W-07-0001", ""), InBin("1100", "W-07-0002", ""), InBin("2100", "W-07-0002", "LOT2103") });
        }

        [Fact]
        public void ReclassMovesScannedItemsFromTheTakeBinToThePlaceBin()
        {
            StandIn.Start();
            decimal from = InBin("1100", "W-07-0001", ""), to = InBin("1100", "W-07-0002", ""), lot = InBin("2100", "W-07-0002", "LOT2103");
            frmReclassAlt form = null;
            // Take bin W-07-0001 comes first, then item 1100 (answered 2) and the lot item
            // (LOT2103, 1); after the switch to the place side the scans open no dialog, and both
            // lines end with place bin W-07-0002.
            Dialogs.Answer(() =>
                {
                    form = new frmReclassAlt();
                    form.Show();
                    form.OnBarcodeEntered(form, "W-07-0001");
                    form.OnBarcodeEntered(form, "5711000000003");
                    form.OnBarcodeEntered(form, "5721000000103");
                    Invoke(form, "switchTakePlace");
                    form.OnBarcodeEntered(form, "5721000000103");
                    form.OnBarcodeEntered(form, "W-07-0002");
                    form.OnBarcodeEntered(form, "5711000000003");
                    form.OnBarcodeEntered(form, "W-07-0002");
                },
                Dialogs.Quantity(2), Dialogs.LotSerial("LOT2103", "", 1));
            Assert.Equal(new[] { "1100 W-07-0001>W-07-0002 2", "2100 W-07-0001>W-07-0002 1" }, Journal(form));
            // Closing with auto_reg_move at 1 registers the journal, as the stock changes below
            // show.
            With("auto_reg_move", "1", () => Dialogs.Answer(() => form.Close()));

            Assert.Equal(new[] { from - 2, to + 2, lot + 1 }, new[] { InBin("1100", "W-07-0001", ""), InBin("1100", "W-07-0002", ""), InBin("2100", "W-07-0002", "LOT2103") });
            form.Dispose();
        }

        [Fact]
        public void ReclassScanAddsToTheMatchingTakeLineOnly()
        {
            StandIn.Start();
            With("reclass_batch", "RULES", () =>
            {
                frmReclassAlt form = null;
                Dialogs.Answer(() =>
                    {
                        form = new frmReclassAlt();
                        form.OnBarcodeEntered(form, "5711000000003");
                        form.OnBarcodeEntered(form, "W-07-0001");
                        form.OnBarcodeEntered(form, "5711000000003");
                        form.OnBarcodeEntered(form, "5711000000003");
                        form.OnBarcodeEntered(form, "W-03-0001");
                        form.OnBarcodeEntered(form, "5711000000003");
                    },
                    Dialogs.Result(DialogResult.OK), Dialogs.Quantity(2), Dialogs.Quantity(3), Dialogs.Quantity(1));
                Assert.Equal(new[] { "1100 W-07-0001> 5", "1100 W-03-0001> 1" }, Journal(form));
                Assert.Equal("5", Sent("20012", "qty").Last());
                form.Dispose();
            });
        }

        [Fact]
        public void ASecondPlaceBinIsAskedFor()
        {
            StandIn.Start();
            // With these two settings, scanning a second place bin after one is set asks whether
            // to change it.
            With("reclass_batch", "BINS", () => With("reclass_scan_bin", "3", () =>
            {
                frmReclassAlt form = null;
                Dialogs.Answer(() =>
                    {
                        form = new frmReclassAlt();
                        form.OnBarcodeEntered(form, "W-07-0001");
                        form.OnBarcodeEntered(form, "5711000000003");
                    },
                    Dialogs.Quantity(1));
                Dialogs.Answer(() =>
                    {
                        Invoke(form, "switchTakePlace");
                        form.OnBarcodeEntered(form, "W-07-0002");
                    });
                int changes = Sent("20014", "new_bin_code").Count;

                // No keeps place bin W-07-0002; Yes moves the line to W-04-0001 and sends exactly
                // one 20014 request with that new bin.
                Dialogs.Answer(() => form.OnBarcodeEntered(form, "W-04-0001"), Dialogs.Result(DialogResult.No));
                Assert.Equal(new[] { "1100 W-07-0001>W-07-0002 1" }, Journal(form));
                Dialogs.Answer(() => form.OnBarcodeEntered(form, "W-04-0001"), Dialogs.Result(DialogResult.Yes));
                Assert.Equal(new[] { "1100 W-07-0001>W-04-0001 1" }, Journal(form));
                Assert.Equal(new[] { "W-04-0001" }, Sent("20014", "new_bin_code").Skip(changes));
                form.Dispose();
            }));
        }

        [Fact]
        public void ACardRowGrowsToAValueThatWraps()
        {
            // As the card view builds its rows: a value wider than the row is shown on more lines.
            SOLRIFEN.WMDM.Common.Controls.KeyValueControl row = new SOLRIFEN.WMDM.Common.Controls.KeyValueControl();
            // The value is far wider than the 150 pixels left beside the 80-pixel key, so the row
            // must grow taller than the one-line height of 22 used here.
            row.SetKeyValue("Description:", "Pick for sales order SO-2101, the lines of the second rack and the staging bins");
            row.KeyLabelWidth = 80;
            row.Width = 230;
            Assert.True(row.Height > 22);
            row.Dispose();
        }

        static bool Bin(WarehouseActivityController controller, DataRow line, BinHandlingOptions option, string bin)
        {
            bool accepted = false;
            // Answer gets no handlers, because accepting or refusing a bin in these calls opens no
            // dialog.
            Dialogs.Answer(() => accepted = controller.HandleBinBarcode(line, option, new BinBarcode(bin)));
            return accepted;
        }

        static ItemBarcode Item(string barcode)
        {
            return (ItemBarcode)BarcodeFactory.getBarcode(barcode);
        }

        static ItemBarcode Serial(string serial)
        {
            // Serial items are built from item 3100's barcode, with the serial set afterwards.
            ItemBarcode item = Item("3100");
            item.SerialNumber = serial;
            return item;
        }

        static void ChangeView(WarehouseActivityBaseForm form)
        {
            Invoke(form, "llblChangeView_Click", form, EventArgs.Empty);
        }

        static void Invoke(object owner, string method, params object[] arguments)
        {
            // Finds public or private instance methods; an unknown name makes GetMethod return
            // null, and an overloaded name throws AmbiguousMatchException.
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, arguments);
        }

        /// <summary>
        /// Clicks the screen's menu row that raises the event (the register row of the stand-in's menu).
        /// </summary>
        static void Menu(WMDMStandardFormBase form, int eventId)
        {
            // Single throws unless exactly one menu row raises the event.
            WMDMMenuItem row = form.Menu.MenuItems.OfType<WMDMMenuItem>().Single(item => item.EventGenId == eventId);
            form.ProcessMenuClick(row, null);
        }

        static DataRow Line(WMDMStandardFormBase form, int lineNo)
        {
            // Single throws unless exactly one line has the number.
            return form.DataSetFromNav.LineTable.Rows.Cast<DataRow>().Single(row => NavTable.GetLineNo(row) == lineNo);
        }

        /// <summary>
        /// "line qty-to-handle" for each line of the activity.
        /// </summary>
        static string[] ToHandle(WMDMStandardFormBase form)
        {
            // The "0.##" format drops trailing zeros, so 3.00 prints as 3 and 0 as 0.
            return form.DataSetFromNav.LineTable.Rows.Cast<DataRow>()
                .Select(row => NavTable.GetLineNo(row) + " " + Convert.ToDecimal(row["Qty. to Handle"]).ToString("0.##")).ToArray();
        }

        /// <summary>
        /// The line numbers the activity screen shows (its take or place lines).
        /// </summary>
        static IEnumerable<string> Visible(WarehouseActivityBaseForm form)
        {
            return form._bindingSource1.Cast<DataRowView>().Select(view => NavTable.GetLineNo(view.Row).ToString());
        }

        /// <summary>
        /// "item take-bin>place-bin quantity" for each journal line.
        /// </summary>
        static string[] Journal(WMDMStandardFormBase form)
        {
            // Journals with a From Bin Code column show that column as the take bin and the others
            // show the line's bin, giving for example "1100 W-07-0001>W-07-0002 5".
            return form.DataSetFromNav.LineTable.Rows.Cast<DataRow>().Select(row => NavTable.GetItem(row) + " "
                + (row.Table.Columns.Contains("From Bin Code") ? NavTable.GetTakeBin(row) : NavTable.GetBin(row)) + ">" + NavTable.GetPlaceOrNewBin(row)
                + " " + NavTable.GetQuantity(row).ToString("0.##")).ToArray();
        }

        static List<string> Column(Form list, string column)
        {
            DataGrid grid = (DataGrid)list.Controls.Find("dgList", true)[0];
            // The cast throws unless the list dialog's grid is bound through a BindingSource.
            return ((BindingSource)grid.DataSource).Cast<DataRowView>().Select(view => Convert.ToString(view.Row[column])).ToList();
        }

        /// <summary>
        /// The quantity of an item (lot, serial number) in a bin, as the item details event (702) gives it.
        /// </summary>
        static decimal InBin(string item, string bin, string lot, string serial = "")
        {
            ItemBarcode details = new ItemBarcode(item) { BinCode = bin, LotNumber = lot, SerialNumber = serial };
            // UpdateItemDetails fills the same barcode object in place, and the helper returns its
            // BinQuantity.
            MiscDataManager.getInstance().UpdateItemDetails(details);
            return details.BinQuantity;
        }

        /// <summary>
        /// The stand-in's error message for an event, or "" when it answers without one.
        /// </summary>
        static string Error(int eventId, params string[] keyValues)
        {
            System.Collections.Hashtable keys = new System.Collections.Hashtable();
            // Arguments come as key, value pairs; an odd count throws IndexOutOfRangeException at
            // the last key.
            for (int i = 0; i < keyValues.Length; i += 2) keys[keyValues[i]] = keyValues[i + 1];
            try
            {
                // Any exception from the event counts as the answer, and its message is returned.
                MiscDataManager.getInstance().GenericEvent(eventId, keys, true);
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// The values of a key in the stand-in's requests of an event, in order.
        /// </summary>
        static List<string> Sent(string eventId, string key)
        {
            // Each log line is split on tabs and kept only when one field is exactly event=ID. For
            // example, a line with event=20006 and qty_to_handle=5 gives "5" for Sent("20006",
            // "qty_to_handle"), and lines without the key are skipped.
            return StandIn.Requests().Select(line => line.Split('\t')).Where(fields => fields.Contains("event=" + eventId))
                .Select(fields => fields.FirstOrDefault(field => field.StartsWith(key + "="))).Where(field => null != field)
                .Select(field => field.Substring(key.Length + 1)).ToList();
        }

        /// <summary>
        /// Runs the action with a setting of the scanner's configuration changed, then puts it back.
        /// </summary>
        static void With(string key, string value, Action action)
        {
            // A setting that was absent before is removed again afterwards rather than left with
            // the test's value, and the finally block restores it even when an assert fails.
            string old = ConfigManager.Instance.GetValue(key, null);
            ConfigManager.Instance.SetDictionaryValue(key, value);
            try
            {
                action();
            }
            finally
            {
                if (null == old) ConfigManager.Instance.RemoveDictionaryKey(key);
                else ConfigManager.Instance.SetDictionaryValue(key, old);
            }
        }
    }
}
