using CaldeMex.Xlsx;
using CaldeMex.Xlsx.Data;
using CaldeMex.Xlsx.HighLayer;
using CaldeMex.Xlsx.LowLayer.DOM;

internal sealed partial class TableCellWriter
{
    private void Assign(Table table)
    {
        _table = table;
    }

    private void Assign(Sheet sheet)
    {
        _sheet = sheet;
    }

    private void Assign(WorkbookContext context)
    {
        _context = context;
    }

    /// <summary>
    /// The row under the header is the template: a copy of it is inserted for each data row after
    /// the first, then data row i fills the placeholder cells of row template + i.
    /// </summary>
    public void Extend(TableDataItem data)
    {
        int templateRow = _table.TopLeft.Row + 1;
        for (int i = 1; i < data.Rows.Count; i++)
        {
            _sheet.InsertNewRowAt(_sheet[templateRow].Clone(), templateRow + i, true);
        }

        for (int i = 0; i < data.Rows.Count; i++)
        {
            SheetWriterContext rowContext = new SheetWriterContext(_context, data.Rows[i]);
            for (int col = _table.TopLeft.Column; col <= _table.BottomRight.Column; col++)
            {
                Cell cell = _sheet[templateRow + i, col];
                if (cell != null && cell.Type == CellType.String)
                {
                    XlsxRenderer.RenderCell(rowContext, new TableCoordinate() { Row = templateRow + i, Column = col, Cell = cell });
                }
            }
        }
    }
}
