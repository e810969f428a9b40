/*
 * Loads one worksheet part into an XmlDocument, exposes its rows and tables, and writes both back.
 * The constructor must run InitSheet before InitTables: InitSheet builds the Tables list from
 * tableParts, then InitTables resolves each table's file through the sheet's relationships part
 * and loads it. Rows mirror the sheetData row elements in document order. InsertNewRowAt and
 * RemoveRow change the list and the XML together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml;

namespace CaldeMex.Xlsx.LowLayer.DOM
{
    public class Sheet
    {
        private string _name;
        private int _width;
        private int _height;

        private List<Table> _tables;
        private List<Row> _rows;
        private XmlDocument _internalDocument;

        public Sheet(Package package, string sheetUri)
        {
            Name = Path.GetFileName(sheetUri);
            using (var file = package.GetPart(new Uri(sheetUri, UriKind.Relative)).GetStream())
            {
                InitSheet(file);
                InitTables(package, sheetUri);
            }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Without a relationships part the tables keep only their Id and are not loaded here.
        /// </summary>
        private void InitTables(Package package, string sheetUri)
        {
            var sheetName = Path.GetFileName(sheetUri);
            var relationshipsPart = string.Format(PartNames.SheetRelationshipsPart, sheetName);
            if (package.PartExists(new Uri(relationshipsPart, UriKind.Relative)))
            {
                var tableRelationship = new StringLookup(package, relationshipsPart);
                foreach (var table in Tables)
                {
                    // The ../ prefix is removed from the relationship target before it is
                    // formatted with XlFolderPart into the part name that Table.Init opens.
                    var tablePart = string.Format(PartNames.XlFolderPart, tableRelationship.GetFilenameById(table.Id).Replace(@"../", string.Empty));
                    Table.Init(table, package, tablePart);
                }
            }
        }

        private void InitSheet(Stream sheet)
        {
            Rows = new List<Row>();
            var sheetDocument = new XmlDocument();
            sheetDocument.Load(sheet);
            InternalDocument = sheetDocument;
            // Only the last point of the dimension ref is used. Width and Height are one more than
            // its column and row, so column 3, row 19 gives Width 4 and Height 20.
            var dimensions = sheetDocument.SelectSingleNode("//default:dimension", XmlNamespaces.CreateNamespaceManager(sheetDocument)).Attributes["ref"].InnerText;
            var lastPoint = XlsxPoint.Parse((dimensions.Split(':').Last()));

            Width = lastPoint.Column + 1;
            Height = lastPoint.Row + 1;
            Rows = sheetDocument.SelectNodes("//default:sheetData/default:row", XmlNamespaces.CreateNamespaceManager(sheetDocument)).Cast<XmlNode>()
                .Select(node => new Row(node)).ToList();
            // Each table is created from its r:id alone; InitTables fills it in later.
            Tables = sheetDocument.SelectNodes("//s:tableParts/s:tablePart", XmlNamespaces.CreateNamespaceManager(sheetDocument)).Cast<XmlNode>()
                .Select(node => new Table(node.Attributes["r:id"].Value)).ToList();
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public List<Table> Tables
        {
            get { return _tables; }
            set { _tables = value; }
        }

        public List<Row> Rows
        {
            get { return _rows; }
            set { _rows = value; }
        }

        public XmlDocument InternalDocument
        {
            get { return _internalDocument; }
            set { _internalDocument = value; }
        }

        public Row InsertNewRowAt(Row row, int rowNumber, bool shiftDown)
        {
            var newRowNumber = rowNumber;
            if (shiftDown)
            {
                // Rows must be sorted by Index: every row from the first with Index >= rowNumber
                // to the end moves down one. With rows 1, 2, 5 and rowNumber 2 they become 1, 3,
                // 6, and the new row goes in after row 1.
                var firstAffectedRow = Rows.IndexOf(Rows.FirstOrDefault(r => r.Index >= newRowNumber));
                if (firstAffectedRow != -1)
                {
                    var index = firstAffectedRow;
                    while (index < Rows.Count)
                    {
                        Rows[index].Index = Rows[index].Index + 1;
                        index++;
                    }
                }
            }
            // With no row above rowNumber, the row goes first in the list and in sheetData, as
            // InsertAfter a null node inserts at the start.
            var lastRowBelowNewRowNumber = Rows.LastOrDefault(r => r.Index < newRowNumber);
            row.Index = newRowNumber;
            Rows.Insert(Rows.IndexOf(lastRowBelowNewRowNumber) + 1, row);

            InternalDocument.SelectSingleNode("//default:sheetData", XmlNamespaces.CreateNamespaceManager(InternalDocument))
                .InsertAfter(row.GetNode(), lastRowBelowNewRowNumber?.GetNode());
            return row;
        }

        public void RemoveRow(Row row)
        {
            // The remaining rows keep their Index; nothing shifts up.
            Rows.Remove(row);
            InternalDocument.SelectSingleNode("//default:sheetData", XmlNamespaces.CreateNamespaceManager(InternalDocument))
                .RemoveChild(row.GetNode());
        }

        /// <summary>
        /// Finds a row by its Index, not its list position, and returns null when no row has it.
        /// </summary>
        public Row this[int row]
        {
            get { return Rows.FirstOrDefault(rowA=>rowA.Index==row); }
        }

        public Cell this[int nRow, int nCell]
        {
            get
            {
                var row = Rows.FirstOrDefault(rowA => rowA.Index == nRow);
                if (row == null) return null;
                return row[nCell];
            }
        }

        /// <summary>
        /// Returns the r:id of each sheet element in workbook order. These are relationship ids,
        /// not part names.
        /// </summary>
        public static string[] GetSheetIds(Package package, string workBookXml)
        {
            using (var workbook = package.GetPart(new Uri(workBookXml, UriKind.Relative)).GetStream())
            {
                return GetSheetIds(workbook);
            }
        }

        public static string[] GetSheetIds(Stream workBookXmlStream)
        {
            var workBookDocument = new XmlDocument();
            workBookDocument.Load(workBookXmlStream);
            return workBookDocument.SelectNodes("//default:sheets/default:sheet", XmlNamespaces.CreateNamespaceManager(workBookDocument)).Cast<XmlNode>().Select(node => node.Attributes["r:id"].Value).ToArray();
        }

        public void Save(Package package, string sheetUri)
        {
            using (var file = package.GetPart(new Uri(sheetUri, UriKind.Relative)).GetStream())
            {
                InternalDocument.Save(file);
                // Cuts the stream at the end of what was just written, so no bytes from longer
                // earlier content remain.
                file.SetLength(file.Position);
            }
            // Table parts are written after the sheet, each to its own part.
            Tables.ForEach(t => t.Save());
        }
    }
}
