/*
 * Plain holder for a reference to a cell: a sheet name, an XlsxPoint coordinate and two flags,
 * RowBind and ColBind. Every property is a direct get and set with no checks, and a new instance
 * starts with a null name and both flags false.
 */
namespace CaldeMex.Xlsx.LowLayer.DOM
{
    public class CellReference
    {
        string sheetName;

        XlsxPoint coordinate;

        bool rowBind;

        bool colBind;

        public CellReference()
        {
        }

        public string SheetName
        {
            get
            {
                return this.sheetName;
            }
            set
            {
                this.sheetName = value;
            }
        }

        public XlsxPoint Coordinate
        {
            get
            {
                return this.coordinate;
            }
            set
            {
                this.coordinate = value;
            }
        }

        public bool RowBind
        {
            get { return this.rowBind; }
            set { this.rowBind = value; }
        }

        public bool ColBind
        {
            get { return this.colBind; }
            set { this.colBind = value; }
        }

    }
}
