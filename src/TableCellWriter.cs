/*
 * Bundles a sheet, a table and a workbook context, each passed to an Assign overload chosen by its
 * type.
 */
using CaldeMex.Xlsx.LowLayer.DOM;

internal sealed partial class TableCellWriter
{
    private Table _table;
    private Sheet _sheet;
    private WorkbookContext _context;

    public TableCellWriter(Sheet sheet, Table table, WorkbookContext context)
    {
        Assign(table);
        Assign(sheet);
        Assign(context);
    }
}
