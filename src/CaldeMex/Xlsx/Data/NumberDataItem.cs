using System;

namespace CaldeMex.Xlsx.Data
{
  /// <summary>
  /// Represents a number data item.
  /// </summary>
  [Serializable]
  public class NumberDataItem : DataItem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="NumberDataItem"/> class.
    /// </summary>
    public NumberDataItem()
    {
      InnerData = 0;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NumberDataItem"/> class.
    /// </summary>
    /// <param name="val">The val.</param>
    public NumberDataItem(decimal val)
    {
      InnerData = val;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NumberDataItem"/> class.
    /// </summary>
    /// <param name="val">The val.</param>
    public NumberDataItem(double val)
    {
      InnerData = val;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NumberDataItem"/> class.
    /// </summary>
    /// <param name="val">The val.</param>
    public NumberDataItem(Int16 val)
    {
      InnerData = val;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NumberDataItem"/> class.
    /// </summary>
    /// <param name="val">The val.</param>
    public NumberDataItem(int val)
    {
      InnerData = val;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NumberDataItem"/> class.
    /// </summary>
    /// <param name="val">The val.</param>
    public NumberDataItem(Int64 val)
    {
      InnerData = val;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NumberDataItem"/> class.
    /// </summary>
    /// <param name="val">The val.</param>
    public NumberDataItem(float val)
    {
      InnerData = val;
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String"/> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      string data = String.Empty;
      // Without a format, the boxed value is printed in the current culture.
      if (String.IsNullOrEmpty(Name.Format))
        return Convert.ToString(InnerData);
      else
      {
        // Every boxed number formats itself in the current culture; a format it rejects leaves
        // the text empty.
        try
        {
          data = ((IFormattable)InnerData).ToString(Name.Format, null);
        }
        catch { }

      }

      return data;

    }
  }
}
