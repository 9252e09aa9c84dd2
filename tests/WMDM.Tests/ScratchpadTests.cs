/*
 * Drives the scratchpad screen and its ScratchDocument through scans, menu commands and dialogs
 * answered by the shared Dialogs helper, then reads the saved file back to check its entries. Most
 * tests start StandIn first, because transmitting and some scans send requests to it, and the
 * request log is counted before and after to tell how many were sent. The constructor and Dispose
 * delete the file, so each ScratchDocument.normalize call on it starts from no entries. Describe
 * flattens an entry into one space-separated string, so each expected row reads as category, job,
 * bin, barcode, quantity and comment.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.Scratchpad;
using Xunit;

namespace WMDM.Tests
{
    /// <summary>
    /// Scratchpad (X1-X2): scans collected into the file beside the program, then transmitted to the stand-in (1000).
    /// Each test starts and ends without that file.
    /// </summary>
    public class ScratchpadTests : IDisposable
    {
        /// <summary>
        /// Resolved once beside the test assembly; the assertions read this path back after the
        /// screen closes, so they hold only if the screen saves to the same file.
        /// </summary>
        static readonly string ScratchFile = CommonFunctions.GetFileInAssemblyLocation("scratch.xml");

        public ScratchpadTests()
        {
            // File.Delete does not throw when the file is absent, so the first test of a run needs
            // no check.
            File.Delete(ScratchFile);
        }

        public void Dispose()
        {
            File.Delete(ScratchFile);
        }

        [Fact]
        public void ScansAreCollectedByCategoryAndJob()
        {
            StandIn.Start();
            frmScratchpad form = Open();
            // The first item scan comes before any job is chosen, so it brings up one message
            // containing resn.scratch_3 and is answered OK; that scan adds no entry, since no
            // unassigned 1000 line appears in the result.
            Assert.Contains(resn.scratch_3, Dialogs.Answer(() => form.OnBarcodeEntered(form, "1000"), Dialogs.Result(DialogResult.OK))[0]);
            // A document barcode sets category and job and %b% sets the bin, which carries over
            // when %ws% switches to category 0 and job SH0001, so 2000 and 3000 are filed under
            // SH0001 with bin W-01-0001.
            Dialogs.Answer(() => Scan(form, "%po%PO1001", "%b%W-01-0001", "1000", "5701000000001", "%ws%SH0001", "2000", "3000"));
            // The result shows the new quantity 4 landing on the latest scan, 3000.
            Dialogs.Answer(() => CountTests.Click(form, "btnChangeQuantity"), Dialogs.Quantity(4));
            // llblComment is a link label whose OnClick is protected, so it is raised through
            // reflection; the typed text becomes the comment of that same 3000 line.
            Dialogs.Answer(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form.Controls.Find("llblComment", true)[0], new object[] { EventArgs.Empty }),
                Dialogs.Text("damaged box"));
            ((ListView)form.Controls.Find("lvEntries", true)[0]).Items[0].Selected = true;
            // The first list item is the one removed, and the expected rows show it was the 2000
            // line.
            Dialogs.Answer(() => CountTests.Menu(form, "Delete Line"), Dialogs.Result(DialogResult.Yes));
            form.Dispose();

            // Describe joins an empty comment with a trailing space, which is why the first two
            // rows end in one.
            Assert.Equal(new[] { "1 PO1001 W-01-0001 1000 1 ", "1 PO1001 W-01-0001 5701000000001 1 ", "0 SH0001 W-01-0001 3000 4 damaged box" },
                ScratchDocument.normalize(ScratchFile).Entries.Select(Describe));
        }

        [Fact]
        public void TransmittingSendsTheCurrentJobThenAllAndEmptiesTheFile()
        {
            StandIn.Start();
            // The file is filled directly rather than by scans: two category 1 lines of PO2001
            // around one category 0 line of SH2001 with a comment; serialize writes them out for
            // the screen to load.
            ScratchDocument document = ScratchDocument.normalize(ScratchFile);
            document.createEntry(1, "PO2001", "W-01-0001", "1000");
            document.createEntry(0, "SH2001", "", "2000").Comment = "urgent";
            document.createEntry(1, "PO2001", "W-01-0002", "3000");
            document.serialize();
            // The baseline is taken after StandIn starts, so only requests made by this test's
            // transmits are counted later.
            int sent = Requests();

            frmScratchpad form = Open();
            // Scanning the order makes PO2001 the current job, which decides what the first
            // transmit sends.
            Dialogs.Answer(() => form.OnBarcodeEntered(form, "%po%PO2001"));
            // Answering No sends only the current job's entries: both PO2001 lines leave the file
            // and only the SH2001 line stays.
            Dialogs.Answer(() => CountTests.Menu(form, "Transmit"), Dialogs.Result(DialogResult.No));
            Assert.Equal(new[] { "0 SH2001  2000 1 urgent" }, ScratchDocument.normalize(ScratchFile).Entries.Select(Describe));
            // Answering Yes sends all that is left, so in total three event=1000 requests are
            // added (two, then one) and the file ends empty.
            Dialogs.Answer(() => CountTests.Menu(form, "Transmit"), Dialogs.Result(DialogResult.Yes));
            form.Dispose();

            Assert.Empty(ScratchDocument.normalize(ScratchFile).Entries);
            Assert.Equal(sent + 3, Requests());
            // Requests are logged as tab-separated key=value fields, so the tabs on both sides
            // keep each match exact and the comment is shown to travel with its entry.
            Assert.Contains(StandIn.Requests(), line => line.Contains("\tevent=1000\t") && line.Contains("\tjob=SH2001\t") && line.Contains("\tcomment=urgent\t"));
        }

        /// <summary>
        /// Each %a% barcode carries a number after the job that picks the category: 6 gives 3, 3
        /// gives 4, 4 gives 5 and 2 gives 6; %p% with its number gives 2.
        /// </summary>
        [Theory]
        [InlineData("%ws%SH3001", 0, "SH3001")]
        [InlineData("%r%RE3001", 1, "RE3001")]
        [InlineData("%po%PO3001", 1, "PO3001")]
        [InlineData("%p%PR3001 10000", 2, "PR3001")]
        [InlineData("%a%AC3001 6", 3, "AC3001")]
        [InlineData("%a%AC3001 3", 4, "AC3001")]
        [InlineData("%a%AC3001 4", 5, "AC3001")]
        [InlineData("%a%AC3001 2", 6, "AC3001")]
        [InlineData("%c%CNT3001", 7, "CNT3001")]
        public void EachDocumentBarcodeChoosesItsCategoryAndJob(string barcode, int category, string job)
        {
            StandIn.Start();
            frmScratchpad form = Open();
            Dialogs.Answer(() => form.OnBarcodeEntered(form, barcode));
            form.Dispose();

            // Category and Job are read after Dispose; they still hold the values the scan set.
            Assert.Equal(category + " " + job, form.Category + " " + form.Job);
        }

        [Fact]
        public void ASalesOrderTakesAJobOnlyInShippingOrReceiving()
        {
            StandIn.Start();
            frmScratchpad form = Open();
            // With no shipping or receiving category chosen, a sales order is refused with a
            // message containing resn.scratch_5, and the form is left at category 6 with an empty
            // job.
            Assert.Contains(resn.scratch_5, Dialogs.Answer(() => form.OnBarcodeEntered(form, "%s%SO3001"), Dialogs.Result(DialogResult.OK))[0]);
            Assert.Equal("6 ", form.Category + " " + form.Job);
            // Once %ws% has set category 0, the same sales order barcode is taken as the job and
            // the category stays 0.
            Dialogs.Answer(() => Scan(form, "%ws%SH3002", "%s%SO3001"));
            form.Dispose();

            Assert.Equal("0 SO3001", form.Category + " " + form.Job);
        }

        [Fact]
        public void TheJobListOfACategoryHasEachJobOnceInFileOrder()
        {
            // A fresh temporary path means the document starts empty and this test never touches
            // ScratchFile or needs StandIn.
            ScratchDocument document = ScratchDocument.normalize(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml"));
            document.createEntry(1, "PO4001", "", "1000");
            document.createEntry(0, "SH4001", "", "1000");
            document.createEntry(1, "po4001", "", "2000");
            document.createEntry(1, "PO4002", "", "3000");

            // po4001 is not listed as a third job, so jobs compare without regard to case and the
            // first spelling met in the file is kept.
            Assert.Equal(new object[] { "PO4001", "PO4002" }, document.getJobListByCategory(1).ToArray());
            Assert.Equal(new object[] { "SH4001" }, document.getJobListByCategory(0).ToArray());
            // A category with no entries gives an empty list rather than null.
            Assert.Empty(document.getJobListByCategory(5));
        }

        [Fact]
        public void ARefusedEntryStopsTheSendAndStaysWithTheUnsentOnes()
        {
            StandIn.Start();
            string file = Path.Combine(StandIn.Folder, "scratch-refused.xml");
            ScratchDocument document = ScratchDocument.normalize(file);
            document.createEntry(6, "JOB5001", "", "1000");
            // This middle entry has an empty barcode and is the one send refuses.
            document.createEntry(6, "JOB5001", "", "");
            document.createEntry(6, "JOB5001", "", "2000");
            document.serialize();

            Exception refusal = Assert.ThrowsAny<Exception>(() => new ScratchDataManager().send(document));

            Assert.Contains("has no barcode", refusal.Message);
            // The first entry was sent and dropped from the file, while the refused entry and the
            // one after it stay, so entries leave the file one by one as they are sent and sending
            // stops at the first refusal.
            Assert.Equal(new[] { "6 JOB5001   1 ", "6 JOB5001  2000 1 " }, ScratchDocument.normalize(file).Entries.Select(Describe));
        }

        static frmScratchpad Open()
        {
            frmScratchpad form = null;
            // The form is built and shown inside Dialogs.Answer so that any dialog it opens on
            // start is answered instead of blocking; Activate brings it to the front for the scans
            // that follow.
            Dialogs.Answer(() =>
            {
                form = new frmScratchpad();
                form.Show();
                Dialogs.Activate(form);
            });
            return form;
        }

        static void Scan(frmScratchpad form, params string[] barcodes)
        {
            foreach (string barcode in barcodes) form.OnBarcodeEntered(form, barcode);
        }

        static string Describe(ScratchEntry entry)
        {
            return entry.Category + " " + entry.Job + " " + entry.Bin + " " + entry.BarcodeData + " " + entry.Quantity + " " + entry.Comment;
        }

        static int Requests()
        {
            // Only event=1000 requests count, so other traffic logged by StandIn does not change
            // the totals.
            return StandIn.Requests().Count(line => line.Contains("\tevent=1000\t"));
        }
    }
}
