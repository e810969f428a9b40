/*
 * Wraps one chart part of an OPC package as an XmlDocument whose bar-chart series can be matched
 * to a sheet table and grown with it. The constructor loads the part, builds a Series for each
 * bar-chart series and strips the axis ids and value axes from the loaded document. Extend lets
 * each series adjust to the table and then calls Save. Save renumbers the series and writes the
 * document back over the same part.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.IO.Packaging;
using System.Xml;

namespace CaldeMex.Xlsx.LowLayer.DOM
{
    public class Chart
    {
        List<Series> series;
        string path;
        Package package;
        XmlDocument chartDoc;

        public Chart(string path, Package package)
        {
            this.SetPackage(package);
            this.SetPartPath(path);

            // The part stream is read once here and disposed in the finally block, even if loading
            // fails.
            Stream stream = package.GetPart(new Uri(path, UriKind.Relative)).GetStream();
            try
            {
                this.SetDocument(new XmlDocument());
                GetDocument().Load(stream);

                // Only series under c:barChart are picked up, so other chart types in the plot
                // area produce no Series.
                this.Series = GetDocument()
                    .SelectNodes("c:chartSpace/c:chart/c:plotArea/c:barChart/c:ser", XmlNamespaces.CreateNamespaceManager(GetDocument()))
                    .Cast<XmlNode>()
                    .Select(s => new Series(s, this)).ToList();

                // Every c:axId under c:barChart and every c:valAx in the plot area are removed
                // from the in-memory document, so a later Save writes the chart without them.
                GetDocument()
                    .SelectNodes("c:chartSpace/c:chart/c:plotArea/c:barChart/c:axId", XmlNamespaces.CreateNamespaceManager(GetDocument()))
                    .Cast<XmlNode>()
                    .ToList()
                    .ForEach(x => x.ParentNode.RemoveChild(x));

                GetDocument()
                    .SelectNodes("c:chartSpace/c:chart/c:plotArea/c:valAx", XmlNamespaces.CreateNamespaceManager(GetDocument()))
                    .Cast<XmlNode>()
                    .ToList()
                    .ForEach(x => x.ParentNode.RemoveChild(x));
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }

        public List<Series> Series
        {
            get { return this.series; }
            set { this.series = value; }
        }

        public bool Match(Table table, XlsxPoint left, XlsxPoint right)
        {
            // True as soon as any series matches the given corners.
            return this.Series.Count(s => s.Match(table, left, right)) > 0;
        }

        public void Extend(Table table)
        {
            this.Series.ToList().ForEach(s => s.Extend(table));
            this.Save();
        }

        public void Save()
        {
            string prefix = "c:";
            int index = 0;

            // Each series gets idx and order elements carrying the same running number, so three
            // series get 0, 1 and 2 in list order. ReplaceChild needs the series node to already
            // hold both elements.
            Series.ToList().ForEach(s => {
                s.Save();
                s.SetCount(s.GetCount());

                XmlNode newIdxNode = GetDocument().CreateNode(XmlNodeType.Element, prefix + "idx", "http://schemas.openxmlformats.org/drawingml/2006/chart");
                XmlAttribute attr = GetDocument().CreateAttribute("val");
                attr.Value = (index++).ToString();
                newIdxNode.Attributes.Append(attr);
                s.GetNode().ReplaceChild(newIdxNode, s.GetNode().SelectSingleNode(prefix + "idx", XmlNamespaces.CreateNamespaceManager(s.GetNode().OwnerDocument)));
                XmlNode newOrderNode = GetDocument().CreateNode(XmlNodeType.Element, prefix + "order", "http://schemas.openxmlformats.org/drawingml/2006/chart");
                // The order node gets a copy of the attribute, so idx and order carry the same value.
                newOrderNode.Attributes.Append((XmlAttribute)attr.Clone());
                s.GetNode().ReplaceChild(newOrderNode, s.GetNode().SelectSingleNode(prefix + "order", XmlNamespaces.CreateNamespaceManager(s.GetNode().OwnerDocument)));
            });


            // The same part is opened again, this time for writing.
            Stream stream = GetPackage().GetPart(new Uri(GetPartPath(), UriKind.Relative)).GetStream();
            try
            {
                GetDocument().Save(stream);
                // Truncating at the written position drops leftover bytes when the new XML is
                // shorter than what the part held before.
                stream.SetLength(stream.Position);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }

        internal string GetPartPath()
        {
            return this.path;
        }

        internal void SetPartPath(string value)
        {
            this.path = value;
        }

        internal Package GetPackage()
        {
            return this.package;
        }

        internal void SetPackage(Package value)
        {
            this.package = value;
        }

        internal XmlDocument GetDocument()
        {
            return this.chartDoc;
        }

        internal void SetDocument(XmlDocument value)
        {
            this.chartDoc = value;
        }


    }
}
