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
            Barcode barcode = BarcodeFactory.getBarcode("%po%PO-1001", false);

            PurchaseBarcode purchase = Assert.IsType<PurchaseBarcode>(barcode);
            Assert.Equal("PO-1001", purchase.PurchaseNumber);
        }
    }
}
