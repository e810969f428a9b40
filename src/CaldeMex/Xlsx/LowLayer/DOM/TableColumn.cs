/*
 * Wraps one tableColumn element: Id and Name read and write its attributes directly, while
 * InternalName and AggregateFunction are plain fields set once from the element at construction.
 */
using System.Xml;

namespace CaldeMex.Xlsx.LowLayer.DOM
{
    public class TableColumn
    {
        private string _internalName;
        private string _aggregateFunction;
        private XmlNode _node;

        public TableColumn(XmlNode node)
        {
            SetXmlNode(node);
            // InternalName keeps the name read here, so a later rename leaves it unchanged;
            // Series.Extend relies on this to find renamed copies of a column.
            InternalName = Name;
            if (node.Attributes["totalsRowFunction"] != null)
            {
                AggregateFunction = node.Attributes["totalsRowFunction"].Value;
            }
        }

        public int Id
        {
            get { return int.Parse(GetXmlNode().Attributes["id"].Value); }
            set
            {
                if (GetXmlNode() != null)
                    GetXmlNode().Attributes["id"].Value = value.ToString();
            }
        }

        public string Name
        {
            get { return GetXmlNode().Attributes["name"].Value; }
            set { GetXmlNode().Attributes["name"].Value = value; }
        }

        public string InternalName
        {
            get { return _internalName; }
            set { _internalName = value; }
        }

        public string AggregateFunction
        {
            get { return _aggregateFunction; }
            set { _aggregateFunction = value; }
        }

        internal XmlNode GetXmlNode()
        {
            return _node;
        }

        internal void SetXmlNode(XmlNode node)
        {
            _node = node;
        }

        public TableColumn Clone()
        {
            // The node is deep-copied and not yet attached anywhere; Table.CloneAndAdd inserts it
            // into the document.
            return new TableColumn(GetXmlNode().Clone());
        }
    }
}
