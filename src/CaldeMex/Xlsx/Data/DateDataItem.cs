using System;
using CaldeMex.Xlsx;
using System.Web;

namespace CaldeMex.Xlsx.Data
{
  /// <summary>
  /// Represents a DateTime value that will be output
  /// </summary>
  [Serializable]
  public class DateDataItem : DataItem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DateDataItem"/> class.
    /// </summary>
    public DateDataItem()
    {
      InnerData = DateTime.MinValue;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DateDataItem"/> class.
    /// </summary>
    /// <param name="value">The value.</param>
    public DateDataItem(DateTime value)
    {
      InnerData = value;
    }

    /// <summary>
    /// Gets or sets the date that will be output.
    /// </summary>
    /// <value>
    /// The date.
    /// </value>
    public DateTime Date
    {
      get
      {
        return (DateTime)this.InnerData;
      }

      set
      {
        InnerData = value;
      }
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String"/> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      // Format is never null after parsing. A hand-built name with a null Format skips this branch
      // and reaches ToString(null), which gives the general format.
      if (Name.Format == String.Empty)
        return Convert.ToString(InnerData);
      // The format string is applied with the current culture.
      return Convert.ToDateTime(InnerData).ToString(Name.Format);
    }
  }
}
