/*
 * Internal enum listing three units of measure: Cm, Emu and Inch.
 */
namespace CaldeMex.Xlsx.Data
{
    internal enum Unit
    {
        Cm, Emu, Inch
    }
}
