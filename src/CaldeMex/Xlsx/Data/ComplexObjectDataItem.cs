/*
 * Wraps an object or a data source as a DataItem whose inner value is a DocumentDataSource, so
 * that a cell can reach into its fields. Each constructor sets ScalarText to Presentation.RowsBand
 * followed by the object's text or the source name, and stores the source as InnerData. WriteXml
 * records the name the item is written under, and ToString later uses that name's member calls to
 * walk down through nested items to the value it shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO.Compression;
using CaldeMex.Xlsx.LowLayer;

namespace CaldeMex.Xlsx.Data
{
    /// <summary>
    /// 复杂对象的数据项，支持更丰富的数据结构。此数据项可以用于数据集拥有内联字段的单元格。
    /// </summary>
    [Serializable()]
    public class ComplexObjectDataItem : DataItem
    {
        /// <summary>
        /// 创建复杂对象数据项。
        /// </summary>
        /// <param name="data">复杂对象。</param>
        public ComplexObjectDataItem(object data)
        {
            ScalarText = Presentation.RowsBand + data.ToString();
            InnerObject = DocumentDataSource.ConvertFrom(data);
        }

        /// <summary>
        /// Hands the caller's cast stack to CreateFromObject instead of going through ConvertFrom.
        /// </summary>
        internal ComplexObjectDataItem(object data, Stack<object> castStack)
        {
            ScalarText = Presentation.RowsBand + data.ToString();
            InnerObject = DocumentDataSource.CreateFromObject(data, castStack);
        }

        /// <summary>
        /// 创建复杂对象数据项。
        /// </summary>
        /// <param name="source">复杂数据源。</param>
        public ComplexObjectDataItem(DocumentDataSource source)
        {
            ScalarText = Presentation.RowsBand + source.GetSourceName() ?? string.Empty;
            InnerObject = source;
        }

        /// <summary>
        /// 获取或设置内部对象。
        /// </summary>
        public DocumentDataSource InnerObject
        {
            get
            {
                // Yields null when InnerData holds anything other than a DocumentDataSource.
                return InnerData as DocumentDataSource;
            }
            set
            {
                InnerData = value;
            }
        }

        /// <summary>
        /// 获取或设置文本。
        /// </summary>
        public string ScalarText { get; set; }

        internal override System.Xml.XmlNode WriteXml(System.Xml.XmlNode node, DataItemName name, WorkbookContext state)
        {
            //运用复杂字段之前取下相应名称。
            Name = name;
            // The name stored above is what ToString later reads its member calls and format from.
            return base.WriteXml(node, name, state);
        }

        /// <summary>
        /// 返回文本。
        /// </summary>
        /// <returns>返回文本形式。</returns>
        public override string ToString()
        {
            object result = ScalarText;

            if (Name.MemberCalls.Count() != 0)
            {
                result = this;
                for (int index = 0; index < Name.MemberCalls.Count; index++)
                {
                    // Every step except the last must produce a ComplexObjectDataItem, or the
                    // as-cast gives null and the next indexing throws. For calls a then b, this
                    // reads this.InnerObject[a], then that item's InnerObject[b].
                    result = (result as ComplexObjectDataItem).InnerObject[(DataItemName)Name.MemberCalls[index]];
                }
            }

            // Passes this item's format on to the resolved item, so the value prints as this name
            // asks.
            if (result is DataItem)
            {
                ((DataItem)result).Name.Format = Name.Format;
            }

            return result.ToString();
        }
    }
}
