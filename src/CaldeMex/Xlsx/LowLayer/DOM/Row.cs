using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace CaldeMex.Xlsx.LowLayer.DOM
{
    /// <summary>
    /// Row of sheet
    /// </summary>
    public class Row
    {
        int index;

        List<Cell> cells;

        XmlNode node;

        /// <summary>
        /// Creates sheet row based on inner XML <paramref name="node"/>
        /// Parse node to create cells of sheet
        /// </summary>
        /// <param name="node">Inner XML-node</param>
        public Row(XmlNode node)
        {
            this.node = node;
            this.Cells = node
                .SelectNodes("XLSX:c", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument))
                .Cast<XmlNode>().Select(n => new Cell(n))
                .ToList();

            // The "r" attribute is 1-based; Index is 0-based, so r="3" gives Index 2.
            this.Index = int.Parse(node.Attributes["r"].Value) - 1;
        }

        /// <summary>
        /// Row index of current row in table. Updates all cells
        /// </summary>
        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                // Setting Index moves every cell to the new row and rewrites their "r" attributes,
                // so cells follow the row.
                this.node.Attributes["r"].Value = (value + 1).ToString();
                foreach (Cell cell in this.Cells)
                {
                    cell.Point = new XlsxPoint() { Column = cell.Point.Column, Row = value };
                }
                this.index = value;
            }
        }

        /// <summary>
        /// Create deep copy of current object
        /// </summary>
        /// <returns>Copy of current object</returns>
        public Row Clone()
        {
            // The copy is built from a deep-cloned node, so its cells are parsed anew rather than
            // shared.
            return new Row(this.node.CloneNode(true));
        }

        /// <summary>
        /// Cell collection indexator
        /// </summary>
        /// <param name="col">Cell index</param>
        /// <returns><see cref="Cell"/> with specified index</returns>
        public Cell this[int col]
        {
            get
            {
                // Bounds come from the "spans" attribute; with no "spans" both bounds are -1, and
                // any index of 0 or more is looked up.
                if (col < SpanFrom)
                {
                    throw new IndexOutOfRangeException("Collection out of range");
                }
                if (col > SpanTo && SpanTo != -1)
                {
                    throw new IndexOutOfRangeException("Collection out of range");
                }
                // Returns null for a column inside the span that has no cell element.
                return this.Cells.FirstOrDefault(c => c.Point.Column == col);
            }
        }

        /// <summary>
        /// Creates copy of specified <see cref="Cell"/>, shifts <see cref="XlsxPoint"/> of all cells in current row to right and inserts created cell as copy of current
        /// </summary>
        /// <param name="cell">Cell to copy and shift</param>
        /// <returns>Copy of <paramref name="cell"/> cell</returns>
        public Cell CopyAndAdd(Cell cell)
        {
            Cell newCell = cell.Clone();
            // The copy goes one column to the right, and every later cell moves right by one so
            // columns stay unique.
            newCell.Point = newCell.Point.MoveRight(1);

            for (int i = this.Cells.IndexOf(cell) + 1; i < this.Cells.Count; i++)
            {
                this.Cells[i].Point = this.Cells[i].Point.MoveRight(1);
            }
            // Insertion in the list and in the XML happens after the same cell, so both keep the
            // same order.
            this.Cells.Insert(this.Cells.IndexOf(cell) + 1, newCell);
            this.node.InsertAfter(newCell.GetNode(), cell.GetNode());
            // Growing the span keeps the indexer able to reach the new last cell; without "spans"
            // this does nothing.
            this.SpanTo += 1;
            return newCell;
        }

        /// <summary>
        /// Collection of row cells
        /// </summary>
        public List<Cell> Cells
        {
            get { return this.cells; }
            set { this.cells = value; }
        }

        /// <summary>
        /// First cell index of row
        /// </summary>
        public int SpanFrom
        {
            get
            {
                if (this.node.Attributes["spans"] != null)
                {
                    string span = this.node.Attributes["spans"].Value;

                    // "spans" has the form "from:to", 1-based; "2:5" gives SpanFrom 1 and SpanTo
                    // 4.
                    return int.Parse(span.Split(':')[0]) - 1;
                }
                return -1;
            }
            set
            {
                if (this.node.Attributes["spans"] != null)
                {
                    this.node.Attributes["spans"].Value = String.Format("{0}:{1}", value + 1, this.SpanTo + 1);
                }
            }
        }

        /// <summary>
        /// Last cell index of row
        /// </summary>
        public int SpanTo
        {
            get
            {
                if (this.node.Attributes["spans"] != null)
                {
                    string span = this.node.Attributes["spans"].Value;

                    return int.Parse(span.Split(':')[1]) - 1;
                }
                return -1;
            }
            set
            {
                if (this.node.Attributes["spans"] != null)
                {
                    this.node.Attributes["spans"].Value = String.Format("{0}:{1}", this.SpanFrom + 1, value + 1);
                }
            }
        }

        internal XmlNode GetNode()
        {
            return this.node;
        }

        internal void SetNode(XmlNode value)
        {
            this.node = value;
        }

        /// <summary>
        /// Removes specified <see cref="Cell"/> and shifts other cells
        /// </summary>
        /// <param name="cell">Cell to remove</param>
        public void RemoveCell(Cell cell)
        {
            for (int i = this.Cells.IndexOf(cell) + 1; i < this.Cells.Count; i++)
            {
                // Later cells move one column left to close the gap; this must run before the cell
                // is removed, while IndexOf can still find it.
                this.Cells[i].Point = this.Cells[i].Point.MoveRight(-1);
            }
            this.Cells.Remove(cell);
            this.node.RemoveChild(cell.GetNode());
            this.SpanTo -= 1;
        }

        public override string ToString()
        {
            return String.Format("Row {0}, {1}-{2}", Index, SpanFrom, SpanTo);
        }
    }
}
