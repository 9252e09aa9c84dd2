/*
 * Drives InventoryCountSheetForm as the device does. Open builds the form from a CountBarcode
 * inside Dialogs.Answer, Scan feeds barcodes to its key handler, and Menu, Click and GoToPage
 * press menu items, buttons and the page box. Page, Selected and InBin then read the outcome from
 * the form's grid and labels and from ErpStandIn's data. Requests counts the logged lines of an
 * event, so a test can tell how many requests a scan sent. Each test calls StandIn.Start first and
 * disposes or closes the form it opened.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.LicensePlating;
using SOLRIFEN.WMDM.PhysicalInventory;
using SOLRIFEN.WMDM.Resources;
using Xunit;

namespace WMDM.Tests
{
    /// <summary>
    /// Physical inventory (C1-C3) against the stand-in's count sheets CNT-1001 (two pages; read and counted, no tags
    /// added), CNT-1002 (counted, tags added and deleted), CNT-1003 (posted) and CNT-1004 (its plate changed, counted, posted).
    /// Scans go to the sheet screen as the scanner's key handler passes them; dialogs are answered as a user answers them.
    /// </summary>
    public class CountTests
    {
        [Fact]
        public void SheetsAreListedAndOpenPageByPage()
        {
            StandIn.Start();
            List<string> seen = new List<string>();
            // The main form's lookup opens a list, doOK takes its current row and opens the sheet
            // screen, and the third handler pages that screen; the list starts on CNT-1001.
            Dialogs.Answer(() =>
                {
                    using (InventoryCountMainForm main = new InventoryCountMainForm()) main.DoLookup();
                },
                list => ((GenericListForm)list).doOK(),
                sheet =>
                {
                    InventoryCountSheetForm form = (InventoryCountSheetForm)sheet;
                    seen.Add(Page(form));
                    Click(form, "btnNext");
                    seen.Add(Page(form));
                    Click(form, "btnFirst");
                    seen.Add(Page(form));
                    form.Close();
                });

            // Each entry is sheet, page/pages and the tags shown: Next goes from page 1 (tags
            // 1,2,3) to page 2 (4,5,6), and First goes back.
            Assert.Equal(new[] { "CNT-1001 1/2 1,2,3", "CNT-1001 2/2 4,5,6", "CNT-1001 1/2 1,2,3" }, seen);
        }

        [Fact]
        public void CountingChangesTheSheet()
        {
            StandIn.Start();
            InventoryCountSheetForm form = Open("CNT-1002");
            // The %tg% scan selects tag 7 directly; the item scan after it asks for a quantity,
            // answered with 38.
            Dialogs.Answer(() => Scan(form, "%tg%C-01-0001/A", "1000"), Dialogs.Quantity(38));
            DataRow counted = Selected(form);
            // An item-and-serial scan in a bin not yet on the sheet adds a line at quantity 1 with
            // no prompt, since no handler is passed; 3000SN0103 is read as item 3000 with serial
            // SN0103.
            Dialogs.Answer(() => Scan(form, "C-02-0001", "3000SN0103"));
            DataRow added = Selected(form);
            Assert.Equal("7 38 C-01-0001 | 3000 SN0103 1 C-02-0001", NavTable.GetTag(counted) + " " + NavTable.GetQuantity(counted) + " " + NavTable.GetBin(counted)
                + " | " + NavTable.GetItem(added) + " " + NavTable.GetSerial(added) + " " + NavTable.GetQuantity(added) + " " + NavTable.GetBin(added));

            // The menu items act on the selected row, still the added line. After it is deleted
            // and the sheet is refreshed, the page holds only tag 7, and its 38 shows that the
            // count was stored and not just shown.
            Dialogs.Answer(() => Menu(form, "Comment..."), Dialogs.Text("found on floor"));
            Assert.Equal("found on floor", added["Comment"]);
            Dialogs.Answer(() => Menu(form, "Delete Line"), Dialogs.Result(DialogResult.Yes));
            Dialogs.Answer(() => Menu(form, "Refresh"));
            Assert.Equal("CNT-1002 1/1 7", Page(form));
            Assert.Equal(38m, NavTable.GetQuantity(form.DataSetFromNav.LineTable.Rows[0]));
            form.Dispose();
        }

        [Fact]
        public void PostingBooksTheCountedQuantityAndClearsTheSheet()
        {
            StandIn.Start();
            InventoryCountSheetForm form = Open("CNT-1003");
            Dialogs.Answer(() => Scan(form, "C-03-0001", "1000"), Dialogs.Quantity(18));
            // The returned list holds the text of each message shown, in order; the first must
            // report that posting is complete.
            List<string> messages = Dialogs.Answer(() => Menu(form, "Post Sheet"), Dialogs.Result(DialogResult.OK));

            Assert.Contains(resn.inv_count_postingComplete, messages[0]);
            // After posting the page has no tags left, so the tag list after the last space is
            // empty, and the bin now holds the counted 18.
            Assert.Equal("CNT-1003 1/1 ", Page(form));
            Assert.Equal("18", InBin("C-03-0001"));
            form.Dispose();
        }

        [Fact]
        public void APlateScanCountsTheTagsOfThePlateForPosting()
        {
            StandIn.Start();
            InventoryCountSheetForm form = Open("CNT-1004");
            // The quantity before any scan, used later to show that the plate scanned in the wrong
            // bin booked nothing there.
            string other = InBin("C-03-0001");
            // The plate screen that opens is closed, then the refusal is answered with OK; it is
            // checked in the second message.
            List<string> refused = Dialogs.Answer(() => Scan(form, "C-03-0001", "%LP%LP0301"), plate => plate.Close(), Dialogs.Result(DialogResult.OK));
            Assert.Contains("LP0301 is counted in bin C-04-0001, not in bin C-03-0001", refused[1]);
            // One more is put on the plate in its screen: the tag is counted, and posted, at what the plate then holds.
            Dialogs.Answer(() => Scan(form, "C-04-0001", "%LP%LP0301"), plate => plate.BeginInvoke(() =>
                {
                    ((frmLicensePlateDoc)plate).OnBarcodeEntered(plate, "5701000000001");
                    // BeginInvoke defers the item scan and the close until the plate screen is
                    // processing messages.
                    plate.Close();
                }), Dialogs.Quantity(1));
            DataRow tag = form.DataSetFromNav.LineTable.Rows[0];
            // Tag 9 is counted at 13, what the plate holds after the added unit, and is marked
            // Counted.
            Assert.Equal("9 13 True", NavTable.GetTag(tag) + " " + NavTable.GetQuantity(tag) + " " + tag["Counted"]);

            List<string> messages = Dialogs.Answer(() => Menu(form, "Post Sheet"), Dialogs.Result(DialogResult.OK));
            Assert.Contains(resn.inv_count_postingComplete, messages[0]);
            Assert.Equal("CNT-1004 1/1 ", Page(form));
            // C-03-0001 keeps its earlier quantity and C-04-0001 is booked at 13.
            Assert.Equal(new[] { other, "13" }, new[] { InBin("C-03-0001"), InBin("C-04-0001") });
            form.Dispose();
        }

        [Fact]
        public void AnItemOfATagOnAnotherPageOpensThatPage()
        {
            StandIn.Start();
            InventoryCountSheetForm form = Open("CNT-1001");
            // Taken before the scan, so that only the event=30003 requests caused by it are
            // compared.
            int searches = Requests("event=30003");
            // Item 1000 in C-02-0001 is tag 6 on page 2 while page 1 is shown; the scan sends
            // exactly one event=30003 request, moves to page 2 and sets tag 6 to 100.
            Dialogs.Answer(() => Scan(form, "C-02-0001", "1000"), Dialogs.Quantity(100));

            Assert.Equal(searches + 1, Requests("event=30003"));
            Assert.Equal("CNT-1001 2/2 4,5,6", Page(form));
            Assert.Equal(6, NavTable.GetTag(Selected(form)));
            Assert.Equal(100m, NavTable.GetQuantity(Selected(form)));

            // Scanned again while page 2 is shown, the tag is on the page: no further event=30003
            // is sent, and 99 replaces 100 rather than being added to it.
            Dialogs.Answer(() => Scan(form, "C-02-0001", "1000"), Dialogs.Quantity(99));
            Assert.Equal(searches + 1, Requests("event=30003"));
            Assert.Equal(99m, NavTable.GetQuantity(Selected(form)));
            form.Dispose();
        }

        [Fact]
        public void ASerialNumberCountsOneWithoutAPromptAndOnlyOnce()
        {
            StandIn.Start();
            InventoryCountSheetForm form = Open("CNT-1001");
            // The first scan of serial SN0101 counts tag 4 at 1 without a quantity prompt.
            Dialogs.Answer(() => Scan(form, "C-02-0001", "3000SN0101"));
            int updates = Requests("event=30002");
            // The repeated serial sends no event=30002 and leaves the quantity at 1, not 2.
            Dialogs.Answer(() => Scan(form, "C-02-0001", "3000SN0101"));

            Assert.Equal(updates, Requests("event=30002"));
            Assert.Equal("4 SN0101 1", NavTable.GetTag(Selected(form)) + " " + NavTable.GetSerial(Selected(form)) + " " + NavTable.GetQuantity(Selected(form)));
            form.Dispose();
        }

        [Fact]
        public void APageNumberOutsideTheSheetIsRefusedAndClamped()
        {
            StandIn.Start();
            InventoryCountSheetForm form = Open("CNT-1001");
            // Page 5 of a two-page sheet shows the maximum-page message ending in " 2." and lands
            // on page 2; page 0 then shows inv_count_7 and lands on page 1.
            List<string> messages = Dialogs.Answer(() => GoToPage(form, "5"), Dialogs.Result(DialogResult.OK));
            Assert.Contains(resn.inv_count_maxpagenumberis + " 2.", messages[0]);
            Assert.Equal(2, form.CurrentPage);

            messages = Dialogs.Answer(() => GoToPage(form, "0"), Dialogs.Result(DialogResult.OK));
            Assert.Contains(resn.inv_count_7, messages[0]);
            Assert.Equal(1, form.CurrentPage);
            form.Dispose();
        }

        [Fact]
        public void AnotherSheetScannedOnTheSheetScreenOpensThatSheet()
        {
            StandIn.Start();
            InventoryCountSheetForm form = Open("CNT-1001");
            // A %c% scan on the sheet screen reloads the same form with the other sheet, and the
            // last event=30001 request names it.
            Dialogs.Answer(() => Scan(form, "%c%CNT-1002"));

            Assert.Equal("CNT-1002", form.Controls.Find("lblSheetName", true)[0].Text);
            Assert.Contains("sheet_name=CNT-1002", StandIn.Requests().Last(line => line.Contains("event=30001")));
            form.Dispose();
        }

        // The stand-in's stock of item 1000 in the bin.
        static string InBin(string bin)
        {
            // The quantity attribute is returned as text, so callers compare strings such as "18".
            return ErpStandIn.Data.Rows("bincontent").Find(row => row.GetAttribute("bin") == bin && row.GetAttribute("item") == "1000").GetAttribute("quantity");
        }

        /// <summary>
        /// Opens the sheet screen (with the item tracking codes loaded, as at the program's start).
        /// </summary>
        static InventoryCountSheetForm Open(string sheet)
        {
            ItemTrackingCodeManagement.Instance.UpdateItemTracking(true);
            InventoryCountSheetForm form = null;
            Dialogs.Answer(() =>
            {
                // Built and shown inside Dialogs.Answer so that dialogs opened while it loads are
                // answered; form is assigned in the lambda so it can be returned.
                form = new InventoryCountSheetForm(new CountBarcode(sheet));
                form.Show();
                Dialogs.Activate(form);
            });
            return form;
        }

        static void Scan(InventoryCountSheetForm form, params string[] barcodes)
        {
            // Each barcode goes to OnBarcodeEntered with the form as sender, in the order given; a
            // bin followed by an item is how a count is entered.
            foreach (string barcode in barcodes) form.OnBarcodeEntered(form, barcode);
        }

        internal static void Click(Form form, string button)
        {
            ((Button)form.Controls.Find(button, true)[0]).PerformClick();
        }

        internal static void Menu(Form form, string text)
        {
            // Only items one level under the top menus are searched, and First throws when no item
            // has the text.
            form.Menu.MenuItems.Cast<MenuItem>().SelectMany(item => item.MenuItems.Cast<MenuItem>()).First(item => item.Text == text).PerformClick();
        }

        /// <summary>
        /// Types a page number and leaves the box.
        /// </summary>
        static void GoToPage(Form form, string page)
        {
            TextBox box = (TextBox)form.Controls.Find("edtPageNumber", true)[0];
            box.Text = page;
            // OnLostFocus is protected, so it is reached by reflection; this makes the box act on
            // its text without a real focus change.
            typeof(Control).GetMethod("OnLostFocus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
        }

        static DataRow Selected(InventoryCountSheetForm form)
        {
            return DataGridManager.GetSelectedRow((DataGrid)form.Controls.Find("dgCountLines", true)[0]);
        }

        /// <summary>
        /// Sheet, page/pages and the tags of the page shown.
        /// </summary>
        static string Page(InventoryCountSheetForm form)
        {
            // Deleted rows are skipped, since reading a deleted DataRow's fields throws; the
            // result looks like "CNT-1001 2/2 4,5,6", ending in a space when the page is empty.
            return form.Controls.Find("lblSheetName", true)[0].Text + " " + form.CurrentPage + "/" + form.PageCount + " "
                + string.Join(",", form.DataSetFromNav.LineTable.Rows.Cast<DataRow>().Where(row => row.RowState != DataRowState.Deleted).Select(row => NavTable.GetTag(row)));
        }

        static int Requests(string part)
        {
            // The part is matched between tabs so that a value counts only whole: "event=3000"
            // would not match a line with event=30003.
            return StandIn.Requests().Count(line => line.Contains("\t" + part + "\t"));
        }
    }
}
