/*
 * Drives the license plate screens, forms and LPDataManager through whole user flows: scanning,
 * adding and changing lines, bin moves, status, printing, properties, transfers, plate usage on
 * purchase orders, and parsing plate data. Each test that reads plates calls StandIn.Start before
 * anything else. It then runs its actions inside Dialogs.Answer, whose later arguments are
 * handlers for the forms and dialogs those actions open. Checks go against plates reread through
 * LPDataManager, against bin quantities, and against the request lines that StandIn.Requests
 * returns. The static helpers at the end format plate lines, read logged request fields, and reach
 * private fields and menu handlers by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.LicensePlating;
using SOLRIFEN.WMDM.Receiving;
using Xunit;

namespace WMDM.Tests
{
    /// <summary>
    /// License plates (L1-L5) against the stand-in's plates: LP0003 (quarantined), LP0013 (lines), LP0002 (bin, status, print, properties),
    /// LP0011 -> LP0012 (transfer), LP0004/LP0005 (used by purchase order PO1001), LP0006 (chosen on PO1002), LP0014 (its second
    /// line scanned on the plate selection screen) and new plates.
    /// </summary>
    public class LicensePlateTests
    {
        [Fact]
        public void PlateIsFoundAndOpenedAndTemplateMakesANewOne()
        {
            // The XML parsing test is the only one that skips StandIn.Start, because it reads no
            // plate from the data set.
            StandIn.Start();
            LPDocument opened = null, plate = null;
            Dialogs.Answer(() =>
                {
                    using (frmLicensePlateMain main = new frmLicensePlateMain())
                    {
                        // The search text "hold" is expected to find only LP0003, and the lookup
                        // must send it as the "filter=hold" field of the last 95007 request, as
                        // checked below.
                        Search(main).SearchText = "hold";
                        main.DoLookup();
                    }
                },
                Dialogs.Result(DialogResult.OK), doc =>
                {
                    // The plate is captured before the screen closes, so the assertions after
                    // Dialogs.Answer can still read it.
                    opened = ((frmLicensePlateDoc)doc).CurrentLPDocument;
                    doc.Close();
                });
            Assert.Equal("LP0003", opened.LicenseNumber);
            Assert.Equal(LPDocument.LicensePLateStatus.QUARANTINED, opened.Status);
            // Entries gives "item lot+serial quantity", so this is item 3000 with serial SN0001
            // and quantity 1.
            Assert.Equal("3000 SN0001 1", Entries(opened).Single());
            Assert.Contains("filter=hold", StandIn.Requests().Last(line => line.Contains("event=95007")));

            // The new plate has no lines: its screen is shown as the program shows it, takes two scans, the second line
            // becomes the current one, and the screen closes.
            int current = -1;
            Dialogs.Answer(() =>
                {
                    // A template barcode makes a new plate from the "EURO" template; its
                    // description and length are checked below.
                    using (frmLicensePlateMain main = new frmLicensePlateMain()) main.WithBarcodeStartScreen(new LPTemplateBarcode("EURO"));
                },
                doc => doc.BeginInvoke(() =>
                {
                    // BeginInvoke queues these steps on the screen's message loop, so they run
                    // only once the screen is showing.
                    plate = ((frmLicensePlateDoc)doc).CurrentLPDocument;
                    ((frmLicensePlateDoc)doc).OnBarcodeEntered(doc, "5701000000001");
                    ((frmLicensePlateDoc)doc).OnBarcodeEntered(doc, "5711000000003");
                    current = ((frmLicensePlateDoc)doc).DocumentDataGrid.CurrentRowIndex;
                    doc.Close();
                }),
                Dialogs.Quantity(2), Dialogs.Quantity(1));
            Assert.StartsWith("LP", plate.LicenseNumber);
            // current is 1, the zero-based index of the second row, so the line scanned last is
            // the selected one; 120 is the template's length.
            Assert.Equal(new object[] { "Euro pallet", 120m, 2, 1 }, new object[] { plate.Description, plate.Length, plate.LineCount, current });
            // The plate is read again through LPDataManager, so this checks the stored lines
            // rather than what the screen still holds.
            Assert.Equal(new[] { "1000  2", "1100  1" }, Entries(LPDataManager.getInstance().GetDocument(plate.LicenseNumber)));

            // A plate scanned on an empty plate's screen opens there.
            Dialogs.Answer(() =>
                {
                    using (frmLicensePlateMain main = new frmLicensePlateMain()) main.WithBarcodeStartScreen(new LPTemplateBarcode("EURO"));
                },
                doc => doc.BeginInvoke(() =>
                {
                    ((frmLicensePlateDoc)doc).OnBarcodeEntered(doc, "%LP%LP0013");
                    plate = ((frmLicensePlateDoc)doc).CurrentLPDocument;
                    doc.Close();
                }));
            Assert.Equal("LP0013", plate.LicenseNumber);
        }

        [Fact]
        public void ItemsAreAddedChangedAndDeleted()
        {
            StandIn.Start();
            frmLicensePlateDoc doc = null;
            Dialogs.Answer(() =>
                {
                    doc = new frmLicensePlateDoc(new LPBarcode("LP0013"));
                    doc.Show();
                    // Scanning item 5702000000000 opens the lot/serial dialog, which is answered
                    // with lot LOT0001, no serial and quantity 4.
                    doc.Controller.HandleItemBarcode(Item("5702000000000"));
                },
                Dialogs.LotSerial("LOT0001", "", 4));
            LPDocument plate = doc.CurrentLPDocument;
            // QtyCount adds up every line of the plate: 3 + 4 = 7.
            Assert.Equal(new[] { "1000  3", "2000 LOT0001 4" }, Entries(plate));
            Assert.Equal(7m, plate.QtyCount);

            doc.Controller.HandleChangeQuantity(10000, Item("5701000000001"), 1);
            LPDataManager.getInstance().deleteLine(plate, plate.GetLPEntry(20000));
            Assert.Equal(new[] { "1000  1" }, Entries(LPDataManager.getInstance().GetDocument("LP0013")));
            // The screen was made without a using block, so it is disposed here by hand.
            doc.Dispose();

            // The screen opens with the line's cell in edit: a new plate, or the line deleted, leaves the grid empty under
            // that cell, and a key and an item scan still reach the plate.
            foreach (string action in new[] { "New License Plate", "Delete Line" })
            {
                LPDocument emptied = null;
                // The same handler serves both passes; the menu item's Custom1 text is what picks
                // the action.
                Action<Form> emptyAndScan = screen => screen.BeginInvoke(() =>
                {
                    // The try/finally closes the screen even when one of these steps throws.
                    try
                    {
                        ((frmLicensePlateDoc)screen).ProcessMenuClick(new WMDMMenuItem { Custom1 = action }, null);
                        // Key sends its default D5 key to the cell that stays in edit after the
                        // grid empties.
                        Key(screen);
                        ((frmLicensePlateDoc)screen).OnBarcodeEntered(screen, "5701000000001");
                        emptied = ((frmLicensePlateDoc)screen).CurrentLPDocument;
                    }
                    finally
                    {
                        // Closing the screen ends the Dialogs.Answer run for this pass.
                        screen.Close();
                    }
                });
                Dialogs.Answer(() =>
                    {
                        using (frmLicensePlateMain main = new frmLicensePlateMain()) main.WithBarcodeStartScreen(new LPBarcode("LP0013"));
                    },
                    action == "Delete Line" ? new[] { emptyAndScan, Dialogs.Result(DialogResult.Yes), Dialogs.Quantity(1) } : new[] { emptyAndScan, Dialogs.Quantity(1) });
                // In both passes, the plate the screen ends on holds only the scanned line. For a
                // new plate that is its generated number; for LP0013, its one remaining line was
                // deleted before the scan.
                Assert.Equal(new[] { "1000  1" }, Entries(LPDataManager.getInstance().GetDocument(emptied.LicenseNumber)));
            }
        }

        [Fact]
        public void BinStatusPrintAndPropertiesAreKept()
        {
            StandIn.Start();
            // The bin quantity is read first, so the check below measures only what the bin change
            // added.
            decimal before = InBin("W-02-0001", "1000", "");
            Dialogs.Answer(() =>
                {
                    using (frmLicensePlateDoc doc = new frmLicensePlateDoc(new LPBarcode("LP0002")))
                    {
                        LicensePlateController controller = (LicensePlateController)doc.Controller;
                        // With AutoChangeBin set, the bin scan moves the plate without a question;
                        // no dialog handler is passed to Dialogs.Answer.
                        controller.AutoChangeBin = true;
                        controller.HandleBinBarcode(new BinBarcode("W-02-0001"));
                        LPDataManager.getInstance().changeStatus(doc.CurrentLPDocument, (int)LPDocument.LicensePLateStatus.QUARANTINED);
                        LPDataManager.getInstance().doPrint(doc.CurrentLPDocument);
                    }
                });
            LPDocument plate = LPDataManager.getInstance().GetDocument("LP0002");
            Assert.Equal("W-02-0001", plate.BinCode);
            Assert.Equal(LPDocument.LicensePLateStatus.QUARANTINED, plate.Status);
            // Moving the plate into the bin raises the bin's item 1000 quantity by the plate's
            // whole QtyCount.
            Assert.Equal(before + plate.QtyCount, InBin("W-02-0001", "1000", ""));
            // Printing logs an event 95006 request whose lp_number field is the printed plate.
            Assert.Contains("LP0002", Sent("95006", "lp_number"));

            // The EDI status combo holds the non-empty options only; choosing Sent on a plate never sent writes today as its sent date.
            Dialogs.Answer(() =>
                {
                    using (LicensePlatePropertiesForm properties = new LicensePlatePropertiesForm("LP0002", "", plate.Status))
                    {
                        // OnFirstLoad is called directly, to fill the controls as the first
                        // showing of the form does.
                        properties.OnFirstLoad();
                        properties.Controls.Find("tbPackageTrackingNo", true)[0].Text = "PKG-77";
                        ((ComboBox)properties.Controls.Find("cbEDIStatus", true)[0]).SelectedItem = "Sent";
                        properties.DoOk();
                    }
                });
            DataRow saved = LPDataManager.getInstance().getLPProperties("LP0002").getTableByName("LPProperties").Rows[0];
            Assert.Equal("PKG-77", saved["Package Tracking Number"]);
            // The "Sent" choice is stored as the code "9", not as its display text.
            Assert.Equal("9", saved["EDI Status"]);
            Assert.Equal(DateTime.Today, Convert.ToDateTime(saved["EDI Sent Date"]));
        }

        [Fact]
        public void ChosenQuantityIsTransferredToTheOtherPlate()
        {
            StandIn.Start();
            // Both bin quantities are read first, so the moved amount can be checked on each side.
            decimal source = InBin("W-01-0002", "1000", ""), target = InBin("W-02-0001", "1000", "");
            string[] left = null;
            Dialogs.Answer(() =>
                {
                    using (frmLicensePlateDoc doc = new frmLicensePlateDoc(new LPBarcode("LP0011")))
                    {
                        // The Transfer menu opens, in order, the line selection screen, a quantity
                        // dialog for the scanned line, and the target plate dialog. The handlers
                        // below follow that order.
                        doc.ProcessMenuClick(new WMDMMenuItem { Custom1 = "F3 - Transfer" }, null);
                        left = Entries(doc.CurrentLPDocument);
                    }
                },
                    select => select.BeginInvoke(() =>
                    {
                        // The scan ticks the second line (the first is selected when the screen opens) and asks its quantity.
                        ShellTests.Scan((EnvironmentAwareForm)select, "5701000000001");
                        // miOK_Click is run by reflection, as a click on the OK menu item does.
                        Invoke(select, "miOK_Click");
                    }),
                    Dialogs.Quantity(2),
                    choose =>
                    {
                        ((LPChooseTransfer)choose).TransferLPNumber = "LP0012";
                        // Setting DialogResult closes the dialog, with LP0012 as the target plate.
                        choose.DialogResult = DialogResult.OK;
                    });
            // LP0011's item 1000 line had 1 + 2 = 3; it keeps 1 after 2 are moved, and its lot
            // line is untouched.
            Assert.Equal(new[] { "2000 LOT0002 10", "1000  1" }, left);
            Assert.Equal(new[] { "1000  2" }, Entries(LPDataManager.getInstance().GetDocument("LP0012")));
            // The 2 moved units leave LP0011's bin W-01-0002 and reach LP0012's bin W-02-0001.
            Assert.Equal(new[] { source - 2, target + 2 }, new[] { InBin("W-01-0002", "1000", ""), InBin("W-02-0001", "1000", "") });
        }

        [Fact]
        public void PlatesOfADocumentAreRemovedAndUnbuiltAndOneIsChosen()
        {
            StandIn.Start();
            Dialogs.Answer(() =>
                {
                    using (frmLPUsage usage = new frmLPUsage(LPDocument.SourceDocument.PurchaseOrder, "PO1001")) usage.ShowDialog();
                },
                usage =>
                {
                    ListView plates = Field<ListView>(usage, "lvHeader");
                    // PO1001 is expected to list exactly LP0004 and LP0005.
                    Assert.Equal(new[] { "LP0004", "LP0005" }, plates.Items.Cast<ListViewItem>().Select(item => item.Text));
                    // The first "unbuild all" logs a 95012 request for both plates. Removing the
                    // selected first plate logs 95009 for LP0004. The second "unbuild all" then
                    // logs 95012 for LP0005 only, which gives the order checked below.
                    Invoke(usage, "miUnbuildAll_Click");
                    ListViewHelpers.SelectFirstItem(plates);
                    Invoke(usage, "miRemove_Click");
                    Invoke(usage, "miUnbuildAll_Click");
                    usage.Close();
                });
            Assert.Equal("LP0004", Sent("95009", "lp_number").Last());
            Assert.Equal(new[] { "LP0004", "LP0005", "LP0005" }, Sent("95012", "lp_number"));
            LPDocument left = LPDataManager.getInstance().GetLPUsage(LPDocument.SourceDocument.PurchaseOrder, "PO1001").Cast<LPDocument>().Single();
            Assert.Equal("LP0005", left.LicenseNumber);
            // The plate left on the order keeps the unbuild flag set by "unbuild all".
            Assert.True(left.UnbuildOnReceipt);

            ReceivePurchaseForm order = null;
            string summary = null;
            decimal before = 0;
            Dialogs.Answer(() =>
                {
                    order = new ReceivePurchaseForm(new PurchaseBarcode("PO1002"));
                    // The line's quantity to receive is read before the scan, so the +5 check
                    // below is relative.
                    before = NavTable.GetQuantityToReceive(order.DataSetFromNav.LineTable.Rows[0]);
                    // A plate barcode on the receipt screen opens the plate selection form for
                    // LP0006.
                    order.OnBarcodeEntered(order, "%LP%LP0006");
                },
                select =>
                {
                    summary = string.Join(" ", Field<ListView>(select, "lvSummary").Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text));
                    Invoke(select, "miOK_Click");
                });
            // The summary row shows item 1000, a blank lot, then 5 and 5; the rest of the row is
            // not checked.
            Assert.StartsWith("1000  5 5 ", summary);
            Assert.Equal("2", Sent("50050", "update_action").Last());
            // Choosing the plate adds its 5 units to the order line's quantity to receive.
            Assert.Equal(before + 5, NavTable.GetQuantityToReceive(order.DataSetFromNav.LineTable.Rows[0]));
            Assert.Contains("LP0006", LPDataManager.getInstance().GetLPUsage(LPDocument.SourceDocument.PurchaseOrder, "PO1002").Cast<LPDocument>().Select(used => used.LicenseNumber));

            // On a plate of two lines, a scan on the page the screen opens on picks the second (the first is selected), which
            // takes the quantity typed; the first keeps its own.
            LPDocument two = LPDataManager.getInstance().GetDocument("LP0014");
            // The plate is offered directly for the order already open, with no scan on the
            // receipt screen.
            Dialogs.Answer(() => LPDataManager.getInstance().showLPSelectForm(two, null, true, order),
                select => select.BeginInvoke(() =>
                {
                    ShellTests.Scan((EnvironmentAwareForm)select, "5702000000000");
                    Invoke(select, "miOK_Click");
                }),
                Dialogs.Quantity(1));
            // The first line keeps its 4, and the scanned second line takes the 1 typed into the
            // quantity dialog.
            Assert.Equal(new[] { 4m, 1m }, two.Entries.Select(entry => entry.SelectedQty));
            order.Dispose();
        }

        [Fact]
        public void TwoLotsOfAnItemMergeIntoOneSummaryRow()
        {
            StandIn.Start();
            LPDocument plate = LPDataManager.getInstance().GetDocument("LP0014");
            // The extra LOT0002 line for item 2000 is added only to this in-memory plate, which is
            // then handed to the selection form.
            plate.Entries.Add(new LPEntry(30000, "2000", "", "", "", 4, "LOT0002", "", "", true, false, "PCS", 1, ""));
            string[] summary = null;
            Dialogs.Answer(() => LPDataManager.getInstance().showLPSelectForm(plate, null, true, null),
                select =>
                {
                    // Row 1 is item 2000. Its lot column is blank and its quantity is 7, the total
                    // of both lot lines.
                    summary = Field<ListView>(select, "lvSummary").Items[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Take(3).Select(sub => sub.Text).ToArray();
                    // Cancel closes the form without choosing the plate.
                    select.DialogResult = DialogResult.Cancel;
                });
            Assert.Equal(new[] { "2000", "", "7" }, summary);
        }

        [Fact]
        public void QuarantinedPlateAndPlateOfADocumentAreRefused()
        {
            StandIn.Start();
            bool chosen = true;
            // Dialogs.Answer returns the texts of the messages shown. The first one must name the
            // refused plate LP0003.
            List<string> texts = Dialogs.Answer(() =>
                {
                    using (ReceivePurchaseForm order = new ReceivePurchaseForm(new PurchaseBarcode("PO1001")))
                        chosen = LPDataManager.getInstance().showLPSelectForm(LPDataManager.getInstance().GetDocument("LP0003"), null, true, order);
                },
                Dialogs.Result(DialogResult.OK));
            Assert.False(chosen);
            Assert.Contains("LP0003", texts[0]);

            bool editable = true;
            texts = Dialogs.Answer(() =>
                {
                    // LP0005 is in use on PO1001, so TestEditable refuses with a message, answered
                    // OK, and returns false.
                    using (frmLicensePlateDoc doc = new frmLicensePlateDoc(new LPBarcode("LP0005"))) editable = doc.TestEditable();
                },
                Dialogs.Result(DialogResult.OK));
            Assert.False(editable);
        }

        [Fact]
        public void NormalizeReadsHeaderLinesAndUsageAndNeedsAllThree()
        {
            // Each TABLE has an id; C elements give a column's type (s, i or d) and name, and each
            // R row holds one F per column, in column order.
            string header = "<TABLE id=\"header\"><C t=\"s\" n=\"LP No.\"/><C t=\"i\" n=\"Status\"/><C t=\"i\" n=\"Source Document\"/><C t=\"s\" n=\"Source No.\"/>"
                + "<C t=\"s\" n=\"Bin Code\"/><R><F>LP9</F><F>3</F><F>99</F><F>CS-1</F><F>B1</F></R></TABLE>";
            string lines = "<TABLE id=\"line\"><C t=\"i\" n=\"Line No.\"/><C t=\"s\" n=\"Item No.\"/><C t=\"d\" n=\"Quantity\"/><C t=\"s\" n=\"Lot No.\"/>"
                + "<R><F>10000</F><F>1000</F><F>2.5</F><F>L1</F></R></TABLE>";
            string usage = "<TABLE id=\"usage\"><C t=\"i\" n=\"License Plate Line No.\"/><C t=\"i\" n=\"Source Line No.\"/><R><F>10000</F><F>30000</F></R></TABLE>";

            LPDocument plate = LPDocument.Normalize(FastReader.ReadXml("<DATASET>" + header + lines + usage + "</DATASET>", false));
            // The header's Status 3 reads as SHIPPED and its Source Document 99 as WarehouseCount.
            Assert.Equal(new object[] { "LP9", LPDocument.LicensePLateStatus.SHIPPED, LPDocument.SourceDocument.WarehouseCount, "CS-1", "B1" },
                new object[] { plate.LicenseNumber, plate.Status, plate.SourceDoc, plate.SourceNumber, plate.BinCode });
            Assert.Equal("1000 L1 2.5", Entries(plate).Single());
            Assert.True(plate.isSrcLineAssigned(30000));

            // Without the usage table, Normalize throws.
            Assert.ThrowsAny<Exception>(() => LPDocument.Normalize(FastReader.ReadXml("<DATASET>" + header + lines + "</DATASET>", false)));
            // A header table with no row makes Normalize return null.
            Assert.Null(LPDocument.Normalize(FastReader.ReadXml("<DATASET>" + header.Replace("<R><F>LP9</F><F>3</F><F>99</F><F>CS-1</F><F>B1</F></R>", "") + lines + usage + "</DATASET>", false)));
            // A header that has only the plate number column still parses, with status and source
            // document both set to -1.
            LPDocument bare = LPDocument.Normalize(FastReader.ReadXml("<DATASET><TABLE id=\"header\"><C t=\"s\" n=\"LP No.\"/><R><F>LP8</F></R></TABLE>" + lines + usage + "</DATASET>", false));
            Assert.Equal(-1, (int)bare.Status);
            Assert.Equal(-1, (int)bare.SourceDoc);
        }

        [Fact]
        public void UntickedLinesTransferNothingAndTickedOnesTheirWholeQuantity()
        {
            StandIn.Start();
            LPDocument plate = LPDataManager.getInstance().GetDocument("LP0001");
            frmLPTransferSelect select = null;
            Dialogs.Answer(() =>
                {
                    select = new frmLPTransferSelect(plate);
                    // Only the second line is ticked before OK.
                    Field<ListView>(select, "lvPlateLines").Items[1].Checked = true;
                    Invoke(select, "miOK_Click");
                });
            LPEntry ticked = plate.Entries[1], unticked = plate.Entries[0];
            // The unticked line selects 0 and the ticked one its whole quantity, with no quantity
            // dialog.
            Assert.Equal(new[] { 0m, ticked.Quantity }, new[] { unticked.SelectedQty, ticked.SelectedQty });
            Assert.Equal(ticked.Quantity, select.UserInputQuantity[ticked]);
            Assert.Equal(ticked.UnitOfMeasure, select.UserSelectedUOM[ticked]);
            // Both dictionaries are keyed by the entry, and only ticked entries are in them.
            Assert.False(select.UserInputQuantity.ContainsKey(unticked));
            select.Dispose();
        }

        [Fact]
        public void TransferWithoutTheLineDialogMovesEachLineWhole()
        {
            StandIn.Start();
            NavDataSet lines;
            // A plate number of "" with bin W-01-0002 gives the source plate and its lines data
            // set. AddLine puts 2 of item 1000 on it.
            LPDocument source = LPDataManager.getInstance().GetDocument("", "", "W-01-0002", "", out lines);
            LPDataManager.getInstance().AddLine(lines, source, Item("5701000000001"), 2, out int line, new Hashtable());
            LPDocument target = LPDataManager.getInstance().GetDocument("", "", "W-01-0002");
            // The checker type is registered from this test assembly, under the configured
            // extensibility dll name.
            ExtensibilityManager.Instance.LastLoadedWithExtensibleName = ConfigManager.Instance.GetExtensibilityDll();
            ExtensibilityManager.Instance.ExtensibleAssembly = typeof(TransferWithoutDialog).Assembly;
            ExtensibilityManager.Instance.CustomCheckLPTransfer = typeof(TransferWithoutDialog);
            try
            {
                Dialogs.Answer(() =>
                    {
                        using (frmLicensePlateDoc doc = new frmLicensePlateDoc(new LPBarcode(source.LicenseNumber)))
                            doc.ProcessMenuClick(new WMDMMenuItem { Custom1 = "F3 - Transfer" }, null);
                    },
                    choose =>
                    {
                        ((LPChooseTransfer)choose).TransferLPNumber = target.LicenseNumber;
                        choose.DialogResult = DialogResult.OK;
                    });
            }
            finally
            {
                // Reset runs in finally, so the custom checker is cleared even when the transfer
                // fails.
                ExtensibilityManager.Reset();
            }
            // Only the target plate dialog was answered, yet the target gets the whole "1000  2"
            // line.
            Assert.Equal(new[] { "1000  2" }, Entries(LPDataManager.getInstance().GetDocument(target.LicenseNumber)));
        }

        /// <summary>
        /// A transfer checker that lets the transfer go ahead without the line selection dialog.
        /// </summary>
        public class TransferWithoutDialog : IWMDMCheckLPTransfer
        {
            /// <summary>
            /// Both checks always allow the transfer and each line.
            /// </summary>
            public bool PerformLPTransferCheck(EnvironmentAwareForm parentForm, object lpDocument, Hashtable additionalParameters) { return true; }
            public bool PerformLPEntryCheck(EnvironmentAwareForm parentForm, object lpDocument, object lpEntry, Hashtable additionalParameters) { return true; }
            /// <summary>
            /// Returning false skips the line selection dialog, and proceed = true lets the
            /// transfer go on.
            /// </summary>
            public bool GetNeedToShowTransferDialog(LPDocument lpDocument, out bool proceed)
            {
                proceed = true;
                return false;
            }
        }

        static ItemBarcode Item(string barcode)
        {
            // The cast throws when the factory gives a barcode of another kind.
            return (ItemBarcode)BarcodeFactory.getBarcode(barcode);
        }

        /// <summary>
        /// "item lot/serial quantity" for each line of a plate.
        /// </summary>
        static string[] Entries(LPDocument plate)
        {
            // Lot and serial are joined without a separator, so a line with neither shows two
            // spaces. "0.##" prints 2.5 as "2.5" and 3 as "3".
            return plate.Entries.Select(entry => entry.ItemNumber + " " + entry.LotNumber + entry.SerialNumber + " " + entry.Quantity.ToString("0.##")).ToArray();
        }

        /// <summary>
        /// The quantity of an item (lot) in a bin, as the item details event (702) gives it.
        /// </summary>
        static decimal InBin(string bin, string item, string lot)
        {
            // UpdateItemDetails fills BinQuantity on this same object, for the given bin and lot.
            ItemBarcode details = new ItemBarcode(item) { BinCode = bin, LotNumber = lot };
            MiscDataManager.getInstance().UpdateItemDetails(details);
            return details.BinQuantity;
        }

        static List<string> Sent(string eventId, string key)
        {
            // Each request line is split on tabs. The lines kept are those with a field equal to
            // "event=" plus the id, and from each, the value of its first field starting with the
            // key and "=" is taken. For example, "event=95006\tlp_number=LP0002" gives "LP0002".
            // Lines without the key are dropped.
            return StandIn.Requests().Select(line => line.Split('\t')).Where(fields => fields.Contains("event=" + eventId))
                .Select(fields => fields.FirstOrDefault(field => field.StartsWith(key + "="))).Where(field => null != field)
                .Select(field => field.Substring(key.Length + 1)).ToList();
        }

        static T Field<T>(object form, string name)
        {
            // GetField returns null for an unknown name, so a wrong name fails here with a
            // NullReferenceException.
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
        }

        static SOLRIFEN.WMDM.Common.Controls.ManualSearchControl Search(frmLicensePlateMain main)
        {
            return Field<SOLRIFEN.WMDM.Common.Controls.ManualSearchControl>(main, "manualSearchControl1");
        }

        static Control Focused(Control control)
        {
            // The search is depth-first. It returns the control itself if it has focus, otherwise
            // the first focused descendant, or null when none has focus.
            return control.Focused ? control : control.Controls.Cast<Control>().Select(Focused).FirstOrDefault(found => null != found);
        }

        /// <summary>
        /// A key pressed on the form as the window manager and the message loop pass it: the form is activated (which
        /// gives the focus back to its active control once a dialog on it has closed), then the focused control
        /// preprocesses the key-down message (dialog keys such as Tab) and, unless that handled it, gets it in its window
        /// procedure.
        /// </summary>
        internal static void Key(Form form, Keys key = Keys.D5)
        {
            // WndProc is protected on Control, so it is called by reflection on both the form and
            // the focused control.
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            wndProc.Invoke(form, new object[] { Message.Create(form.Handle, 0x6, (IntPtr)1, IntPtr.Zero) });
            Control focused = Focused(form);
            Message down = Message.Create(focused.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            // PreProcessControlMessage can handle keys such as Tab itself. The key-down is passed
            // to the window procedure only when that returns anything other than MessageProcessed.
            if (PreProcessControlState.MessageProcessed != focused.PreProcessControlMessage(ref down)) wndProc.Invoke(focused, new object[] { down });
        }

        /// <summary>
        /// Runs a menu handler of a form as a click on that menu item does.
        /// </summary>
        static void Invoke(Form form, string handler)
        {
            // Only non-public instance handlers are found. The form is passed as the sender, with
            // EventArgs.Empty.
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
        }
    }
}
