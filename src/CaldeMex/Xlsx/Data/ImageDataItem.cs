/*
 * Holds image bytes in InnerData, loaded from an array, a file path or a stream, along with an
 * optional width, height and measure unit. GetBytes reads the bytes back through GetAndCast.
 */
using System;
using System.IO;
using System.IO.Packaging;

namespace CaldeMex.Xlsx.Data
{
  [Serializable]
  internal sealed class ImageDataItem : DataItem
  {
    /// <summary>
    /// Uses an empty array, so GetBytes returns an empty array rather than null.
    /// </summary>
    public ImageDataItem()
      : this(new byte[0])
    {
    }

    public ImageDataItem(byte[] imageBuffer)
    {
      SetBytes(imageBuffer);
    }

    public ImageDataItem(string fileLocation)
    {
      SetBytes(File.ReadAllBytes(fileLocation));
    }

    public ImageDataItem(Stream fileStream)
    {
      using (BinaryReader br = new BinaryReader(fileStream))
      {
        // Needs a stream whose Length can be read. Disposing the BinaryReader also closes the
        // stream passed in.
        SetBytes(br.ReadBytes((int)fileStream.Length));
      }
    }

    /// <summary>
    /// Converts to EMU at 360000 per cm and 914400 per inch, truncating fractions. For example, 2.5
    /// cm gives 900000 and 1.5 inch gives 1371600.
    /// </summary>
    private int ToEmu(double value, Unit type)
    {
      switch (type)
      {
        case Unit.Cm: return (int)(value * 360000);
        case Unit.Inch: return (int)(value * 914400);
        case Unit.Emu: return (int)value;
        default: return (int)value;
      }
    }

    private Unit unit;

    public Unit GetMeasureUnit()
    {
      return unit;
    }

    public void SetMeasureUnit(Unit value)
    {
      unit = value;
    }

    private System.Nullable<double> width;

    public System.Nullable<double> GetWidth()
    {
      return width;
    }

    public void SetWidth(System.Nullable<double> value)
    {
      width = value;
    }

    private System.Nullable<double> height;

    public System.Nullable<double> GetHeight()
    {
      return height;
    }

    public void SetHeight(System.Nullable<double> value)
    {
      height = value;
    }

    public byte[] GetBytes()
    {
      return GetAndCast<byte[]>();
    }

    public void SetBytes(byte[] value)
    {
      InnerData = value;
    }
  }
}
