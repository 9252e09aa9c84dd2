/*
 * Opens shipping screens on documents served by StandIn, feeds item barcodes straight to each
 * screen's Controller inside Dialogs.Answer and answers the quantity, lot/serial and confirmation
 * dialogs in the order they appear. Results are read back through the screen's own line table with
 * Lines, through bin quantities taken with InBin before and after posting, and through the request
 * fields StandIn logged, read with Sent. Post finds the menu item by its event id and runs it
 * through ProcessMenuClick; the answers Yes and OK follow it.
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
using SOLRIFEN.WMDM.Shipping;
using Xunit;

namespace WMDM.Tests
{
    /// <summary>
    /// Shipping (H1-H3) against the stand-in's sales orders S-9001 and S-9002 (point of sale), warehouse shipment WS-9001
    /// and transfer order T-9001; the rules against S-9011, WS-9011 and T-9011. Scans go to the screens' controllers as
    /// the screens pass them; posting goes through the screens' menu row.
    /// </summary>
    public class ShippingTests
    {
        [Fact]
        public void SalesOrderScansAreShippedOutOfTheBin()
        {
            StandIn.Start();
            // Bin quantities are taken before posting so the assertions compare differences rather
            // than fixed stock.
            decimal bolts = InBin("1000", "W-11-0001", ""), glue = InBin("2000", "W-11-0001", "LOT-S1");
            SalesOrderForm form = null;
            // Answers are used in order: quantity 4 for the plain item, lot LOT-S1 with 2 for the
            // lot item, serial SN-S01 with 1 for the serial item, then Yes to posting and OK to
            // its result.
            Dialogs.Answer(() =>
                {
                    form = new SalesOrderForm(new SalesBarcode("S-9001"));
                    form.Controller.HandleItemBarcode(Item("5701000000001"));
                    form.Controller.HandleItemBarcode(Item("5702000000000"));
                    form.Controller.HandleItemBarcode(Item("5703000000009"));
                    Post(form, 70004);
                },
                Dialogs.Quantity(4), Dialogs.LotSerial("LOT-S1", "", 2), Dialogs.LotSerial("", "SN-S01", 1), Dialogs.Result(DialogResult.Yes), Dialogs.Result(DialogResult.OK));

            // After posting, to-ship is back to 0 and shipped equals what was scanned on each
            // line.
            Assert.Equal(new[] { "10000 0/4", "20000 0/2", "30000 0/1" }, Lines(form));
            Assert.Equal(bolts - 4, InBin("1000", "W-11-0001", ""));
            Assert.Equal(glue - 2, InBin("2000", "W-11-0001", "LOT-S1"));
            // The serial number is no longer found in its bin W-11-0002.
            Assert.Equal(0m, InBin("3000", "W-11-0002", "SN-S01"));
            form.Dispose();
        }

        [Fact]
        public void PointOfSaleOrderTakesTheScannedItemAsANewLine()
        {
            StandIn.Start();
            SalesOrderForm form = null;
            Dialogs.Answer(() =>
                {
                    form = new SalesOrderForm(new SalesBarcode("S-9002"));
                    form.Controller.HandleItemBarcode(Item("5702000000000"));
                    form.Controller.HandleItemBarcode(Item("5703000000009"));
                },
                Dialogs.LotSerial("LOT-S2", "", 1), Dialogs.Quantity(3), Dialogs.LotSerial("", "SN-S06", 1));

            // A serial number is one piece: it takes no quantity dialog.
            Assert.Equal(new[] { "10000 0/0", "20000 3/0", "30000 1/0" }, Lines(form));
            // The added line for item 2000 is the second row and took bin W-11-0001.
            DataRow added = form.DataSetFromNav.LineTable.Rows[1];
            Assert.Equal(new[] { "2000", "W-11-0001" }, new[] { NavTable.GetItem(added), NavTable.GetBin(added) });
            Assert.Equal("LOT-S2", form.DataSetFromNav.LineTable.getReservationEntries(20000).Single().LotNumber);
            form.Dispose();
        }

        [Fact]
        public void WarehouseShipmentIsShippedWithItsSalesOrder()
        {
            StandIn.Start();
            WarehouseShipmentForm form = null;
            Dialogs.Answer(() =>
                {
                    form = new WarehouseShipmentForm(new ShipmentBarcode("WS-9001"));
                    form.Controller.HandleItemBarcode(Item("5701000000001"));
                    form.Controller.HandleItemBarcode(Item("5703000000009"));
                    Post(form, 70008);
                },
                Dialogs.Quantity(4), Dialogs.LotSerial("", "SN-S02", 1), Dialogs.Result(DialogResult.Yes), Dialogs.Result(DialogResult.OK));

            // Only the plain and serial items were scanned, so the warehouse shipment has two
            // lines.
            Assert.Equal(new[] { "10000 0/4", "20000 0/1" }, Lines(form));
            SalesOrderForm source = null;
            Dialogs.Answer(() => source = new SalesOrderForm(new SalesBarcode("S-9003")));
            // Opening S-9003 afterwards shows the same shipped quantities, so posting the shipment
            // updated this order too.
            Assert.Equal(new[] { "10000 0/4", "20000 0/1" }, Lines(source));
            source.Dispose();
            form.Dispose();
        }

        [Fact]
        public void TransferOrderIsShippedFromItsBin()
        {
            StandIn.Start();
            decimal glue = InBin("2000", "W-11-0001", "LOT-S2");
            frmTransferOrder form = null;
            Dialogs.Answer(() =>
                {
                    form = new frmTransferOrder(new TransferBarcode("T-9001"));
                    form.Controller.HandleItemBarcode(Item("5701000000001"));
                    form.Controller.HandleItemBarcode(Item("5702000000000"));
                    Post(form, 70013);
                },
                Dialogs.Quantity(6), Dialogs.LotSerial("LOT-S2", "", 4), Dialogs.Result(DialogResult.Yes), Dialogs.Result(DialogResult.OK));

            Assert.Equal(new[] { "10000 0/6", "20000 0/4" }, Lines(form));
            // Only the lot quantity LOT-S2 in W-11-0001 goes down, by the 4 entered.
            Assert.Equal(glue - 4, InBin("2000", "W-11-0001", "LOT-S2"));
            form.Dispose();
        }

        [Fact]
        public void QuantityToShipIsTheTotalOfTheScans()
        {
            StandIn.Start();
            SalesOrderForm form = null;
            Dialogs.Answer(() =>
                {
                    form = new SalesOrderForm(new SalesBarcode("S-9011"));
                    form.Controller.HandleItemBarcode(Item("5701000000001"));
                    form.Controller.HandleItemBarcode(Item("5701000000001"));
                },
                Dialogs.Quantity(2), Dialogs.Quantity(3));

            // Scans of 2 and 3 on the same item add up on one line: 5 to ship.
            Assert.Equal("10000 5/0", Lines(form)[0]);
            // The last qty_to_handle sent with event 70003 is the total 5, not the last scan's 3.
            Assert.Equal("5", Sent("70003", "qty_to_handle").Last());
            Assert.Equal("Total remaining: 7", form.Controls.Find("lblTotalRemaining", true)[0].Text);
            form.Dispose();
        }

        [Fact]
        public void NoMoreThanIsOutstandingCanBeShipped()
        {
            StandIn.Start();
            frmTransferOrder form = null;
            decimal maximum = 0;
            Dialogs.Answer(() =>
                {
                    form = new frmTransferOrder(new TransferBarcode("T-9011"));
                    form.Controller.HandleItemBarcode(Item("5701000000001"));
                    form.Controller.HandleItemBarcode(Item("5701000000001"));
                },
                Dialogs.Quantity(5), dialog =>
                {
                    // The second quantity dialog's MaxValue is read, then the dialog is cancelled
                    // so the line keeps 5.
                    maximum = ((IWMDMEnterQuantityForm)dialog).MaxValue;
                    dialog.DialogResult = DialogResult.Cancel;
                });

            // The second scan may add only what the first left of the line's 6.
            Assert.Equal(1m, maximum);
            Assert.Equal("10000 5/0", Lines(form)[0]);
            form.Dispose();
        }

        [Fact]
        public void SerialNumberIsChosenFromTheOnesStillInTheBin()
        {
            StandIn.Start();
            WarehouseShipmentForm form = null;
            List<string> offered = null;
            Dialogs.Answer(() =>
                {
                    form = new WarehouseShipmentForm(new ShipmentBarcode("WS-9011"));
                    // The first scan takes SN-S03 typed in; the second opens the chooser.
                    form.Controller.HandleItemBarcode(Item("5703000000009"));
                    form.Controller.HandleItemBarcode(Item("5703000000009"));
                },
                Dialogs.LotSerial("", "SN-S03", 1), dialog => dialog.BeginInvoke(() =>
                {
                    // The choose button opens the list modally, so this runs queued through
                    // BeginInvoke; doOK follows once the list is answered and accepts the chosen
                    // serial.
                    typeof(EnterLotSerialForm).GetMethod("btnChooseItemTrackingDetails_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });
                    typeof(EnterLotSerialForm).GetMethod("doOK", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, null);
                }), list =>
                {
                    DataGrid grid = (DataGrid)list.Controls.Find("dgList", true)[0];
                    // The grid is bound through a BindingSource to a DataTable, whose rows are the
                    // serials offered.
                    DataTable rows = (DataTable)((BindingSource)grid.DataSource).DataSource;
                    offered = rows.Rows.Cast<DataRow>().Select(row => NavTable.GetSerial(row)).ToList();
                    // The row is chosen by its index in the offered list, which follows the
                    // table's row order.
                    grid.CurrentRowIndex = offered.IndexOf("SN-S04");
                    list.DialogResult = DialogResult.OK;
                });

            // SN-S03, already taken by the first scan, is not offered again.
            Assert.DoesNotContain("SN-S03", offered);
            Assert.Equal(new[] { "SN-S03", "SN-S04" }, form.DataSetFromNav.LineTable.getReservationEntries(10000).Select(entry => entry.SerialNumber));
            Assert.Equal("10000 2/0", Lines(form)[0]);
            form.Dispose();
        }

        [Fact]
        public void AChosenLotBringsItsQuantityWhenNoneIsEntered()
        {
            StandIn.Start();
            // The form is asked for directly from ExtensibilityManager for item 2100, with no
            // screen behind it.
            IWMDMItemTrackingQuantityForm form = ExtensibilityManager.Instance.GetItemTrackingQuantityForm(true, true, false, null, new Hashtable(), new ItemBarcode("2100"));
            form.AllowQtyChange = true;
            // A quantity of 0 lets the chosen lot supply its own quantity.
            form.Quantity = 0;
            Dialogs.Answer(() => form.ShowEnvironmentAwareDialog(null), dialog => dialog.BeginInvoke(() =>
                {
                    typeof(EnterLotSerialForm).GetMethod("btnChooseItemTrackingDetails_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });
                    typeof(EnterLotSerialForm).GetMethod("doOK", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, null);
                }), list =>
                {
                    DataGrid grid = (DataGrid)list.Controls.Find("dgList", true)[0];
                    DataTable rows = (DataTable)((BindingSource)grid.DataSource).DataSource;
                    grid.CurrentRowIndex = rows.Rows.Cast<DataRow>().ToList().FindIndex(row => NavTable.GetLot(row) == "LOT2102");
                    list.DialogResult = DialogResult.OK;
                });

            // The quantity 10 comes from the LOT2102 row chosen in the list.
            Assert.Equal(new object[] { "LOT2102", 10m }, new object[] { form.LotNumber, form.Quantity });
            ((Form)form).Dispose();
        }

        static ItemBarcode Item(string barcode)
        {
            // The cast throws if the factory returns another barcode type for this text.
            return (ItemBarcode)BarcodeFactory.getBarcode(barcode);
        }

        /// <summary>
        /// Clicks the screen's menu row that raises the event (the post row of the stand-in's menu).
        /// </summary>
        static void Post(WMDMStandardFormBase form, int eventId)
        {
            // Single throws unless exactly one menu item raises the event.
            WMDMMenuItem post = form.Menu.MenuItems.OfType<WMDMMenuItem>().Single(item => item.EventGenId == eventId);
            Assert.True(form.ProcessMenuClick(post, null));
        }

        /// <summary>
        /// "line to-ship/shipped" for each line of the screen.
        /// </summary>
        static string[] Lines(WMDMStandardFormBase form)
        {
            return form.DataSetFromNav.LineTable.Rows.Cast<DataRow>().Select(row =>
            {
                decimal total, toShip, shipped;
                form.getQuantitiesFromRow(row, out total, out toShip, out shipped);
                // The format "0.##" drops trailing zeros, so 4.00 is shown as "4".
                return NavTable.GetLineNo(row) + " " + toShip.ToString("0.##") + "/" + shipped.ToString("0.##");
            }).ToArray();
        }

        /// <summary>
        /// The quantity of an item (lot, serial number) in a bin, as the item details event (702) gives it.
        /// </summary>
        static decimal InBin(string item, string bin, string lot, string serial = "")
        {
            ItemBarcode details = new ItemBarcode(item) { BinCode = bin, LotNumber = lot, SerialNumber = serial };
            // UpdateItemDetails fills BinQuantity on the same object passed in, which is read
            // back.
            MiscDataManager.getInstance().UpdateItemDetails(details);
            return details.BinQuantity;
        }

        /// <summary>
        /// The values of a key in the stand-in's requests of an event, in order.
        /// </summary>
        static List<string> Sent(string eventId, string key)
        {
            // Each request line is split on tabs and must hold the exact field event=ID; requests
            // without the key are skipped, and the value is the text after "key=".
            return StandIn.Requests().Select(line => line.Split('\t')).Where(fields => fields.Contains("event=" + eventId))
                .Select(fields => fields.FirstOrDefault(field => field.StartsWith(key + "="))).Where(field => null != field)
                .Select(field => field.Substring(key.Length + 1)).ToList();
        }
    }
}
