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

            // The text of an entry joins its runs and leaves out its phonetic text; Save keeps the
            // entry's own XML while that text is unchanged.
            this.node = list
                .Select(i => this.GetText(i))
                .ToList();
        }

        private string GetText(XmlNode entry)
        {
            return string.Concat(entry.SelectNodes("default:t|default:r/default:t", XmlNamespaces.CreateNamespaceManager(this.doc))
                .Cast<XmlNode>().Select(t => t.InnerText));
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

            var loaded = list.SelectNodes("default:si", XmlNamespaces.CreateNamespaceManager(this.doc)).Cast<XmlNode>().ToList();
            int index = 0;

            StringBuilder builder = new StringBuilder();
            foreach (var item in this.node)
            {
                // An unchanged entry keeps its own XML, runs and phonetic text included; any other
                // entry is rewritten as a single plain <t>, escaped for XML.
                XmlNode original = loaded.ElementAtOrDefault(index++);
                if (original != null && this.GetText(original) == item)
                    builder.Append(original.OuterXml);
                else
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
