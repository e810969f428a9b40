/*
 * Keeps a workbook's shared string table as plain texts, where a text's list position is its
 * shared string index. The stream and package constructors load the XML and read one text per
 * entry; AddString reuses or appends indexes. Save rebuilds the entries inside the loaded document
 * and writes it over the package part, so it needs a document from loading or SetDocument first.
 */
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
    public class SharedStringManager
    {
        /// <summary>
        /// Loaded table XML; Save reuses its root and its unchanged entries.
        /// </summary>
        XmlDocument doc;
        /// <summary>
        /// Text of each entry, in document order; a position here is the shared string index.
        /// </summary>
        List<string> strings;

        public SharedStringManager()
        {
            strings = new List<string>();
        }

        public SharedStringManager(Package package, string partName)
        {
            // The part stream is disposed once Init has read it.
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
            this.strings = new List<string>();

            this.doc = new XmlDocument();
            doc.Load(inputStream);

            var result = doc.SelectNodes($"default:sst/default:si", XmlNamespaces.CreateNamespaceManager(this.doc));
            var list = result.Cast<XmlNode>();

            // The text of an entry joins its runs and leaves out its phonetic text; Save keeps the
            // entry's own XML while that text is unchanged.
            this.strings = list
                .Select(i => this.GetText(i))
                .ToList();
        }

        private string GetText(XmlNode entry)
        {
            // Joins the direct t and the t of each run in document order, so runs "Hel" and "lo"
            // give "Hello".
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

        /// <summary>
        /// Hands out the field itself, so changes made to the list show up at Save.
        /// </summary>
        internal List<string> GetStrings()
        {
            return this.strings;
        }

        internal void SetStrings(List<string> strings)
        {
            this.strings = strings;
        }

        public string this[int i]
        {
            get
            {
                return this.strings[i];
            }
            set
            {
                this.strings[i] = value;
            }
        }

        /// <summary>
        /// Finds the first equal text by ordinal comparison, else appends: with "a" and "b" held,
        /// adding "b" returns 1 and adding "c" returns 2.
        /// </summary>
        public int AddString(string value)
        {
            if (this.strings.Contains(value))
            {
                return this.strings.IndexOf(value);
            }
            else
            {
                this.strings.Add(value);
                return this.strings.Count - 1;
            }
        }

        public void Save(Package package, string partName)
        {
            var sst = this.doc.SelectSingleNode($"default:sst", XmlNamespaces.CreateNamespaceManager(this.doc));

            var loaded = sst.SelectNodes("default:si", XmlNamespaces.CreateNamespaceManager(this.doc)).Cast<XmlNode>().ToList();
            // Pairs each text with the loaded entry at the same position, so appended texts have
            // no match and are written fresh.
            int index = 0;

            StringBuilder builder = new StringBuilder();
            foreach (var item in this.strings)
            {
                // An unchanged entry keeps its own XML, runs and phonetic text included; any other
                // entry is rewritten as a single plain <t>, escaped for XML.
                XmlNode original = loaded.ElementAtOrDefault(index++);
                if (original != null && this.GetText(original) == item)
                    builder.Append(original.OuterXml);
                else
                    builder.AppendFormat("<si><t>{0}</t></si>", HttpUtility.HtmlEncode(item));
            }

            sst.InnerXml = builder.ToString();

            using (var underlyingStream = package.GetPart(new Uri(partName, UriKind.Relative)).GetStream())
            {
                doc.Save(underlyingStream);
                // Cuts the stream at the written end so that a shorter document leaves no old
                // bytes behind.
                underlyingStream.SetLength(underlyingStream.Position);
            }
        }
    }
}
