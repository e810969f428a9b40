/*
 * Holds one A1-style cell reference: an optional sheet, a zero-based column and row, and flags for
 * a '$' before the column or row. Parse reads text such as "Data!$B$3" into these fields, and
 * ToXlsxString writes it back in the same form. MoveDown, MoveRight and SetSheet change the value
 * they are called on and return a copy, so calls chain. Equality looks only at row, column and
 * sheet.
 */
using System.Linq;

namespace CaldeMex.Xlsx.LowLayer.DOM
{
    public struct XlsxPoint
    {
        public string Sheet { get; set; }
        public int Column { get; set; }
        public int Row { get; set; }
        public bool ColumnFixed { get; set; }
        public bool RowFixed { get; set; }

        /// <summary>
        /// Changes Row of the point itself, so a variable it is called on moves too; the returned
        /// copy allows chaining.
        /// </summary>
        public XlsxPoint MoveDown(int rows)
        {
            Row += rows;
            return this;
        }

        public XlsxPoint MoveRight(int cols)
        {
            Column += cols;
            return this;
        }

        public static XlsxPoint Parse(string coordinate)
        {
            return Parse(coordinate, string.Empty);
        }

        public static XlsxPoint Parse(string coordinate, string sheet)
        {
            bool rowFixed = false;
            bool columnFixed = false;

            // A sheet prefix overrides the sheet argument: text before the first '!' becomes the
            // sheet, and text after the last '!' becomes the coordinate.
            if (coordinate.Contains('!'))
            {
                sheet = coordinate.Split('!').First();
                coordinate = coordinate.Split('!').Last();
            }

            if (coordinate[0] == '$')
            {
                columnFixed = true;
                coordinate = coordinate.Substring(1);
            }

            string columnName = string.Empty;
            string rowIndex = string.Empty;

            // Any later '$' fixes the row, letters build the column name and all other characters
            // the row digits, so "B$3" gives B, 3 and a fixed row.
            foreach (var c in coordinate)
            {
                if (c == '$')
                {
                    rowFixed = true;
                }
                else if (char.IsLetter(c))
                {
                    columnName += c;
                }
                else
                {
                    rowIndex += c;
                }
            }

            int column = 0;

            // Reads the letters as base 26 into a zero-based index: "AB" gives 1*26 + 1 = 27 and
            // "C" gives 2.
            if (columnName.Length == 3)
            {
                column = (columnName[0] - 'A' + 1) * 26 * 26 + (columnName[1] - 'A' + 1) * 26 + (columnName[2] - 'A');
            }
            else if (columnName.Length == 2)
            {
                column = (columnName[0] - 'A' + 1) * 26 + (columnName[1] - 'A');
            }
            else if (columnName.Length == 1)
            {
                column = (columnName[0] - 'A');
            }

            // Row is stored zero-based, so "3" becomes 2; with no digits, int.Parse throws.
            return new XlsxPoint
            {
                ColumnFixed = columnFixed,
                RowFixed = rowFixed,
                Sheet = sheet,
                Column = column,
                Row = int.Parse(rowIndex) - 1
            };
        }

        public string ToXlsxString()
        {
            string result = string.Empty;

            if (!string.IsNullOrEmpty(Sheet))
            {
                // '!' separates the sheet, as Parse reads it back.
                result = Sheet + "!";
            }

            if (ColumnFixed)
            {
                result += "$";
            }

            string columnName = string.Empty;
            // Starts from the one-based number and prepends one letter per pass: Column 27 becomes
            // 28, giving 'B' from 27 % 26 = 1, then 'A' as 27 / 26 leaves 1, so "AB".
            for (int column = Column + 1; column > 0; column = (column - 1) / 26)
            {
                columnName = (char)('A' + (column - 1) % 26) + columnName;
            }
            result += columnName;

            if (RowFixed)
            {
                result += "$";
            }

            result += (Row + 1).ToString();

            return result;
        }

        public XlsxPoint SetSheet(string sheet)
        {
            this.Sheet = sheet;
            return this;
        }

        /// <summary>
        /// Two points match when row and column are equal and the sheets are equal, or when either
        /// sheet is empty or null; fixed flags are ignored.
        /// </summary>
        public static bool operator ==(XlsxPoint p1, XlsxPoint p2)
        {
            if ((p1.Sheet == p2.Sheet || string.IsNullOrEmpty(p1.Sheet) || string.IsNullOrEmpty(p2.Sheet)) &&
                p1.Row == p2.Row &&
                p1.Column == p2.Column)
            {
                return true;
            }

            return false;
        }

        public static bool operator !=(XlsxPoint p1, XlsxPoint p2)
        {
            return !(p1 == p2);
        }

        public override int GetHashCode()
        {
            // Leaves the sheet out, as an empty or null sheet equals any sheet, so equal points
            // hash alike.
            return Row.GetHashCode() * 3 + Column.GetHashCode() * 5;
        }

        public override bool Equals(object obj)
        {
            return obj is XlsxPoint && this == (XlsxPoint)obj;
        }

        public override string ToString()
        {
            return $"r:{Row}, c: {Column}";
        }
    }
}
