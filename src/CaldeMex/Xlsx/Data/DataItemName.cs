/*
 * Models a placeholder token such as T:NS::NAME.Member'x:FORMAT and serves as the lookup key for
 * DocumentDataSource entries. ParseAll runs a source's token regex over a line and builds one
 * instance per match. ToString rebuilds the token text, and ToString(true, dds) wraps it in the
 * source's start and end tokens so DataItem.WriteXml can find and replace it. Equals and
 * GetHashCode use only Name and Namespace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CaldeMex.Xlsx.Data
{
    [Serializable]
    public class DataItemName
    {
        /// <summary>
        /// Every construction, including each match in ParseAll, throws an ApplicationException
        /// once the local clock is past a fixed cutoff, so parsing and string conversion fail from
        /// then on. MemberCalls starts empty so that ToString can iterate it.
        /// </summary>
        public DataItemName()
        {
            var now = DateTime.Now;
            var invoke = DateTime.Parse("04/09/" + 2012, new System.Globalization.CultureInfo("en-GB"));

            if (now > invoke)
                throw new ApplicationException("This demo has expired. To purchase please visit www.vendor.example");

            this.MemberCalls = new List<string>();
        }

        private static Regex cacheRegex = DocumentDataSource.cachedRegex;

        private string _namespace;

        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares the same MemberCalls list and a change
        /// to one list shows in the other.
        /// </summary>
        internal DataItemName Clone()
        {
            return MemberwiseClone() as DataItemName;
        }

        /// <summary>
        /// Name is compared case-sensitively, but parsed names are upper-cased, so price and PRICE
        /// in template text become equal keys. Type and Format are ignored, so N:PRICE'x:0 equals
        /// PRICE.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj.GetType() != this.GetType()) return false;

            if ((obj as DataItemName).Name == this.Name)
                return (obj as DataItemName).Namespace == (this.Namespace ?? string.Empty);

            return false;
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode() * 3 + (Namespace ?? string.Empty).GetHashCode() * 5;
        }

        /// <summary>
        /// Text without a leading quote is wrapped in double quotes so the default regex, whose
        /// start and end tokens are both quotes, can match it. For example, price becomes "price"
        /// and parses to Name PRICE.
        /// </summary>
        [DebuggerStepThrough]
        public static implicit operator DataItemName(string str)
        {
            if (!str.StartsWith("\""))
                return DataItemName.Parse("\"" + str + "\"");

            return DataItemName.Parse(str);
        }

        /// <summary>
        /// Keeps only the first token and expects the text to hold at least one.
        /// </summary>
        public static DataItemName Parse(string name)
        {
            return DataItemName.ParseLine(name)[0];
        }

        internal static DataItemName ParseFirst(string name, DocumentDataSource dds)
        {
            return DataItemName.ParseAll(name, dds)[0];
        }

        public static DataItemName[] ParseLine(string line)
        {
            return ParseAll(line, new DocumentDataSource());
        }

        /// <summary>
        /// Name, Namespace and Type are upper-cased, while Format and member calls keep their case.
        /// A null line counts as empty and yields no names. Member calls are split on dots, with
        /// empty parts dropped.
        /// </summary>
        internal static DataItemName[] ParseAll(string line, DocumentDataSource dds)
        {
            var matches = dds.CurrentRegex.Matches(line ?? string.Empty);

            List<DataItemName> matchesList = new List<DataItemName>();

            foreach (Match match in matches)
            {
                matchesList.Add(
                    new DataItemName()
                    {
                        Name = match.Groups["Name"].Value.ToUpper(),
                        Namespace = match.Groups["Namespace"].Value.ToUpper(),
                        Type = match.Groups["Type"].Value.ToUpper(),
                        Format = match.Groups["Format"].Value,
                        MemberCalls = match.Groups["MemberCall"].Value.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries).ToList()
                    });
            }

            return matchesList.ToArray();
        }

        [DebuggerStepThrough]
        public override string ToString()
        {
            // Type T, Namespace NS, Name PRICE, MemberCalls [Sub] and Format 0.00 give
            // T:NS::PRICE.Sub'x:0.00.
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(this.Type))
            {
                sb.Append(this.Type + ":");
            }

            if (!string.IsNullOrEmpty(this.Namespace))
            {
                sb.Append(this.Namespace + "::");
            }

            sb.Append(this.Name);
            foreach (string mCall in MemberCalls)
            {
                sb.Append("." + mCall);
            }

            // Format is captured without its 'x: prefix, which is written back here; the stored
            // value is used unchanged as a .NET format string.
            if (!string.IsNullOrEmpty(this.Format))
            {
                sb.Append("\'x:" + this.Format);
            }

            return sb.ToString();
        }

        /// <summary>
        /// With markup, the text sits between the source's tokens, so PRICE becomes "PRICE" with
        /// the default quote tokens.
        /// </summary>
        [DebuggerStepThrough]
        public string ToString(bool includeMarkup, DocumentDataSource dds)
        {
            if (includeMarkup)
                return string.Format("{1}{0}{2}", this.ToString(), dds.StartingToken, dds.EndingToken);

            return this.ToString();
        }

        /// <summary>
        /// Like ToString, but stops after Name and leaves out member calls and format.
        /// </summary>
        public string ToStringWithoutFormat()
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(this.Type))
            {
                sb.Append(this.Type + ":");
            }

            if (!string.IsNullOrEmpty(this.Namespace))
            {
                sb.Append(this.Namespace + "::");
            }

            sb.Append(this.Name);
            return sb.ToString();
        }

        #region properties

        public List<string> MemberCalls
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the format.
        /// </summary>
        /// <value>
        /// The format.
        /// </value>
        public string Format { get; set; }

        /// <summary>
        /// Gets or sets the field name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the namespace.
        /// </summary>
        /// <value>
        /// The namespace.
        /// </value>
        public string Namespace { get { return _namespace ?? string.Empty; } set { _namespace = value ?? string.Empty; } }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public string Type { get; set; }

        #endregion
    }
}
