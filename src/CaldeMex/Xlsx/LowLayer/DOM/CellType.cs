/*
 * Seven kinds of cell content, from String through Date and Time to Other.
 */
namespace CaldeMex.Xlsx.LowLayer.DOM
{
    public enum CellType
    {
        String,
        Scalar,
        Formula,
        Date,
        Time,
        DateTime,
        Other
    }
}
