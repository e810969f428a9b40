/*
 * Holds a located data item: the cell with its row and column, the parsed name, and a size in rows
 * and columns. SheetProcessor sets Width and Height to 1 when the name is not a table or is an
 * empty one. Otherwise it uses the table's row count and the key count of its first row.
 */
using CaldeMex.Xlsx.LowLayer.DOM;
using CaldeMex.Xlsx.Data;

namespace CaldeMex.Xlsx.HighLayer
{
    public class TableCoordinate
    {
        int row;
        int column;
        int width;
        int height;
        Cell cell;
        DataItemName name;

        public int Row
        {
            get { return this.row; }
            set { this.row = value; }
        }

        public int Column
        {
            get { return this.column; }
            set { this.column = value; }
        }

        public int Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        public int Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        public Cell Cell
        {
            get { return this.cell; }
            set { this.cell = value; }
        }

        public DataItemName Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
    }
}
