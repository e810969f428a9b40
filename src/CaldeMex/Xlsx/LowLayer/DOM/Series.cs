/*
 * Reads one chart series element, turns its name, category and value formulas into cell points,
 * and writes them back on Save. The constructor parses the formulas. Match, given a table's area,
 * swaps each formula held in the string fields for the name of the table column it points into.
 * Extend then looks those names up in a possibly changed table and rebuilds the points to span
 * that column's data rows. When only a column's InternalName matches, Extend replaces the series
 * with one clone per matching column, in both the chart's Series list and the XML.
 */
using System.Linq;
using System.Xml;

namespace CaldeMex.Xlsx.LowLayer.DOM
{
    public class Series
    {
        /// <summary>
        /// Used by Extend to insert clones into the chart's Series list and to remove this series
        /// from it.
        /// </summary>
        private Chart _parentChart;
        private XmlNode _internalNode;
        /// <summary>
        /// Null until Match finds AxisLabelReference in the table's header row; after that it holds
        /// a column name.
        /// </summary>
        private string _nameFromReference;
        /// <summary>
        /// These two fields first hold the raw c:f text and, after a successful Match, a table
        /// column name that Extend looks up.
        /// </summary>
        private string _categoriesFromFormula;
        private string _valuesFromFormula;

        public Series(XmlNode node, Chart parentChart)
        {
            _parentChart = parentChart;

            // Each series reads its own children, so several series keep their own formulas.
            var catNode = node.SelectSingleNode("c:cat", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument));
            var valNode = node.SelectSingleNode("c:val", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument));
            var nameNode = node.SelectSingleNode("c:tx", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument));
            // Id is read from the series' idx value.
            Id = int.Parse(node.SelectSingleNode("c:idx", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument)).Attributes["val"].Value);

            if (nameNode != null)
            {
                AxisLabelReference = XlsxPoint.Parse(nameNode.SelectSingleNode(".//c:f", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument)).InnerText);
            }
            if (catNode != null)
            {
                _categoriesFromFormula = catNode.SelectSingleNode(".//c:f", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument)).InnerText;
                // A formula without ':' yields one part, so First and Last parse the same cell.
                var fSplit = _categoriesFromFormula.Split(':');

                CategoriesFrom = XlsxPoint.Parse(fSplit.First());
                CategoriesTo = XlsxPoint.Parse(fSplit.Last());
                // The To end's sheet is cleared, so only CategoriesFrom carries a sheet, as Extend
                // also builds it.
                CategoriesTo = CategoriesTo.SetSheet(string.Empty);
            }
            if (valNode != null)
            {
                _valuesFromFormula = valNode.SelectSingleNode(".//c:f", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument)).InnerText;
                var fSplit = _valuesFromFormula.Split(':');

                ValuesFrom = XlsxPoint.Parse(fSplit.First());
                ValuesTo = XlsxPoint.Parse(fSplit.Last());
                ValuesTo = ValuesTo.SetSheet(string.Empty);

            }
            _internalNode = node;
        }

        public int Id { get; set; }

        /// <summary>
        /// Tests each parsed reference against the area from left to right and, for each one
        /// inside, records by name the table column it falls in. The label is tested against an
        /// area that starts one row above left, the header row. The column index is the offset from
        /// left: with left in column 2 and CategoriesFrom in column 4, the name comes from
        /// Columns[2]. Returns true if any of the three matched.
        /// </summary>
        public bool Match(Table table, XlsxPoint left, XlsxPoint right)
        {
            var isMatch = false;

            if (Match(AxisLabelReference, left.MoveDown(-1), right))
            {
                _nameFromReference = table.Columns[AxisLabelReference.Column-left.Column].Name;
                isMatch = true;
            }
            if (Match(CategoriesFrom, left, right))
            {
                _categoriesFromFormula = table.Columns[CategoriesFrom.Column - left.Column].Name;
                isMatch = true;
            }
            if (Match(ValuesFrom, left, right))
            {
                _valuesFromFormula = table.Columns[ValuesFrom.Column - left.Column].Name;
                isMatch = true;
            }
            return isMatch;
        }

        /// <summary>
        /// Inclusive test, so a point on any edge of the rectangle counts as inside.
        /// </summary>
        private bool Match(XlsxPoint reference, XlsxPoint left, XlsxPoint right)
        {
            return reference.Row >= left.Row
                && (reference.Row <= right.Row)
                && (reference.Column >= left.Column)
                && (reference.Column <= right.Column);
        }

        /// <summary>
        /// Rebuilds the points from the column names stored by Match; a name not found leaves that
        /// point unchanged. Each range starts one row below the table's top row and ends at
        /// BottomRight moved up by TotalsRowsCount: with TopLeft row 0, BottomRight row 10 and one
        /// totals row, From is row 1 and To is row 9.
        /// </summary>
        public void Extend(Table table, bool allowUsingExpandedNames)
        {
            if (table.Columns.Any(c => c.Name == _categoriesFromFormula))
            {
                var columnIndex = table.Columns.FindIndex(c => c.Name == _categoriesFromFormula);
                // The column is TopLeft's column plus the name's position in Columns, so Columns
                // must follow sheet order.
                var trueColumn = table.TopLeft.MoveRight(columnIndex);

                var from = trueColumn.MoveDown(1);
                CategoriesFrom = new XlsxPoint
                {
                    Column = from.Column,
                    ColumnFixed = true,
                    Row = from.Row,
                    RowFixed = true,
                    Sheet = CategoriesFrom.Sheet
                };

                var to = table.BottomRight.MoveDown(-table.TotalsRowsCount);
                CategoriesTo = new XlsxPoint
                {
                    Column = from.Column,
                    ColumnFixed = true,
                    Row = to.Row,
                    RowFixed = true
                };
            }
            if (table.Columns.Any(c => c.Name == _nameFromReference))
            {
                var columnIndex = table.Columns.FindIndex(c => c.Name == _nameFromReference);
                var trueColumn = table.TopLeft.MoveRight(columnIndex);
                // The label points at the header cell itself, on TopLeft's row.
                AxisLabelReference = new XlsxPoint
                {
                    Column = trueColumn.Column,
                    ColumnFixed = true,
                    Row = trueColumn.Row,
                    RowFixed = true,
                    Sheet = AxisLabelReference.Sheet
                };
            }
            if (table.Columns.Any(c => c.Name == _valuesFromFormula))
            {
                var columnIndex = table.Columns.FindIndex(c => c.Name == _valuesFromFormula);
                var trueColumn = table.TopLeft.MoveRight(columnIndex);

                var from = trueColumn.MoveDown(1);
                ValuesFrom = new XlsxPoint
                {
                    Column = from.Column,
                    ColumnFixed = true,
                    Row = from.Row,
                    RowFixed = true,
                    Sheet = ValuesFrom.Sheet
                };

                var to = table.BottomRight.MoveDown(-table.TotalsRowsCount);
                ValuesTo = new XlsxPoint
                {
                    Column = from.Column,
                    ColumnFixed = true,
                    Row = to.Row,
                    RowFixed = true
                };
            }
            else if (table.Columns.Any(c => c.InternalName == _valuesFromFormula) && allowUsingExpandedNames)
            {
                // Reached only with allowUsingExpandedNames, when no column Name equals the stored
                // name but some InternalName does, as for columns renamed after loading. One clone
                // of this series is made for each such column.
                var parentNode = _internalNode.ParentNode;
                // currentIndex plus the running index puts each clone right after the one before
                // it, so the clones keep column order.
                var currentIndex = _parentChart.Series.IndexOf(this);
                var index = 1;
                XmlNode currentXmlNode = _internalNode;
                foreach (var col in table.Columns.Where(c => c.InternalName == _valuesFromFormula))
                {
                    var tempseries = CloneSeries();

                    // When the label came from the same column as the values, the label is renamed
                    // too, so each clone is labelled by its own column.
                    if (tempseries._nameFromReference == tempseries._valuesFromFormula)
                    {
                        tempseries._nameFromReference = col.Name;
                    }
                    tempseries._valuesFromFormula = col.Name;

                    // The clone's values name now equals an existing column Name, so this nested
                    // call takes the first branch and does not expand again.
                    tempseries.Extend(table, true);
                    _parentChart.Series.Insert(currentIndex + index, tempseries);
                    parentNode.InsertAfter(tempseries._internalNode, currentXmlNode);
                    currentXmlNode = tempseries._internalNode;
                    index++;
                }
                // The original is removed only after the loop, because the clones were placed
                // relative to its node and list position.
                _internalNode.ParentNode.RemoveChild(_internalNode);
                _parentChart.Series.Remove(this);
            }
        }

        internal Series CloneSeries()
        {
            // MemberwiseClone copies fields shallowly, so the clone shares the parent chart. The
            // node is deep-cloned separately, so edits to the clone do not reach this series'
            // element.
            var newSeries = this.MemberwiseClone() as Series;
            newSeries._internalNode = this._internalNode.Clone();
            return newSeries;
        }

        /// <summary>
        /// Writes Id into idx, then writes the points back as formulas. The
        /// ranges are joined as From:To.
        /// </summary>
        public void Save()
        {
            var node = _internalNode;
            var xNameNode = node.SelectSingleNode("c:tx", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument));
            var xCatNode = node.SelectSingleNode("c:cat", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument));
            var xValNode = node.SelectSingleNode("c:val", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument));
            node.SelectSingleNode("c:idx", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument)).Attributes["val"].Value = Id.ToString();

            if (xNameNode != null)
            {
                xNameNode.SelectSingleNode(".//c:f", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument)).InnerText = AxisLabelReference.ToXlsxString();
            }
            if (xCatNode != null)
            {
                xCatNode.SelectSingleNode(".//c:f", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument)).InnerText = $"{CategoriesFrom.ToXlsxString()}:{CategoriesTo.ToXlsxString()}";
            }
            if (xValNode != null)
            {
                xValNode.SelectSingleNode(".//c:f", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument)).InnerText = $"{ValuesFrom.ToXlsxString()}:{ValuesTo.ToXlsxString()}";
            }
        }

        internal XmlNode GetNode()
        {
            return _internalNode;
        }

        public void Extend(Table table)
        {
            Extend(table, true);
        }

        /// <summary>
        /// The number of value points the range covers now.
        /// </summary>
        public int GetCount()
        {
            // With ValuesFrom row 1 and ValuesTo row 9 this gives 9.
            return ValuesTo.Row - ValuesFrom.Row + 1;
        }

        public void SetCount(int count)
        {
            // Sets every ptCount under the series, in the category and value caches alike, and
            // leaves the cached points as they are.
            foreach (XmlNode ptCount in _internalNode.SelectNodes(".//c:ptCount", XmlNamespaces.CreateNamespaceManager(_internalNode.OwnerDocument)))
            {
                ptCount.Attributes["val"].Value = count.ToString();
            }
        }

        public XlsxPoint AxisLabelReference { get; set; }

        public XlsxPoint CategoriesFrom { get; set; }

        public XlsxPoint CategoriesTo { get; set; }

        public XlsxPoint ValuesFrom { get; set; }

        public XlsxPoint ValuesTo { get; set; }
    }
}
