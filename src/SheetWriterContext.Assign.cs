/*
 * Holds the workbook, shared strings and data source that one sheet writer uses. Each private
 * Assign overload sets one field, and the getters return those fields unchanged. RenderCell reads
 * names through GetDataSource and shared strings through GetWorkbook.
 */
using CaldeMex.Xlsx.Data;
using CaldeMex.Xlsx.LowLayer;

internal sealed partial class SheetWriterContext
{
    private void Assign(WorkbookContext workbook)
    {
        _workbook = workbook;
    }

    private void Assign(SharedStringManager sharedStrings)
    {
        _sharedStrings = sharedStrings;
    }

    private void Assign(DocumentDataSource dataSource)
    {
        _dataSource = dataSource;
    }

    public WorkbookContext GetWorkbook()
    {
        return _workbook;
    }

    public DocumentDataSource GetDataSource()
    {
        return _dataSource;
    }
}
