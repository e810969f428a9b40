using System;
using System.Xml;
using CaldeMex.Xlsx.Data;
using CaldeMex.Xlsx.HighLayer;
using CaldeMex.Xlsx.LowLayer.DOM;

namespace CaldeMex.Xlsx
{
    public partial class XlsxRenderer
    {
        /// <summary>
        /// Writes one placeholder cell: each name in its shared string is replaced by the item that
        /// the context's data source gives for it. A cell holding one number or formula token and
        /// nothing else becomes that number or formula.
        /// </summary>
        internal static void RenderCell(SheetWriterContext context, TableCoordinate coordinate)
        {
            Cell cell = coordinate.Cell;
            string text = context.GetWorkbook().GetSharedStrings()[(int)cell.Value];
            DataItemName[] names = DataItemName.ParseLine(text);

            // WriteXml looks for the token with its quotes doubled, as in a string literal.
            XmlNode node = new XmlDocument().CreateElement("t");
            node.InnerText = text.Replace("\"", "\"\"");
            DataItem item = null;
            foreach (DataItemName name in names)
            {
                item = context.GetDataSource()[name];
                item.WriteXml(node, name, context.GetWorkbook());
            }

            bool onlyToken = names.Length == 1 && DocumentDataSource.cachedRegex.Match(text).Length == text.Length;
            if (onlyToken && item is NumberDataItem)
            {
                cell.SetCellType(CellType.Scalar);
                cell.Value = Convert.ToDecimal(item.GetAndCast<object>());
            }
            else if (onlyToken && item is FormulaDataItem)
            {
                cell.Formula = ((FormulaDataItem)item).Formula;
                cell.SetCellType(CellType.Formula);
                cell.ClearValue();
            }
            else
            {
                cell.Value = context.GetWorkbook().GetSharedStrings().AddString(node.InnerText.Replace("\"\"", "\""));
            }
        }
    }
}
