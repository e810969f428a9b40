using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml;

namespace CaldeMex.Xlsx.LowLayer
{
    /// <summary>
    /// Holds the shared string table as plain text per entry; indexes into the list are the cell
    /// string ids.
    /// </summary>
    public class SharedStringManager
    {
        XmlDocument doc;
        List<string> node;

        public SharedStringManager()
        {
            node = new List<string>();
        }

        public SharedStringManager(Package package, string partName)
        {
            using (Stream underlyingStream = package.GetPart(new Uri(partName, UriKind.Relative)).GetStream())
            {
                this.Init(underlyingStream);
            }
        }

        public SharedStringManager(Stream inputStream)
        {
            this.Init(inputStream);
        }

        protected void Init(Stream inputStream)
        {
            this.node = new List<string>();

            this.doc = new XmlDocument();
            doc.Load(inputStream);

            var result = doc.SelectNodes($"default:sst/default:si", XmlNamespaces.CreateNamespaceManager(this.doc));
            var list = result.Cast<XmlNode>();

            // InnerText flattens rich-text runs, so formatting inside an entry is lost when it is
            // saved.
            this.node = list
                .Select(i => i.InnerText)
                .ToList();
        }

        internal XmlDocument GetDocument()
        {
            return this.doc;
        }

        internal void SetDocument(XmlDocument document)
        {
            this.doc = document;
        }

        internal List<string> GetStrings()
        {
            return this.node;
        }

        internal void SetStrings(List<string> strings)
        {
            this.node = strings;
        }

        public string this[int i]
        {
            get
            {
                return this.node[i];
            }
            set
            {
                this.node[i] = value;
            }
        }

        /// <summary>
        /// Returns the existing index for a duplicate; the lookup is linear in the table size.
        /// </summary>
        public int AddString(string value)
        {
            if (this.node.Contains(value))
            {
                return this.node.IndexOf(value);
            }
            else
            {
                this.node.Add(value);
                return this.node.Count - 1;
            }
        }

        public void Save(Package package, string partName)
        {
            var list = this.doc.SelectSingleNode($"default:sst", XmlNamespaces.CreateNamespaceManager(this.doc));

            StringBuilder builder = new StringBuilder();
            foreach (var item in this.node)
            {
                // Every entry is rewritten as a single plain <t>, escaped for XML.
                builder.AppendFormat("<si><t>{0}</t></si>", HttpUtility.HtmlEncode(item));
            }

            list.InnerXml = builder.ToString();

            using (var underlyingStream = package.GetPart(new Uri(partName, UriKind.Relative)).GetStream())
            {
                doc.Save(underlyingStream);
                // Truncates the part after writing so that a shorter document leaves no old
                // trailing bytes.
                underlyingStream.SetLength(underlyingStream.Position);
            }
        }
    }
}
