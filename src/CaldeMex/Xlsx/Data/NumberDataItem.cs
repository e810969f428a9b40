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
        // Unboxing needs the exact boxed type. Only the cast matching the stored type succeeds,
        // and the others throw and are ignored. Stored int, short or float values match none of
        // these, so the result is empty.
        try
        {
          data = ((Int64)InnerData).ToString(Name.Format);
        }
        catch { }

        try
        {
          data = ((double)InnerData).ToString(Name.Format);
        }
        catch { }


        try
        {
          data = ((decimal)InnerData).ToString(Name.Format);
        }
        catch { }

      }

      return data;

    }
  }
}
