/*
 * Drives the receiving screens through their Controller, the way the screens pass scans, rather
 * than through key events. Each test starts StandIn, builds a form for one document, and feeds
 * item barcodes resolved by BarcodeFactory. Dialogs.Quantity, Dialogs.LotSerial and Dialogs.Result
 * answer, in order, the windows those scans raise. Results are checked three ways: as "line
 * to-receive/received" strings from Lines, as bin stock through InBin, which asks the server on
 * each call, and as request values through Sent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Receiving;
using Xunit;

namespace WMDM.Tests
{
    /// <summary>
    /// Receiving (R1-R3) against the stand-in's purchase order PO1001, transfer order TO1001 and warehouse receipt
    /// RE0001; the rules against purchase order PO1003. Scans go to the screens' controllers as the screens pass them.
    /// </summary>
    public class ReceivingTests
    {
        [Fact]
        public void PurchaseOrderScansArePostedIntoTheBin()
        {
            StandIn.Start();
            // Both stock figures are read before posting, so the checks below are differences of 3
            // and 4.
            decimal bolts = InBin("1000", ""), glue = InBin("2000", "LOT0501");
            Dialogs.Answer(() =>
                {
                    using (ReceivePurchaseForm form = new ReceivePurchaseForm(new PurchaseBarcode("PO1001")))
                    {
                        // The first scan is answered by Quantity(3); the second, a lot-tracked
                        // item, is answered by LotSerial with lot LOT0501 and quantity 4.
                        form.Controller.HandleItemBarcode(Item("5701000000001"));
                        form.Controller.HandleItemBarcode(Item("5702000000000"));
                        form.Controller.PostDocument();
                    }
                },
                Dialogs.Quantity(3), Dialogs.LotSerial("LOT0501", "", 4));

            NavDataSet reopened = new ReceivingDataManager().GetPurchaseOrderDocument("PO1001", true);
            Assert.Equal(new[] { "10000 0/3", "20000 0/4", "30000 0/0" }, Lines(reopened));
            Assert.Empty(reopened.LineTable.getReservationEntries(20000));
            Assert.Equal(bolts + 3, InBin("1000", ""));
            Assert.Equal(glue + 4, InBin("2000", "LOT0501"));
        }

        [Fact]
        public void TransferOrderTakesOnlyWhatWasShipped()
        {
            StandIn.Start();
            ReceiveTransferForm form = null;
            // Five answers serve four scans. Item 4000 is refused (OK), LOT0501's line refuses lot
            // LOT9999 (OK), LOT0101 is then taken for 4, and SN0102 for the serial-tracked item.
            List<string> texts = Dialogs.Answer(() =>
                {
                    form = new ReceiveTransferForm(new TransferBarcode("TO1001"));
                    form.Controller.HandleItemBarcode(Item("5704000000007"));
                    form.Controller.HandleItemBarcode(Item("5702000000000"));
                    form.Controller.HandleItemBarcode(Item("5702000000000"));
                    form.Controller.HandleItemBarcode(Item("5703000000009"));
                    form.Controller.PostDocument();
                    form.Controller.ReloadDocumentData(false);
                },
                Dialogs.Result(DialogResult.OK), Dialogs.LotSerial("LOT9999", "", 1), Dialogs.Result(DialogResult.OK), Dialogs.LotSerial("LOT0101", "", 4), Dialogs.LotSerial("", "SN0102", 1));

            // texts[0] is the refusal of the first scan, and texts[2] is the refusal of LOT9999;
            // texts[1] belongs to the lot dialog.
            Assert.Contains("4000", texts[0]);
            Assert.Contains("LOT9999", texts[2]);
            // ReloadDocumentData after posting is what makes the received quantities visible on
            // the form.
            Assert.Equal(new[] { "10000 0/0", "20000 0/4", "30000 0/1" }, Lines(form.DataSetFromNav));
            ReservationEntry lot = form.DataSetFromNav.LineTable.getReservationEntries(20000).Single(entry => entry.LotNumber == "LOT0101");
            // After posting, the LOT0101 entry remains with 2 in base units and nothing left to
            // handle.
            Assert.Equal(new[] { 2m, 0m }, new[] { lot.QtyBase, lot.QtyToHandleBase });
            Assert.Equal(1m, InBin("3000", "", "SN0102"));
            form.Dispose();
        }

        [Fact]
        public void WarehouseReceiptOpensFromItsNumberAndIsReceived()
        {
            StandIn.Start();
            string opened = null;
            Dialogs.Answer(() =>
                {
                    // The main form routes this scan to a WarehouseReceiptForm for RE0001; the
                    // callback records its type, number and lines and then closes it.
                    using (frmReceivingMain main = new frmReceivingMain()) main.OnBarcodeEntered(main, "%r%RE0001");
                },
                receipt =>
                {
                    WMDMStandardFormBase form = (WMDMStandardFormBase)receipt;
                    opened = form.GetType().Name + " " + form.GetStandardDocumentNumber() + " " + string.Join(",", Lines(form.DataSetFromNav));
                    form.Close();
                });
            Assert.Equal("WarehouseReceiptForm RE0001 10000 0/0,20000 0/0,30000 0/0", opened);

            Dialogs.Answer(() =>
                {
                    using (WarehouseReceiptForm receipt = new WarehouseReceiptForm(new ReceiptBarcode("RE0001")))
                    {
                        receipt.Controller.HandleItemBarcode(Item("5701000000001"));
                        receipt.Controller.HandleItemBarcode(Item("5703000000009"));
                        // The posting row is found by its EventGenId rather than its caption; the
                        // Yes answer goes to the confirmation this click raises.
                        Assert.True(receipt.ProcessMenuClick(receipt.Menu.MenuItems.OfType<WMDMMenuItem>().Single(item => item.EventGenId == 50004), null));
                    }
                },
                Dialogs.Quantity(7), Dialogs.LotSerial("", "SN0501", 1), Dialogs.Result(DialogResult.Yes));
            WarehouseReceiptForm reopened = null;
            Dialogs.Answer(() => reopened = new WarehouseReceiptForm(new ReceiptBarcode("RE0001")));
            Assert.Equal(new[] { "10000 0/7", "20000 0/0", "30000 0/1" }, Lines(reopened.DataSetFromNav));
            Assert.Equal(1m, InBin("3000", "", "SN0501"));
            reopened.Dispose();
        }

        [Fact]
        public void QuantityToReceiveIsTheTotalOfTheScans()
        {
            StandIn.Start();
            ReceivePurchaseForm form = null;
            Dialogs.Answer(() =>
                {
                    form = new ReceivePurchaseForm(new PurchaseBarcode("PO1003"));
                    form.Controller.HandleItemBarcode(Item("5701000000001"));
                    form.Controller.HandleItemBarcode(Item("5701000000001"));
                },
                Dialogs.Quantity(2), Dialogs.Quantity(5));

            // Scans of 2 and 5 on one line leave 7 to receive and nothing received.
            Assert.Equal("10000 7/0", Lines(form.DataSetFromNav)[0]);
            // Only the newest 50006 value is compared, and it is the running total 7, not the 5 of
            // the last scan.
            Assert.Equal(new[] { "7" }, Sent("50006", "qty_to_receive").Skip(Sent("50006", "qty_to_receive").Count - 1));
            form.Dispose();
        }

        [Fact]
        public void OverReceiptIsRefused()
        {
            StandIn.Start();
            // With the configured behaviour "prevent over-receipt" the screen itself refuses, without asking the server.
            ReceivePurchaseForm form = null;
            ReservationEntry added = null;
            int updates = Sent("50006", "line_number").Count;
            List<string> texts = Dialogs.Answer(() =>
                {
                    form = new ReceivePurchaseForm(new PurchaseBarcode("PO1003"));
                    form.CurrentFormDefaultBehavior = new QuantityFormDefaultValues { QuantityValidationBehavior = QuantityValidationBehavior.ReportWarningAndPreventOverReceipt };
                    // Asking for 11 under the prevent-over-receipt behaviour returns null after a
                    // warning answered with OK.
                    added = form.Controller.AddDocumentLineReservation(form, "1000", "", "", "", 11, "");
                },
                Dialogs.Result(DialogResult.OK));
            Assert.Null(added);
            Assert.Contains(SOLRIFEN.WMDM.Resources.resn.receive_5, texts[0]);
            Assert.Equal(updates, Sent("50006", "line_number").Count);
            form.Dispose();
        }

        [Fact]
        public void SerialNumbersAreReservedOnTheLineAndRemovedFromIt()
        {
            StandIn.Start();
            ReceivePurchaseForm form = null;
            List<string> texts = Dialogs.Answer(() =>
                {
                    form = new ReceivePurchaseForm(new PurchaseBarcode("PO1003"));
                    form.Controller.HandleItemBarcode(Item("5703000000009"));
                    form.Controller.HandleItemBarcode(Item("5703000000009"));
                    form.Controller.HandleItemBarcode(Item("5703000000009"));
                },
                Dialogs.LotSerial("", "SN0601", 1), Dialogs.LotSerial("", "SN0601", 1), Dialogs.Result(DialogResult.OK), Dialogs.LotSerial("", "SN0602", 1));

            // The second SN0601 is refused, and its box is texts[2]; the third scan, with SN0602,
            // is accepted.
            Assert.Contains("SN0601", texts[2]);
            Assert.Equal("20000 2/0", Lines(form.DataSetFromNav)[1]);
            Assert.Equal(new[] { "SN0601", "SN0602" }, form.DataSetFromNav.LineTable.getReservationEntries(20000).Select(entry => entry.SerialNumber));

            form.DocumentDataGrid.CurrentRowIndex = 1;
            ReservationEntry first = form.DataSetFromNav.LineTable.getReservationEntries(20000)[0];
            // Removing SN0601 lowers the quantity to receive from 2 to 1 and leaves only SN0602
            // reserved.
            Assert.True(form.Controller.RemoveDocumentLineReservation(form, first));
            Assert.Equal("20000 1/0", Lines(form.DataSetFromNav)[1]);
            Assert.Equal(new[] { "SN0602" }, form.DataSetFromNav.LineTable.getReservationEntries(20000).Select(entry => entry.SerialNumber));
            form.Dispose();
        }

        static ItemBarcode Item(string barcode)
        {
            // The cast throws when the factory returns a non-item barcode.
            return (ItemBarcode)BarcodeFactory.getBarcode(barcode);
        }

        /// <summary>
        /// "line to-receive/received" for each line.
        /// </summary>
        static string[] Lines(NavDataSet document)
        {
            // The format "0.##" drops trailing zeros: 7 gives "7", 2.50 gives "2.5", and 0 gives
            // "0".
            return document.LineTable.Rows.Cast<DataRow>().Select(row => NavTable.GetLineNo(row) + " " + NavTable.GetQuantityToReceive(row).ToString("0.##")
                + "/" + NavTable.GetQuantityReceived(row).ToString("0.##")).ToArray();
        }

        /// <summary>
        /// The quantity of an item (lot, serial number) in the receiving bin, as the item details event (702) gives it.
        /// </summary>
        static decimal InBin(string item, string lot, string serial = "")
        {
            // The bin is always W-08-0001; UpdateItemDetails fills BinQuantity on the same object.
            ItemBarcode details = new ItemBarcode(item) { BinCode = "W-08-0001", LotNumber = lot, SerialNumber = serial };
            MiscDataManager.getInstance().UpdateItemDetails(details);
            return details.BinQuantity;
        }

        /// <summary>
        /// The values of a key in the stand-in's requests of an event, in order.
        /// </summary>
        static List<string> Sent(string eventId, string key)
        {
            // A request matches only when one whole field equals event=<id>; requests of that
            // event without the key are skipped.
            return StandIn.Requests().Select(line => line.Split('\t')).Where(fields => fields.Contains("event=" + eventId))
                .Select(fields => fields.FirstOrDefault(field => field.StartsWith(key + "="))).Where(field => null != field)
                .Select(field => field.Substring(key.Length + 1)).ToList();
        }
    }
}
