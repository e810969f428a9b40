/*
 * Checks how XlsxPoint cell references are parsed, printed, moved and compared.
 */
using System.Collections.Generic;
using CaldeMex.Xlsx.LowLayer.DOM;
using Xunit;

namespace CaldeMex.Xlsx.Tests
{
    public class XlsxPointTests
    {
        [Fact]
        public void ParseReadsTheSheetAndTheFixedMarks()
        {
            XlsxPoint point = XlsxPoint.Parse("Sheet1!$AB$12");

            Assert.Equal("Sheet1", point.Sheet);
            // Columns and rows count from zero: A to Z are 0 to 25 and AA is 26, so AB is 27, and
            // row 12 is 11.
            Assert.Equal(27, point.Column);
            Assert.Equal(11, point.Row);
            Assert.True(point.ColumnFixed);
            Assert.True(point.RowFixed);
        }

        [Theory]
        [InlineData("C5")]
        [InlineData("Sheet1!$AB$12")]
        [InlineData("ABC7")]
        public void ToXlsxStringGivesTheParsedTextBack(string reference)
        {
            // Parse followed by ToXlsxString gives back plain, sheet-qualified and three-letter
            // column references unchanged.
            Assert.Equal(reference, XlsxPoint.Parse(reference).ToXlsxString());
        }

        [Fact]
        public void MoveDownAndMoveRightShiftThePoint()
        {
            // B2 is column 1, row 1; moving down 3 gives row 4, and moving right by -1 gives
            // column 0, printed as A5.
            Assert.Equal("A5", XlsxPoint.Parse("B2").MoveDown(3).MoveRight(-1).ToXlsxString());
        }

        [Fact]
        public void PointsWithoutASheetEqualThoseOfAnySheet()
        {
            // A point without a sheet equals the same cell on any sheet, but points on two
            // different sheets, or in another row, are not equal.
            Assert.True(XlsxPoint.Parse("Sheet1!A5") == XlsxPoint.Parse("A5"));
            Assert.True(XlsxPoint.Parse("Sheet1!A5") != XlsxPoint.Parse("Sheet2!A5"));
            Assert.True(XlsxPoint.Parse("Sheet1!A5") != XlsxPoint.Parse("A6"));
            // The HashSet finds the point across that rule, so the hash cannot depend on the
            // sheet.
            Assert.Contains(XlsxPoint.Parse("A5"), new HashSet<XlsxPoint> { XlsxPoint.Parse("Sheet1!A5") });
            // A default XlsxPoint has the same hash as A1.
            Assert.Equal(XlsxPoint.Parse("A1").GetHashCode(), new XlsxPoint().GetHashCode());
        }
    }
}
