/*
 * Drives the inventory inquiry screens. Start scans on InventoryInquiryMainForm and hands the
 * screen that scan opens to a check; Shown builds a lookup or adjust form directly, after
 * StandIn.Start and loading the item tracking codes. Private fields and handlers of the forms are
 * reached by reflection through Field and Invoke, and grids are read through Grid, Table and Rows.
 * Dialogs.Answer handles each dialog a step opens. The lines StandIn records are then searched for
 * the event and its tab-delimited parameters, and Read sends an event directly through
 * MiscDataManager to see what was stored.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.InventoryInquiry;
using SOLRIFEN.WMDM.Resources;
using Xunit;

namespace WMDM.Tests
{
    /// <summary>
    /// Inventory inquiry (I1-I7): the inquiry screen's item and bin scans, the item and bin screens' menus and the
    /// inventory adjustment, against the stand-in's inquiry data (items 1300, 2300 lot, 3300 serial, 4300 lot and serial,
    /// 1400 with one variant; bins W-13-000x, W-43-0001).
    /// </summary>
    public class InquiryTests
    {
        [Fact]
        public void ItemScanShowsQuantitiesPerBinAndEntries()
        {
            string[] shown = null;
            // The item screen opens as a dialog from the scan, so it is read and closed inside the
            // handler. Its number label reads "2300 " with a trailing space, 60 is the location
            // quantity, and both the bin and the entries grids hold 3 rows.
            Start("2300", dialog =>
            {
                shown = new[] { Text(dialog, "lblItemNumber"), Text(dialog, "lblItemDescription"), Text(dialog, "lblQtyLocation"),
                    Rows(dialog, "dgBins").ToString(), Rows(dialog, "dgTransactions").ToString() };
                dialog.Close();
            });
            Assert.Equal(new[] { "2300 ", "Epoxy resin 1 kg", "60", "3", "3" }, shown);
        }

        [Fact]
        public void BinScanShowsContentsAndPlatesAndShelfShowsItems()
        {
            string[] shown = null;
            // Only presence is checked here: some bin content rows, and a plates grid bound to a
            // DataTable.
            Start("%b%W-01-0001", dialog =>
            {
                shown = new[] { Text(dialog, "lblBinCode"), Text(dialog, "lblBinDescription"), Rows(dialog, "dgBinContents") > 0 ? "contents" : "",
                    Grid(dialog, "dgLicensePlates").DataSource is DataTable ? "plates" : "" };
                dialog.Close();
            });
            Assert.Equal(new[] { "W-01-0001", "Pick rack 1, shelf 1", "contents", "plates" }, shown);

            // Built from the plain string "S-13" rather than a BinBarcode, the bin screen shows a
            // shelf: type text inv_mgmt_bin_4 and the items 1300 and 2300.
            using (frmInventoryLookupBin shelf = Shown(() => new frmInventoryLookupBin("S-13")))
            {
                Assert.Equal(new[] { "S-13", resn.inv_mgmt_bin_4 }, new[] { Text(shelf, "lblBinCode"), Text(shelf, "lblType") });
                Assert.Equal(new[] { "1300", "2300" }, Table(shelf, "dgBinContents").Rows.Cast<DataRow>().Select(NavTable.GetItem));
                // A shelf has no bin to adjust.
                Assert.False(Field<MenuItem>(shelf, "miAdjustInventory").Enabled);
            }
        }

        [Fact]
        public void EmptyGridsTakeTapsKeysAndScans()
        {
            // An empty bin's contents grid takes a tap's focus and a key, then the scan of a bin with stock.
            string shown = null;
            // W-13-0003 has no contents, so the grid is empty when it takes focus and Tab; the
            // scan of W-13-0001 in the same screen then fills it with 4 rows.
            Start("%b%W-13-0003", dialog =>
            {
                Grid(dialog, "dgBinContents").Focus();
                LicensePlateTests.Key(dialog, Keys.Tab);
                Invoke(dialog, "OnBarcodeEntered", dialog, "%b%W-13-0001");
                shown = Text(dialog, "lblBinCode") + " " + Rows(dialog, "dgBinContents");
                dialog.Close();
            });
            Assert.Equal("W-13-0001 4", shown);

            // The bins of an item, with a cell in edit, emptied by the scan of an item without stock: a key and a scan.
            Start("5713000000008", dialog =>
            {
                Grid(dialog, "dgBins").Focus();
                // DataGridCell(1, 0) makes a cell of the second row current before the scan of
                // 5704000000007 empties the grid; the Tab and the key then reach an empty grid,
                // and the last scan brings back "1300 RED" with 2 bin rows.
                Grid(dialog, "dgBins").CurrentCell = new DataGridCell(1, 0);
                ((InventoryLookupPartForm)dialog).OnBarcodeEntered(dialog, "5704000000007");
                LicensePlateTests.Key(dialog, Keys.Tab);
                LicensePlateTests.Key(dialog);
                ((InventoryLookupPartForm)dialog).OnBarcodeEntered(dialog, "5713000000008");
                shown = Text(dialog, "lblItemNumber") + " " + Rows(dialog, "dgBins");
                dialog.Close();
            });
            Assert.Equal("1300 RED 2", shown);
        }

        [Fact]
        public void WarehouseEntriesListTheBinsEntriesOfTheItem()
        {
            using (frmInventoryLookupBin bin = Shown(() => new frmInventoryLookupBin(new BinBarcode("W-13-0002"))))
            {
                Select(bin, "dgBinContents", "2300");
                int rows = 0;
                // Setting DialogResult to Cancel closes the list after its rows are counted.
                Dialogs.Answer(() => Invoke(bin, "doShowWhseEntries"), list => { rows = Rows(list, "dgList"); list.DialogResult = DialogResult.Cancel; });
                Assert.Equal(2, rows);
                // The parameters are tab-delimited, so each is checked with its surrounding tabs
                // to match it whole.
                string request = StandIn.Requests().Last(line => line.Contains("\tevent=10005\t"));
                Assert.Contains("\tbin_code=W-13-0002\t", request);
                Assert.Contains("\titem_number=2300\t", request);
            }
        }

        [Fact]
        public void PrintSendsTheItemAndTheBinLabel()
        {
            // ItemNumber and VariantCode are set on the barcode object rather than read from
            // scanned text, and the print request carries both.
            using (InventoryLookupPartForm item = Shown(() => new InventoryLookupPartForm(new ItemBarcode("1300") { ItemNumber = "1300", VariantCode = "BLUE" })))
            {
                Dialogs.Answer(() => Field<MenuItem>(item, "miPrint").PerformClick());
            }
            string request = StandIn.Requests().Last(line => line.Contains("\tevent=10009\t"));
            Assert.Contains("\titem_number=1300\t", request);
            Assert.Contains("\tvariant_code=BLUE\t", request);

            using (frmInventoryLookupBin bin = Shown(() => new frmInventoryLookupBin(new BinBarcode("W-13-0003"))))
            {
                // menuItem3 is pressed for the bin label; its request names the bin.
                Dialogs.Answer(() => Field<MenuItem>(bin, "menuItem3").PerformClick());
            }
            Assert.Contains("\tbin_code=W-13-0003\t", StandIn.Requests().Last(line => line.Contains("\tevent=10010\t")));
        }

        [Fact]
        public void ChosenLotReloadsTheItemAndItsCardIsSaved()
        {
            using (InventoryLookupPartForm item = Shown(() => new InventoryLookupPartForm(new ItemBarcode("2300") { ItemNumber = "2300" })))
            {
                string[] listed = null;
                Dialogs.Answer(() => Field<MenuItem>(item, "miShowLotSerial").PerformClick(), dialog =>
                {
                    ListView list = (ListView)dialog.Controls.Find("lvSerialNumbers", true)[0];
                    listed = list.Items.Cast<ListViewItem>().Select(row => string.Join(" ", row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text))).ToArray();
                    // Items[1] is the second lot, LOT2302, and its 20 then shows on the item
                    // screen.
                    list.Items[1].Selected = true;
                    dialog.DialogResult = DialogResult.OK;
                });
                // Each list row is its subitems joined by spaces; TrimEnd drops the space left by
                // an empty last column, so only LOT2303 keeps the resn.string_yes mark.
                Assert.Equal(new[] { "LOT2301 30", "LOT2302 20", "LOT2303 10 " + resn.string_yes }, listed.Select(text => text.TrimEnd()));
                Assert.Equal(new[] { "LOT2302", "20" }, new[] { Text(item, "lblLotSerialNumber"), Text(item, "lblQtyLotSerial") });

                string[] fields = null;
                Dialogs.Answer(() => Field<MenuItem>(item, "miLotInfo").PerformClick(), card =>
                {
                    fields = ((LotInformationCardForm)card).DataToInspect.Rows.Cast<DataRow>().Select(row => row[0] + "=" + row[1]).ToArray();
                    // The first TextBox among the grid's child controls is its cell editor; the
                    // save request below shows its text goes to Description.
                    card.Controls.Find("lotInforDataGrid", true)[0].Controls.Cast<Control>().First(editor => editor.GetType() == typeof(TextBox)).Text = "Checked resin";
                    Field<MenuItem>(card, "miSave").PerformClick();
                });
                Assert.Equal(new[] { "Item No.=2300", "Lot No.=LOT2302", "Description=Resin batch 2" }, fields.Take(3));
            }
            // The card's Save sends its key and editable rows (key rows under their column names).
            string save = StandIn.Requests().Last(line => line.Contains("\tevent=920\t"));
            // Read back through event 701 with the item and lot, the stored text is the new
            // description.
            Assert.Contains("\tsettable=6505\t", save);
            Assert.Contains("\tsetfldDescription=Checked resin\t", save);
            Assert.Contains("Lot No.=CONST(LOT2302)", save);
            Assert.Contains("Checked resin", Read(701, "item_number=2300", "lot_number=LOT2302"));
        }

        [Fact]
        public void ChosenSerialOfALotAndSerialItemIsItsSerial()
        {
            using (InventoryLookupPartForm item = Shown(() => new InventoryLookupPartForm(new ItemBarcode("4300") { ItemNumber = "4300" })))
            {
                // Row 1 of item 4300's list is its second serial, SN4302; the lot part after the
                // slash is empty.
                Choose(item, 1);
                Assert.Equal(new[] { "SN4302 / ", "1" }, new[] { Text(item, "lblLotSerialNumber"), Text(item, "lblQtyLotSerial") });
            }
        }

        [Fact]
        public void LotInformationAfterASerialItemSendsNoSerial()
        {
            using (InventoryLookupPartForm item = Shown(() => new InventoryLookupPartForm(new ItemBarcode("3300") { ItemNumber = "3300" })))
            {
                // A serial of 3300 is chosen, then 5723000000007 is scanned and row 1, LOT2302, is
                // chosen; the lot card's request must carry that lot and an empty serial_number,
                // nothing from the earlier item.
                Choose(item, 0);
                item.OnBarcodeEntered(item, "5723000000007");
                Choose(item, 1);
                Dialogs.Answer(() => Field<MenuItem>(item, "miLotInfo").PerformClick(), card => card.Close());
            }
            string request = StandIn.Requests().Last(line => line.Contains("\tevent=701\t"));
            Assert.Contains("\tlot_number=LOT2302\t", request);
            Assert.Contains("\tserial_number=\t", request);
        }

        [Fact]
        public void SerialNumbersShowWhichAreReserved()
        {
            // Only SN3302 is reserved, and each serial counts as 1.
            Assert.Equal(new[] { "SN3301 False 1", "SN3302 True 1", "SN3303 False 1" },
                new InventoryInquiryDataManager().getItemSNAvailability("3300").Cast<SerialNumber>().Select(sn => sn.SN + " " + sn.Reserved + " " + sn.Qty));
        }

        [Fact]
        public void PictureTabShowsTheItemsPicture()
        {
            using (InventoryLookupPartForm item = Shown(() => new InventoryLookupPartForm(new ItemBarcode("1300") { ItemNumber = "1300" })))
            {
                Field<TabControl>(item, "tcTabs").SelectedIndex = 2;
                PictureBox picture = Field<PictureBox>(item, "pbItemPicture");
                // The picture arrives later: messages are pumped and the loop waits up to 100
                // times 50 ms, five seconds, for LastLoadedPictureItem to become 1300.
                for (int wait = 0; wait < 100 && item.LastLoadedPictureItem != "1300"; wait++)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                // One more DoEvents lets the image be set after the last wait.
                Application.DoEvents();
                Assert.Equal("1300", item.LastLoadedPictureItem);
                // The stand-in's picture is a red and yellow checkerboard; the placeholders are blank.
                Assert.NotEqual(((System.Drawing.Bitmap)picture.Image).GetPixel(picture.Image.Width / 4, picture.Image.Height / 4).R, ((System.Drawing.Bitmap)picture.Image).GetPixel(picture.Image.Width / 4, picture.Image.Height / 4).B);
            }
        }

        [Fact]
        public void AdjustmentBooksTheDifferenceSoTheBinShowsTheNewQuantity()
        {
            using (frmInventoryLookupBin bin = Shown(() => new frmInventoryLookupBin(new BinBarcode("W-13-0001"))))
            {
                // Variant BLUE of 1300 holds 15 in W-13-0001; entering 12 books 12 - 15 = -3, so
                // qty=-3 is sent and the grid then shows 12.
                Select(bin, "dgBinContents", "1300", "BLUE");
                Dialogs.Answer(() => Field<MenuItem>(bin, "miAdjustInventory").PerformClick(), dialog =>
                {
                    Assert.Equal(new[] { "BLUE", "15" }, new[] { Field<ComboBox>(dialog, "cbVariant").Text, Text(dialog, "lblCurrentQuantity") });
                    dialog.Controls.Find("edtQuantity", true)[0].Text = "12";
                    Field<MenuItem>(dialog, "miAdjust").PerformClick();
                });
                string request = StandIn.Requests().Last(line => line.Contains("\tevent=10008\t"));
                Assert.Contains("\tqty=-3\t", request);
                Assert.Contains("\tvariant_code=BLUE\t", request);
                Assert.Contains(Table(bin, "dgBinContents").Rows.Cast<DataRow>(), row => NavTable.GetItem(row) == "1300" && NavTable.GetVariant(row) == "BLUE" && NavTable.GetQuantity(row) == 12);
            }
        }

        [Fact]
        public void EnterInTheItemBoxLooksTheItemUpWithoutAdjusting()
        {
            using (frmInventoryLookupBin bin = Shown(() => new frmInventoryLookupBin(new BinBarcode("W-13-0002"))))
            {
                int adjustments = StandIn.Requests().Count(line => line.Contains("\tevent=10008\t"));
                Dialogs.Answer(() => Field<MenuItem>(bin, "miAdjustInventory").PerformClick(), dialog =>
                {
                    TextBox box = Field<TextBox>(dialog, "edtItem");
                    box.Text = "3300";
                    // OnKeyDown is protected, so Enter is raised by reflection; the dialog stays
                    // open and only looks item 3300 up, filling its description and serial SN3302.
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyEventArgs(Keys.Enter) });
                    Assert.True(dialog.Visible);
                    Assert.Equal(new[] { "Laser level", "SN3302" }, new[] { Text(dialog, "lblDescription"), Text(dialog, "edtSerialLot") });
                    dialog.Close();
                });
                // The number of event=10008 requests is unchanged, so Enter booked nothing.
                Assert.Equal(adjustments, StandIn.Requests().Count(line => line.Contains("\tevent=10008\t")));
            }
        }

        [Fact]
        public void ItemWithoutVariantStartsFromItsOwnQuantity()
        {
            using (frmInventoryLookupBin bin = Shown(() => new frmInventoryLookupBin(new BinBarcode("W-13-0001"))))
            {
                Select(bin, "dgBinContents", "1300", "BLUE");
                Dialogs.Answer(() => Field<MenuItem>(bin, "miAdjustInventory").PerformClick(), dialog =>
                {
                    // btnSearch_Click is private and takes the usual sender and EventArgs; after
                    // it the variant goes from BLUE to empty and the current quantity to 0.
                    Invoke(dialog, "btnSearch_Click", dialog, EventArgs.Empty);
                    Assert.Equal(new[] { "", "0" }, new[] { Field<ComboBox>(dialog, "cbVariant").Text, Text(dialog, "lblCurrentQuantity") });
                    dialog.Close();
                });
            }
        }

        [Fact]
        public void ItemWithOneVariantStartsFromItsQuantity()
        {
            using (frmInventoryLookupBin bin = Shown(() => new frmInventoryLookupBin(new BinBarcode("W-43-0001"))))
            {
                Select(bin, "dgBinContents", "1400");
                Dialogs.Answer(() => Field<MenuItem>(bin, "miAdjustInventory").PerformClick(), dialog =>
                {
                    // 1400 has one variant, GREY, which is filled in with its quantity 8.
                    Assert.Equal(new[] { "GREY", "8" }, new[] { Field<ComboBox>(dialog, "cbVariant").Text, Text(dialog, "lblCurrentQuantity") });
                    dialog.Close();
                });
            }
        }

        [Fact]
        public void ScannedVariantFiltersTheEntriesOfTheAdjustment()
        {
            using (frmInventoryLookupBin bin = Shown(() => new frmInventoryLookupBin(new BinBarcode("W-13-0002"))))
            {
                Dialogs.Answer(() => Field<MenuItem>(bin, "miAdjustInventory").PerformClick(), dialog =>
                {
                    // The scan fills variant A, lot LOT2302 and its quantity 20, and the entries
                    // request it sends carries variant_code=A.
                    Invoke(dialog, "OnBarcodeEntered", dialog, "5723000000007");
                    Assert.Equal(new[] { "A", "LOT2302", "20" }, new[] { Field<ComboBox>(dialog, "cbVariant").Text, Text(dialog, "edtSerialLot"), Text(dialog, "lblCurrentQuantity") });
                    dialog.Close();
                });
                Assert.Contains("\tvariant_code=A\t", StandIn.Requests().Last(line => line.Contains("\tevent=10005\t")));
            }
        }

        [Theory]
        [InlineData("W-13-0001", "")]
        [InlineData("W-13-0002", "2")]
        [InlineData("W-13-0003", "3")]
        public void BlockMovementIsShownAsItsText(string code, string block)
        {
            using (frmInventoryLookupBin bin = Shown(() => new frmInventoryLookupBin(new BinBarcode(code))))
            {
                // Block values map as the InlineData shows: none to empty text, 2 to
                // inv_mgmt_bin_2, 3 to inv_mgmt_bin_3.
                Assert.Equal(block == "" ? "" : block == "2" ? resn.inv_mgmt_bin_2 : resn.inv_mgmt_bin_3, Text(bin, "lblBlocked"));
            }
        }

        [Theory]
        [InlineData("9999", "There is no item 9999.")]
        [InlineData("%b%W-99-0001", "There is no bin W-99-0001")]
        public void UnknownItemOrBinShowsTheServersMessage(string scan, string message)
        {
            StandIn.Start();
            using (InventoryInquiryMainForm main = new InventoryInquiryMainForm())
            {
                // A %b% scan becomes a BinBarcode of the text after the prefix, anything else an
                // ItemBarcode of that number; the server's message must be in the first dialog.
                Barcode barcode = scan.StartsWith("%b%") ? new BinBarcode(scan.Substring(3)) : new ItemBarcode(scan) { ItemNumber = scan };
                Assert.Contains(message, Dialogs.Answer(() => main.WithBarcodeStartScreen(barcode), Dialogs.Result(DialogResult.OK))[0]);
            }
        }

        [Fact]
        public void AdjustmentBeyondTheBinsQuantityIsRefused()
        {
            // Taking 2 from a bin holding 0 is refused with a message naming the 0 available, and
            // the bin's contents read through event 10002 contain no <F>1300</F> afterwards.
            using (frmInventoryAdjust adjust = Shown(() => new frmInventoryAdjust(new BinBarcode("W-13-0003"), "1300", "", null)))
            {
                adjust.Controls.Find("edtQuantity", true)[0].Text = "-2";
                Assert.Contains("Only 0 of item 1300 are in bin W-13-0003.", Dialogs.Answer(() => Field<MenuItem>(adjust, "miAdjust").PerformClick(), Dialogs.Result(DialogResult.OK))[0]);
            }
            Assert.DoesNotContain("<F>1300</F>", Read(10002, "bin_code=W-13-0003"));
        }

        /// <summary>
        /// Opens the inquiry screen and scans the barcode there; the screen it opens is given to inspect.
        /// </summary>
        static void Start(string scan, Action<Form> inspect)
        {
            StandIn.Start();
            ItemTrackingCodeManagement.Instance.UpdateItemTracking(true);
            using (InventoryInquiryMainForm main = new InventoryInquiryMainForm())
            {
                // The screen the scan opens is the first dialog, so inspect receives it.
                Dialogs.Answer(() => main.OnBarcodeEntered(main, scan), inspect);
            }
        }

        /// <summary>
        /// Picks the row of the item's lot or serial number list (Lot/Serial Numbers) and confirms it.
        /// </summary>
        static void Choose(InventoryLookupPartForm item, int row)
        {
            Dialogs.Answer(() => Field<MenuItem>(item, "miShowLotSerial").PerformClick(), dialog =>
            {
                ((ListView)dialog.Controls.Find("lvSerialNumbers", true)[0]).Items[row].Selected = true;
                // Setting DialogResult to OK closes the list and confirms the selected row.
                dialog.DialogResult = DialogResult.OK;
            });
        }

        static T Shown<T>(Func<T> create) where T : Form
        {
            StandIn.Start();
            ItemTrackingCodeManagement.Instance.UpdateItemTracking(true);
            T form = null;
            Dialogs.Answer(() =>
            {
                // As in CountTests.Open but for any form type; form is assigned in the lambda so
                // it can be returned.
                form = create();
                form.Show();
                Dialogs.Activate(form);
            });
            return form;
        }

        static T Field<T>(object form, string name)
        {
            // Public and non-public instance fields are both searched; a wrong name makes GetField
            // return null, and GetValue then throws.
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(form);
        }

        static void Invoke(object form, string method, params object[] arguments)
        {
            // Only non-public instance methods are searched, so Invoke serves handlers the forms
            // keep private, such as btnSearch_Click.
            form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, arguments);
        }

        static string Text(Control form, string control)
        {
            return form.Controls.Find(control, true)[0].Text;
        }

        static DataGrid Grid(Control form, string grid)
        {
            return (DataGrid)form.Controls.Find(grid, true)[0];
        }

        static DataTable Table(Control form, string grid)
        {
            return (DataTable)Grid(form, grid).DataSource;
        }

        static int Rows(Control form, string grid)
        {
            object source = Grid(form, grid).DataSource;
            // A grid bound through a BindingSource is counted by its items, any other by its
            // DataTable's rows; another kind of source fails the cast.
            return source is BindingSource ? ((BindingSource)source).Count : ((DataTable)source).Rows.Count;
        }

        /// <summary>
        /// Makes the grid's first row of the item (and variant) the current one.
        /// </summary>
        static void Select(Form form, string grid, string item, string variant = null)
        {
            DataGrid dataGrid = Grid(form, grid);
            // A null variant matches any variant, so the first row of the item is taken; FindIndex
            // gives -1 when no row matches.
            dataGrid.CurrentRowIndex = Table(form, grid).Rows.Cast<DataRow>().ToList().FindIndex(row => NavTable.GetItem(row) == item && (null == variant || NavTable.GetVariant(row) == variant));
        }

        /// <summary>
        /// The stand-in's reply to an event, sent as the program sends it.
        /// </summary>
        static string Read(int eventId, params string[] keys)
        {
            System.Collections.Hashtable parameters = new System.Collections.Hashtable();
            // Each key is split at '=': the part before is the name, and only the text up to the
            // next '=' is the value.
            foreach (string key in keys) parameters[key.Split('=')[0]] = key.Split('=')[1];
            // The raw reply text is returned, and the tests look for substrings in it.
            return MiscDataManager.getInstance().GenericEvent(eventId, parameters);
        }
    }
}
