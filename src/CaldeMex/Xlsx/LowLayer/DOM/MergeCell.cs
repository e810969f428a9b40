/*
 * Plain holder for a merged cell range given by two XlsxPoint corners, From and To, each read and
 * written directly with no checks or ordering between them.
 */
using System.Linq;

namespace CaldeMex.Xlsx.LowLayer.DOM
{
    public class MergeCell
    {
        XlsxPoint from;
        XlsxPoint to;

        public MergeCell()
        {
        }

        public XlsxPoint From
        {
            get
            {
                return this.from;
            }
            set
            {
                this.from = value;
            }
        }

        public XlsxPoint To
        {
            get
            {
                return this.to;
            }
            set
            {
                this.to = value;
            }
        }
    }
}
