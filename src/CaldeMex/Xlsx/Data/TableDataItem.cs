using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace CaldeMex.Xlsx.Data
{
  /// <summary>
  /// Represents a table data item (generally a <see cref="DataTable"/>).
  /// </summary>
  [Serializable]
  public class TableDataItem : DataItem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="TableDataItem"/> class.
    /// </summary>
    public TableDataItem()
    {
      // The only constructor that sets InnerData up front; the others rely on GetRows creating the
      // list lazily.
      SetRows(new List<DocumentDataSource>());
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TableDataItem"/> class.
    /// </summary>
    /// <param name="table">The table.</param>
    public TableDataItem(IEnumerable table) : this(table, new Stack<object>())
    {
    }

    internal TableDataItem(IEnumerable table, Stack<object> running)
    {
      // The running stack is passed on, so a row that refers back to an object being converted
      // becomes an empty item.
      foreach (var item in table)
      {
        AddRow(DocumentDataSource.CreateFromObject(item, running));
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TableDataItem"/> class.
    /// </summary>
    /// <param name="table">The table.</param>
    public TableDataItem(DataTable table) : this(table, new Stack<object>())
    {
    }

    internal TableDataItem(DataTable table, Stack<object> running)
    {
      foreach (DataRow row in table.Rows)
      {
        DocumentDataSource data = new DocumentDataSource();
        // Columns are matched to values by index. Column names go through the
        // string-to-DataItemName conversion, so they are upper-cased.
        for (int i = 0; i < row.ItemArray.Length; i++)
        {
          data[table.Columns[i].ColumnName] = DataItem.CreateFromObject(row.ItemArray[i], running);
        }
        AddRow(data);
      }
    }


    /// <summary>
    /// Gets or sets a value indicating whether [first row is header].
    /// </summary>
    /// <value>
    /// 	<c>true</c> if [first row is header]; otherwise, <c>false</c>.
    /// </value>
    public bool FirstRowIsHeader { get; set; }

    /// <summary>
    /// Adds the row.
    /// </summary>
    /// <param name="row">The row.</param>
    /// <returns></returns>
    public int AddRow(DocumentDataSource row)
    {
      Rows.Add(row);
      return Rows.Count - 1;
    }

    /// <summary>
    /// Gets the row count.
    /// </summary>
    /// <returns></returns>
    public int GetRowCount()
    {
      return Rows.Count;
    }

    /// <summary>
    /// Removes the row.
    /// </summary>
    /// <param name="row">The row.</param>
    public void RemoveRow(DocumentDataSource row)
    {
      Rows.Remove(row);
    }

    /// <summary>
    /// Removes the row at.
    /// </summary>
    /// <param name="row">The row.</param>
    public void RemoveRowAt(int row)
    {
      Rows.RemoveAt(row);
    }

    private bool autoGenerateColumns;

    public bool AutoGenerateColumns
    {
      get
      {
        return autoGenerateColumns;
      }
      set
      {
        autoGenerateColumns = value;
      }
    }

    private TableDetailsMethod detailsMethod;

    internal TableDetailsMethod GetDetailsMethod()
    {
      return detailsMethod;
    }

    internal void SetDetailsMethod(TableDetailsMethod value)
    {
      detailsMethod = value;
    }

    private List<DocumentDataSource> GetRows()
    {
      // Replaces any non-list InnerData with a new empty list, so Rows is never null.
      InnerData = InnerData is List<DocumentDataSource> ? InnerData : new List<DocumentDataSource>();
      return InnerData as List<DocumentDataSource>;
    }

    private void SetRows(List<DocumentDataSource> values)
    {
      InnerData = values;
    }

    public override DataItemName Name
    {
      get
      {
        return base.Name;
      }
      // Every current row is tagged with this name. Rows added later are not tagged until Name is
      // set again.
      set
      {
        foreach (var row in Rows)
        {
          row.SetSourceName(value.ToString());
        }
        base.Name = value;
      }
    }
    public List<DocumentDataSource> Rows
    {
      get { return GetRows(); }
    }
  }
}
