using System;

namespace CaldeMex.Xlsx.Data
{
  /// <summary>
  /// Represents a scalar data item (presumibly a string).
  /// </summary>
  [Serializable]
  public class ScalarDataItem : DataItem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ScalarDataItem"/> class.
    /// </summary>
    /// <param name="text">The text.</param>
    public ScalarDataItem(string text)
    {
      InnerData = text;
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String"/> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      // A null text prints as an empty string.
      return Convert.ToString(InnerData ?? String.Empty);
    }
  }
}
