using CaldeMex.Xlsx;
using CaldeMex.Xlsx.Data;

// Fills the template named by the first argument in place.
DocumentDataSource data = new DocumentDataSource();
data["TITLE"] = "Orders this week";
data["ORDERS"] = new TableDataItem(new[]
{
    new { Product = "Tea", Quantity = 12 },
    new { Product = "Coffee", Quantity = 7 },
    new { Product = "Cocoa", Quantity = 3 }
});
XlsxRenderer.RenderDocument(args[0], data);
