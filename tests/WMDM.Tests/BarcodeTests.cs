/*
 * Checks how BarcodeFactory.getBarcode turns a raw scan into a typed barcode: a %prefix% picks the
 * class and the text after it fills that class's fields. A scan without a prefix is not read from
 * its text alone, which is why only that test calls StandIn.Start first.
 */
using System;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using Xunit;

// The program's settings and data managers are process-wide singletons, as on the device: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WMDM.Tests
{
    public class BarcodeTests
    {
        [Fact]
        public void PurchaseOrderScanBecomesPurchaseBarcode()
        {
            // The text after the second percent sign becomes the purchase number; every call here
            // passes false as the second argument.
            Barcode barcode = BarcodeFactory.getBarcode("%po%PO-1001", false);

            PurchaseBarcode purchase = Assert.IsType<PurchaseBarcode>(barcode);
            Assert.Equal("PO-1001", purchase.PurchaseNumber);
        }

        /// <summary>
        /// Prefixes are matched as written: "%r%" and "%WR%" both give a ReceiptBarcode, "%s%" and
        /// "%so%" a SalesBarcode, while "%lp%" and "%lpt%" give different kinds, so the longer
        /// prefix is not read as the shorter one.
        /// </summary>
        [Theory]
        [InlineData("%b%W-01-0001", typeof(BinBarcode))]
        [InlineData("%a%PICK-0001 2", typeof(ActivityBarcode))]
        [InlineData("%c%CNT-1", typeof(CountBarcode))]
        [InlineData("%p%RPO-1 10000", typeof(ProductionBarcode))]
        [InlineData("%r%RE-1", typeof(ReceiptBarcode))]
        [InlineData("%WR%RE-1", typeof(ReceiptBarcode))]
        [InlineData("%t%TO-1", typeof(TransferBarcode))]
        [InlineData("%s%SO-1", typeof(SalesBarcode))]
        [InlineData("%so%SO-1", typeof(SalesBarcode))]
        [InlineData("%ws%SH-1", typeof(ShipmentBarcode))]
        [InlineData("%tg%TAG-1", typeof(TagBarcode))]
        [InlineData("%lp%LP-1", typeof(LPBarcode))]
        [InlineData("%lpt%TPL-1", typeof(LPTemplateBarcode))]
        [InlineData("%config%company=CRONUS", typeof(ConfigurationBarcode))]
        public void PrefixChoosesTheKindOfBarcode(string scan, Type kind)
        {
            Assert.IsType(kind, BarcodeFactory.getBarcode(scan, false));
        }

        [Fact]
        public void BadgeScanSplitsNameAndPassword()
        {
            // The text after the prefix is split at the space: the part before it is the name, the
            // rest the password.
            BadgeBarcode badge = Assert.IsType<BadgeBarcode>(BarcodeFactory.getBarcode("%bg%ADMIN secret", false));

            Assert.Equal("ADMIN", badge.Name);
            Assert.Equal("secret", badge.Password);
        }

        [Fact]
        public void UnprefixedScanIsABinWhenTheServerKnowsItElseAnItem()
        {
            StandIn.Start();

            // W-01-0001 comes back as a bin with that number, while the 13-digit scan becomes an
            // ItemBarcode whose item number is 1000, not the scanned digits.
            Assert.Equal("W-01-0001", Assert.IsType<BinBarcode>(BarcodeFactory.getBarcode("W-01-0001", false)).BinNumber);
            Assert.Equal("1000", Assert.IsType<ItemBarcode>(BarcodeFactory.getBarcode("5701000000001", false)).ItemNumber);
        }
    }
}
