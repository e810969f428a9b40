using System;
using CaldeMex.Xlsx;
using System.Xml;

namespace CaldeMex.Xlsx.Data
{
  /// <summary>
  /// Represents an empty data item. Used when a value could not be found.
  /// </summary>
  [Serializable]
  public class EmptyDataItem : DataItem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="EmptyDataItem"/> class.
    /// </summary>
    public EmptyDataItem()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EmptyDataItem"/> class.
    /// </summary>
    /// <param name="dbNull">The db null.</param>
    public EmptyDataItem(DBNull dbNull)
    {
    }

    internal string GetEmptyText()
    {
      return emptyText;
    }

    internal void SetEmptyText(string value)
    {
      emptyText = value;
    }

    internal override XmlNode WriteXml(XmlNode node, DataItemName itemName, WorkbookContext context)
    {
      // Empty text is taken from the context at write time. Before WriteXml runs, ToString returns
      // null.
      SetEmptyText(context.GetCurrentSource().EmptyValue ?? string.Empty);
      return base.WriteXml(node, itemName, context);
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String"/> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      return GetEmptyText();
    }

    private string emptyText;
  }
}
