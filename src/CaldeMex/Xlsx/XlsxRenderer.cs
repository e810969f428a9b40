using System;
using System.IO.Packaging;
using System.Linq;
using CaldeMex.Xlsx.LowLayer;
using CaldeMex.Xlsx.LowLayer.DOM;

namespace CaldeMex.Xlsx
{
    public partial class XlsxRenderer
    {
        public static void RenderDocument(string xlsxFile, Data.DocumentDataSource dataSource)
        {
            // Everything runs inside one open package. Parts are written back as each sheet
            // finishes, and the package is flushed on dispose.
            using (var package = Package.Open(xlsxFile))
            {
                var sharedString = new SharedStringManager(package, ResourceStringLoader.ResolveString(2092928951));
                var workbookDom = new StringLookup(package, ResourceStringLoader.ResolveString(2092928939));
                var relationShipObject = Sheet.GetSheetIds(package, ResourceStringLoader.ResolveString(2092929013));

                // The chart list is built once and shared by all sheets.
                var chartCollection = package.GetParts()
                    .Where(i => i.Uri.ToString().StartsWith(ResourceStringLoader.ResolveString(2092928986)))
                    .Select(j => new Chart(j.Uri.ToString(), package))
                    .ToList();

                foreach (var sheetInfo in relationShipObject)
                {
                    var sheetDom = new Sheet(package, workbookDom.Lookup(sheetInfo));
                    // This context and the processor's data context are separate instances over
                    // the same data source and string table.
                    var sheetProcessState = new SheetWriterContext(new WorkbookContext(dataSource, sharedString, package));

                    var sheetProcessor = new HighLayer.SheetProcessor(sheetDom);
                    sheetProcessor.SetCharts(chartCollection);
                    sheetProcessor.SetOptions(workbookDom);
                    sheetProcessor.SetDataContext(new WorkbookContext(dataSource, sharedString, package));
                    sheetProcessor.ProcessSheet();
                    var table = sheetProcessor.GetParametersMap();

                    // Writes every evaluated parameter into its cell before the sheet part is
                    // saved.
                    table.ForEach(i => RenderCell(sheetProcessState, i));

                    sheetDom.Save(package, workbookDom.Lookup(sheetInfo));
                }

                package.DeletePart(new Uri(ResourceStringLoader.ResolveString(2092928994), UriKind.Relative));
                // Saved last so strings added while rendering every sheet are included.
                sharedString.Save(package, ResourceStringLoader.ResolveString(2092928951));
            }
        }
    }
}
