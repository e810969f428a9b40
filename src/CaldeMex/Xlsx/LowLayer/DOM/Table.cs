/*
 * Holds one table part's XML along with its column list, cell range and totals row count, and
 * writes the XML back to the package on Save. A Table made from an id alone is filled in later by
 * Init, which stores the package and file name that Save needs and parses the ref attribute.
 * CloneAndAdd and RemoveColumn keep the Columns list, the tableColumn elements, their id
 * attributes, the range end and the count attribute in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml;
using CaldeMex.Xlsx.HighLayer;

namespace CaldeMex.Xlsx.LowLayer.DOM
{
    public class Table : IBlock
    {
        private XlsxPoint _bottomRight;
        private string _id;
        private string _dataSourceId;
        private Package _package;
        private string _tableFilename;
        private XmlDocument _internalDocument;
        private XlsxPoint _topLeft;
        private List<TableColumn> _columns;
        private int _totalsRowsCount;
        /// <summary>
        /// These keep the range read by Init; later changes to TopLeft or BottomRight leave them as
        /// they are.
        /// </summary>
        private XlsxPoint _oldTopLeft;
        private XlsxPoint _oldBottomRight;

        internal Table(string tableId)
        {
            Id = tableId;
        }

        internal Table(Package package, string tableUri)
        {
            Init(this, package, tableUri);
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string DataSourceId
        {
            get { return _dataSourceId; }
            set { _dataSourceId = value; }
        }

        internal Package GetPackage()
        {
            return _package;
        }

        internal void SetPackage(Package package)
        {
            _package = package;
        }

        internal string GetTableFilename()
        {
            return _tableFilename;
        }

        internal void SetTableFilename(string tableFilename)
        {
            _tableFilename = tableFilename;
        }

        public static void Init(Table table, Package package, string tableFilename)
        {
            table.SetPackage(package);
            table.SetTableFilename(tableFilename);
            using (var file = package.GetPart(new Uri(tableFilename, UriKind.Relative)).GetStream())
            {
                var tableXml = new XmlDocument();
                tableXml.Load(file);
                table.SetInternalDocument(tableXml);
                table.Columns = tableXml.SelectNodes("//default:table/default:tableColumns/default:tableColumn", XmlNamespaces.CreateNamespaceManager(tableXml)).Cast<XmlNode>()
                        .Select(n => new TableColumn(n))
                        .ToList();

                var xRef = tableXml.SelectSingleNode("//default:table", XmlNamespaces.CreateNamespaceManager(tableXml)).Attributes["ref"].Value;
                // The document must be set before BottomRight, and TopLeft before it too, because
                // the BottomRight setter reads both to rewrite the ref.
                table.OldTopLeft = table.TopLeft = XlsxPoint.Parse(xRef.Split(':').First());
                table.OldBottomRight = table.BottomRight = XlsxPoint.Parse(xRef.Split(':').Last());

                // Without a totalsRowCount attribute TotalsRowsCount stays 0.
                if (tableXml.SelectSingleNode("//default:table", XmlNamespaces.CreateNamespaceManager(tableXml)).Attributes["totalsRowCount"] != null)
                {
                    table.TotalsRowsCount = int.Parse(tableXml.SelectSingleNode("//default:table", XmlNamespaces.CreateNamespaceManager(tableXml))
                        .Attributes["totalsRowCount"].Value);
                }
            }
        }

        internal XmlDocument GetInternalDocument()
        {
            return _internalDocument;
        }

        internal void SetInternalDocument(XmlDocument document)
        {
            _internalDocument = document;
        }

        public XlsxPoint TopLeft
        {
            get { return _topLeft; }
            set { _topLeft = value; }
        }

        public XlsxPoint BottomRight
        {
            get { return _bottomRight; }
            // Writes TopLeft:BottomRight into the ref of both the table and its autoFilter
            // element, so the XML follows each change. TopLeft's setter writes nothing.
            set
            {
                _bottomRight = value;

                GetInternalDocument().SelectSingleNode("//default:autoFilter", XmlNamespaces.CreateNamespaceManager(GetInternalDocument())).Attributes["ref"].Value = 
                    GetInternalDocument().SelectSingleNode("//default:table", XmlNamespaces.CreateNamespaceManager(GetInternalDocument())).Attributes["ref"].Value =
                    $"{TopLeft.ToXlsxString()}:{BottomRight.ToXlsxString()}";
            }
        }

        public List<TableColumn> Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        public TableColumn CloneAndAdd(TableColumn column)
        {
            var newCol = column.Clone();
            // The copy keeps the source's name and takes the next id, and later ids move up by
            // one. With ids 1, 2, 3 and column 2 cloned, the copy gets 3 and the old 3 becomes 4.
            newCol.Id += 1;
            for (var i = Columns.IndexOf(column) + 1; i < Columns.Count; i++)
            {
                Columns[i].Id = Columns[i].Id + 1;
            }

            Columns.Insert(Columns.IndexOf(column) + 1, newCol);
            column.GetXmlNode().ParentNode.InsertAfter(newCol.GetXmlNode(), column.GetXmlNode());
            // The range grows one column to the right to hold the new column.
            BottomRight = BottomRight.MoveRight(1);
            // RowCount is stored in the count attribute of tableColumns and is kept in step with
            // each column change.
            RowCount++;
            return newCol;
        }

        public void RemoveColumn(TableColumn column)
        {
            // Ids after the removed column move down by one, closing the gap.
            for (var i = Columns.IndexOf(column) + 1; i < Columns.Count; i++)
            {
                Columns[i].Id = Columns[i].Id - 1;
            }

            Columns.Remove(column);
            column.GetXmlNode().ParentNode.RemoveChild(column.GetXmlNode());
            BottomRight = BottomRight.MoveRight(-1);
            RowCount--;
        }

        public int TotalsRowsCount
        {
            get { return _totalsRowsCount; }
            set { _totalsRowsCount = value; }
        }

        /// <summary>
        /// The number of columns, from the count attribute of tableColumns.
        /// </summary>
        public int RowCount
        {
            get
            {
                var columnsNode = GetInternalDocument().SelectSingleNode("//default:table/default:tableColumns", XmlNamespaces.CreateNamespaceManager(GetInternalDocument()));
                // Throws if the count attribute is missing or not an integer.
                return int.Parse(columnsNode.Attributes["count"].Value);
            }
            set
            {
                var columnsNode = GetInternalDocument().SelectSingleNode("//default:table/default:tableColumns", XmlNamespaces.CreateNamespaceManager(GetInternalDocument()));
                columnsNode.Attributes["count"].Value = value.ToString();
            }
        }

        public XlsxPoint OldTopLeft
        {
            get { return _oldTopLeft; }
            set { _oldTopLeft = value; }
        }

        public XlsxPoint OldBottomRight
        {
            get { return _oldBottomRight; }
            set { _oldBottomRight = value; }
        }

        public override string ToString()
        {
            return string.Format("Id: {0}, DataSourceId: {1}, [{2};{3}], Columns {4}",
                Id, DataSourceId, TopLeft, BottomRight, Columns.Count());
        }

        public void Save()
        {
            using (var file = GetPackage().GetPart(new Uri(GetTableFilename(), UriKind.Relative)).GetStream())
            {
                GetInternalDocument().Save(file);
                // Cuts the stream at the written length, so no bytes from longer earlier content
                // remain.
                file.SetLength(file.Position);
            }
        }

        /// <summary>
        /// Sets each column's Id to the 1-based position of its node among the tableColumn
        /// elements, then sorts Columns by that Id, so the list follows the XML order. A column
        /// whose node is not among them gets Id 0 and sorts first.
        /// </summary>
        internal void RenumberColumns()
        {
            var colNodes = GetInternalDocument().SelectNodes("//default:table/default:tableColumns/default:tableColumn", XmlNamespaces.CreateNamespaceManager(GetInternalDocument()))
                .Cast<XmlNode>().ToList();

            foreach (var col in Columns)
            {
                col.Id = colNodes.IndexOf(col.GetXmlNode()) + 1;
            }

            Columns = Columns.OrderBy(c => c.Id).ToList();
        }
    }
}
