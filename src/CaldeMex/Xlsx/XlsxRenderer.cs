/*
 * Fills an xlsx file in place from a data source. It opens the package and loads the shared
 * strings, the workbook relationship lookup, the sheet ids and each part under one resolved path
 * prefix, wrapped as a Chart. It then processes each sheet in turn and saves it. After one part is
 * deleted, the shared strings are saved last, and the package is written when the using block
 * closes it.
 */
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
            using (var package = Package.Open(xlsxFile))
            {
                var sharedString = new SharedStringManager(package, ResourceStringLoader.ResolveString(2092928951));
                var workbookRelationships = new StringLookup(package, ResourceStringLoader.ResolveString(2092928939));
                var sheetIds = Sheet.GetSheetIds(package, ResourceStringLoader.ResolveString(2092929013));

                var chartCollection = package.GetParts()
                    .Where(i => i.Uri.ToString().StartsWith(ResourceStringLoader.ResolveString(2092928986)))
                    .Select(j => new Chart(j.Uri.ToString(), package))
                    .ToList();

                foreach (var sheetId in sheetIds)
                {
                    var sheetDom = new Sheet(package, workbookRelationships.Lookup(sheetId));
                    // Two separate contexts are built over the same source, strings and package:
                    // this one is for RenderCell, and the next is for the processor.
                    var sheetProcessState = new SheetWriterContext(new WorkbookContext(dataSource, sharedString, package));

                    var sheetProcessor = new HighLayer.SheetProcessor(sheetDom);
                    sheetProcessor.SetCharts(chartCollection);
                    sheetProcessor.SetWorkbookRelationships(workbookRelationships);
                    sheetProcessor.SetDataContext(new WorkbookContext(dataSource, sharedString, package));
                    sheetProcessor.ProcessSheet();
                    var parameters = sheetProcessor.GetParametersMap();

                    // Renders each parameter the processor collected before the sheet is saved.
                    parameters.ForEach(i => RenderCell(sheetProcessState, i));

                    sheetDom.Save(package, workbookRelationships.Lookup(sheetId));
                }

                package.DeletePart(new Uri(ResourceStringLoader.ResolveString(2092928994), UriKind.Relative));
                // Saved after every sheet, so strings added on any sheet are written.
                sharedString.Save(package, ResourceStringLoader.ResolveString(2092928951));
            }
        }
    }
}
