/*
 * Copies a sheet's width into Size.Column and its height into Size.Row, then keeps the sheet
 * through SetSheet.
 */
using System.Collections.Generic;
using CaldeMex.Xlsx.LowLayer.DOM;

internal sealed partial class SheetDimensions
{
    public XlsxPoint Size;
    private Sheet _sheet;
    private List<Table> _tables;

    public SheetDimensions(Sheet sheet)
    {
        Size.Column = sheet.Width;
        Size.Row = sheet.Height;
        SetSheet(sheet);
    }
}
