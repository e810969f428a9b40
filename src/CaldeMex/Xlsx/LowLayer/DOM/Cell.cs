using System;
using System.Linq;
using System.Xml;
using System.Globalization;

namespace CaldeMex.Xlsx.LowLayer.DOM
{
    /// <summary>
    /// XLSX Cell
    /// </summary>
    public class Cell
    {
        decimal value;

        CellType type;

        XlsxPoint point;

        /// <summary>
        /// Inner XML-node
        /// </summary>
        XmlNode node;

        /// <summary>
        /// Create XLSX cell based on <see cref="XmlNode"/> <paramref name="node"/>
        /// </summary>
        /// <param name="node">Inner XML-node</param>
        public Cell(XmlNode node)
        {
            this.node = node;
            // Sets Point through the property, which also rewrites the "r" attribute in the node.
            this.Point = XlsxPoint.Parse(node.Attributes["r"].Value);
            this.Type = CellType.Other;
            // A formula cell returns early, so its type stays Formula even when "t" is "s".
            if (node.SelectSingleNode("XLSX:f", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument)) != null)
            {
                this.Formula = node.SelectSingleNode("XLSX:f", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument)).InnerText;
                this.Type = CellType.Formula;
                return;
            }
            if (node.SelectSingleNode("XLSX:v", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument)) != null)
            {
                this.Type = CellType.Scalar;
                // The value is parsed with the invariant culture, so "1.5" reads the same under
                // any locale; exponents such as "1E-3" are read, and text such as an error stays 0.
                decimal.TryParse(node.SelectSingleNode("XLSX:v", XmlNamespaces.CreateNamespaceManager(node.OwnerDocument)).InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out this.value);
            }

            // For a shared-string cell, Value holds the index into the shared-string table, not
            // the text.
            if ((node.Attributes["t"] != null) && (node.Attributes["t"].Value == "s"))
            {
                this.Type = CellType.String;
            }
        }

        /// Creates deep copy of current object 
        /// <returns>Copy of current object</returns>
        public Cell Clone()
        {
            Cell result = MemberwiseClone() as Cell;
            // MemberwiseClone shares the XmlNode, so the node is deep-copied to keep the clone's
            // edits apart; the copy is not yet attached to any parent.
            result.node = result.node.CloneNode(true);
            return result;
        }

        /// <summary>
        /// Formula of cell. Contains string of cell formula without "=" symbol.
        /// </summary>
        public string Formula
        {
            get
            {
                // Throws when the cell has no formula node, because SelectSingleNode returns null.
                return this.node.SelectSingleNode("XLSX:f", XmlNamespaces.CreateNamespaceManager(this.node.OwnerDocument)).InnerText;
            }
            set
            {
                XmlNode formulaNode = this.node.SelectSingleNode("XLSX:f", XmlNamespaces.CreateNamespaceManager(this.node.OwnerDocument));

                if (formulaNode == null)
                {
                    formulaNode = this.node.OwnerDocument.CreateElement("XLSX:f", XmlNamespaces.DataNamespace);
                    // The formula comes first in a cell, before its value.
                    this.node.PrependChild(formulaNode);
                }
                formulaNode.InnerText = value;
            }
        }

        /// <summary>
        /// Value of cell. Decimal value for scalar cells (<see cref="Type"/> <see cref="CellType.Scalar"/>)
        /// </summary>
        public decimal Value
        {
            get
            {
                return this.value;
            }
            set
            {
                // A cell without a value node gets one, so the value is written to the XML too.
                this.value = value;
                XmlNode valueNode = this.node.SelectSingleNode("XLSX:v", XmlNamespaces.CreateNamespaceManager(this.node.OwnerDocument));

                if (valueNode == null)
                {
                    valueNode = this.node.AppendChild(this.node.OwnerDocument.CreateElement("XLSX:v", XmlNamespaces.DataNamespace));
                }
                valueNode.InnerText = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Type of cell <see cref="CellType"/>:
        /// <see cref="CellType.Scalar"/> - cell contains scalar value;
        /// </summary>
        public CellType Type
        {
            get
            {
                return this.type;
            }
            protected set
            {
                this.type = value;
            }
        }

        /// <summary>
        /// Sets <paramref name="type"/> of cell and shifts inner cell structure for new format
        /// </summary>
        /// <param name="type"><see cref="CellType"/> to switch</param>
        public void SetCellType(CellType type)
        {
            // Only String, Scalar and Formula change the "t" attribute; any other type sets just
            // the in-memory type.
            this.Type = type;
            if (type == CellType.String)
            {
                if (this.node.Attributes["t"] != null)
                {
                    this.node.Attributes["t"].Value = "s";
                }
                else
                {
                    XmlAttribute typeAttribute = this.node.OwnerDocument.CreateAttribute("t");
                    typeAttribute.Value = "s";
                    this.node.Attributes.Append(typeAttribute);
                }
            }
            if (type == CellType.Scalar)
            {
                if (this.node.Attributes["t"] != null)
                {
                    this.node.Attributes.RemoveNamedItem("t");
                }
            }
            if (type == CellType.Formula)
            {
                if (this.node.Attributes["t"] != null)
                {
                    this.node.Attributes["t"].Value = "str";
                }
                else
                {
                    XmlAttribute typeAttribute = this.node.OwnerDocument.CreateAttribute("t");
                    typeAttribute.Value = "str";
                    this.node.Attributes.Append(typeAttribute);
                }
            }
            return;
        }

        /// <summary>
        /// Coordinate of cell <see cref="XlsxPoint"/>
        /// </summary>
        public XlsxPoint Point
        {
            get
            {
                return this.point;
            }
            set
            {
                // Row 0 is written as "1", e.g. column 2, row 4 gives "C5".
                this.node.Attributes["r"].Value = value.ToXlsxString();
                this.point = value;
            }
        }

        /// <summary>
        /// Deletes value of cell
        /// </summary>
        public void ClearValue()
        {
            XmlNode valueNode = this.node.SelectSingleNode("XLSX:v", XmlNamespaces.CreateNamespaceManager(this.node.OwnerDocument));

            if (valueNode != null)
            {
                this.node.RemoveChild(valueNode);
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
    }
}
