/*
 * Block bounds as current and previous top-left and bottom-right corner cells, all settable.
 */
using CaldeMex.Xlsx.LowLayer.DOM;

namespace CaldeMex.Xlsx.HighLayer
{
    public interface IBlock
    {
        XlsxPoint TopLeft { get; set; }
        XlsxPoint BottomRight { get; set; }
        XlsxPoint OldTopLeft { get; set; }
        XlsxPoint OldBottomRight { get; set; }
    }
}
