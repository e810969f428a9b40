/*
 * Stores the given sheet in _sheet, replacing any earlier one.
 */
using CaldeMex.Xlsx.LowLayer.DOM;

internal sealed partial class SheetDimensions
{
    public void SetSheet(Sheet sheet)
    {
        _sheet = sheet;
    }
}
