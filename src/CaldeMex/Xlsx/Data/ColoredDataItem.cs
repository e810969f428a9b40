/*
 * A serializable DataItem that also holds a ColorAction, read and replaced through GetColorAction
 * and SetColorAction. WriteXml and ToString pass straight to the base class, so the stored action
 * changes neither result.
 */
using System;
using System.IO.Compression;
using System.Xml;

namespace CaldeMex.Xlsx.Data
{
    [Serializable()]
    sealed class ColoredDataItem : DataItem
    {
        public ColoredDataItem()
        {

        }
        
        ColorAction _colorAction;

        public ColorAction GetColorAction()
        {
            return _colorAction;
        }

        public void SetColorAction(ColorAction value)
        {
            _colorAction = value;
        }

        internal override XmlNode WriteXml(XmlNode node, DataItemName name, WorkbookContext state)
        {
            return base.WriteXml(node, name, state);
        }

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Both static readers return an empty string for any node they are given.
        /// </summary>
        internal static string ReadColorText(XmlNode node)
        {
            return string.Empty;
        }

        internal static string ReadColorAltText(XmlNode node)
        {
            return string.Empty;
        }
    }
}
