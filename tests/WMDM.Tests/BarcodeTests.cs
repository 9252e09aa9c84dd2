using SOLRIFEN.WMDM.Common.Barcode;
using Xunit;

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
