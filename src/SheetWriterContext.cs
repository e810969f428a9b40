/*
 * Gathers the workbook context, that workbook's shared strings and a data source, which is either
 * given or taken from the workbook's current source. Each of these is passed to an Assign overload
 * chosen by its type.
 */
using CaldeMex.Xlsx.Data;
using CaldeMex.Xlsx.LowLayer;

internal sealed partial class SheetWriterContext
{
    private DocumentDataSource _dataSource;
    private SharedStringManager _sharedStrings;
    private WorkbookContext _workbook;

    public SheetWriterContext(WorkbookContext workbook)
    {
        Assign(workbook);
        Assign(workbook.GetSharedStrings());
        Assign(GetWorkbook().GetCurrentSource());
    }

    public SheetWriterContext(WorkbookContext workbook, DocumentDataSource dataSource)
    {
        Assign(workbook);
        Assign(workbook.GetSharedStrings());
        Assign(dataSource);
    }
}
