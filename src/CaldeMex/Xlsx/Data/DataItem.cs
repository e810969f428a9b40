using System;
using CaldeMex.Xlsx;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Xml.XPath;

using System.Xml;

namespace CaldeMex.Xlsx.Data
{
    /// <summary>
    /// A DataItem represents the context in which data and formatting should be applied when
    /// outputting a OoXmlPackage. This context defines how certain data objects should be handled by processors.
    /// </summary>
    [Serializable]
    public abstract class DataItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataItem" /> class.
        /// </summary>
        protected DataItem()
        {
        }

        /// <summary>
        /// Fixes the built-in mappings once per process. Because RegisterNewType rejects duplicate
        /// keys, a caller registering any of these types again will throw.
        /// </summary>
        static DataItem()
        {
            RegisterNewType(typeof(int), typeof(NumberDataItem));
            RegisterNewType(typeof(short), typeof(NumberDataItem));
            RegisterNewType(typeof(long), typeof(NumberDataItem));
            RegisterNewType(typeof(decimal), typeof(NumberDataItem));
            RegisterNewType(typeof(double), typeof(NumberDataItem));

            RegisterNewType(typeof(DateTime), typeof(DateDataItem));

            RegisterNewType(typeof(string), typeof(ScalarDataItem));
            RegisterNewType(typeof(IEnumerable), typeof(TableDataItem));
            RegisterNewType(typeof(DataTable), typeof(TableDataItem));

            RegisterNewType(typeof(DBNull), typeof(EmptyDataItem));
        }

        /// <summary>
        /// Gets or sets the inner data.
        /// </summary>
        /// <value>
        /// The inner data.
        /// </value>
        protected object InnerData
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name.
        /// This is the name by which the lookuper knows this data item. It must be unique.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public virtual DataItemName Name
        {
            get;
            set;
        }

        internal static DataItem CreateFromRegisteredType(object o, Type dataType, Type convertTo, Stack<Object> running)
        {

            // ComplexObjectDataItem and TableDataItem keys take the recursion stack as a second
            // constructor argument, so cycle detection carries through nested objects.
            if (dataType == typeof(ComplexObjectDataItem) || dataType == typeof(TableDataItem))
            {
                // The target type must expose a public (registered type, Stack<object>)
                // constructor, or GetConstructor returns null and Invoke throws.
                return convertTo.GetConstructor(new Type[] { dataType, typeof(Stack<Object>) }).Invoke(new object[] { o, running }) as DataItem;
            }
            else
            {
                // The target type must expose a public single-argument constructor taking exactly
                // the registered key type, not the runtime type of the value.
                return convertTo.GetConstructor(new Type[] { dataType }).Invoke(new object[] { o }) as DataItem;
            }
        }

        /// <summary>
        /// Converts a raw object to a DataItem.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public static DataItem ConvertFrom(object data)
        {
            return CreateFromObject(data, new Stack<object>());
        }

        /// <summary>
        /// The running stack holds the objects currently being converted. A value already on it is
        /// a reference cycle and becomes empty instead of recursing forever.
        /// </summary>
        internal static DataItem CreateFromObject(object o, Stack<Object> running)
        {
            // Contains uses Equals, so an equal value such as the same string or number met again
            // further down the same chain also comes back empty.
            if (running.Contains(o))
            {
                return new EmptyDataItem();
            }

            // Every exit below must pop exactly once to keep the stack balanced for the caller.
            running.Push(o);

            if (o == null)
            {
                running.Pop();
                return new EmptyDataItem();
            }

            if (o is DataItem)
            {
                running.Pop();
                return o as DataItem;
            }

            // Enums are turned into their name text, not their numeric value.
            if (o.GetType().IsEnum)
            {
                running.Pop();
                return (DataItem)o.ToString();
            }

            #region Convert Unknown Object

            // An exact key match is tried first. Otherwise the first key that the type can be
            // assigned to wins, in dictionary order, so interface keys such as IEnumerable match.
            var t = (registeredTypes.ContainsKey(o.GetType()) ? o.GetType() : null)
                ?? registeredTypes.Keys.FirstOrDefault(dt => dt.IsAssignableFrom(o.GetType()));

			if (t != null)
			{
				// The pop happens before the call here, but for ComplexObjectDataItem it happens
				// after, so the complex object stays on the stack while its members are converted.
				running.Pop();
				return CreateFromRegisteredType(o, t, registeredTypes[t], running);
			}
			else {
				DataItem returnValue = new ComplexObjectDataItem (o, running);
				running.Pop();
				return returnValue;
			}
            #endregion
        }

        /// <summary>
        /// Gets and casts the underlying object to the specified type. This method may throw an <see cref="InvalidCastException"/>.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>The underlying object cast to that type</returns>
        public T GetAndCast<T>()
        {
            return (T)this.InnerData;
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="DataTable"/> to <see cref="TableDataItem"/>.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator DataItem(DataTable table)
        {
            return new TableDataItem(table);
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="DateTime"/> to <see cref="DateDataItem"/>.
        /// </summary>
        /// <param name="date">The date.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator DataItem(DateTime date)
        {
            return new DateDataItem(date);
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="Decimal"/> to <see cref="DataItem"/>.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>The result of the conversion</returns>
        public static implicit operator DataItem(decimal text)
        {
            return new NumberDataItem(text);
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="Double"/> to <see cref="NumberDataItem"/>.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator DataItem(double text)
        {
            return new NumberDataItem(text);
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="Int64"/> to <see cref="DataItem"/>.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>The result of the conversion</returns>
        public static implicit operator DataItem(long text)
        {
            return new NumberDataItem(text);
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="System.String"/> to <see cref="ScalarDataItem"/>.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator DataItem(string text)
        {
            return new ScalarDataItem(text);
        }

        /// <summary>
        /// Shared across all instances and not synchronized; registration is meant to happen before
        /// concurrent use.
        /// </summary>
        private static Dictionary<Type, Type> registeredTypes = new Dictionary<Type, Type>();

        /// <summary>
        /// Replaces every occurrence of the full token, markup included, in the node's inner XML,
        /// case-insensitively. Quotes are doubled to match how the token appears in the stored XML.
        /// </summary>
        internal virtual XmlNode WriteXml(XmlNode node, DataItemName itemName, WorkbookContext context)
        {
            Name = itemName;

            var tagName = itemName.ToString(true, context.GetCurrentSource());
            tagName = tagName.Replace("\"", "\"\"");

            // The value is HTML-encoded, quotes become &quot; and line breaks become &#10;, so
            // the result can be placed back into InnerXml without breaking the markup.
            node.InnerXml = StringHelper.ReplaceIgnoreCase(
                node.InnerXml,
                tagName,
                HttpUtility.HtmlEncode(ToString()).Replace("\"", "&quot;").Replace(Environment.NewLine, "&#10;"));
            return node;
        }

        /// <summary>
        /// Registers new runtime Type conversion.
        /// </summary>
        /// <param name="dataType">Type of the data - this is the type to convert to the new type.</param>
        /// <param name="dataItemType">Type of the data item - this is the type to convert to.
        /// The type must derive from DataItem.</param>
        public static void RegisterNewType(Type dataType, Type dataItemType)
        {
            // Each source type can be mapped only once.
            if (registeredTypes.ContainsKey(dataType))
                throw new ArgumentException("The type is already registered");

            // Walks the base chain. Reaching object without passing DataItem means the target is
            // not a DataItem subclass.
            Type current = dataItemType.BaseType;

            while (current != null)
            {
                if (current == typeof(object))
                {
                    throw new ArgumentOutOfRangeException("The destination type must derive from DataItem");
                }
                else if (current == typeof(DataItem))
                {
                    break;
                }
                current = current.BaseType;
            }

            registeredTypes.Add(dataType, dataItemType);
        }
    }
}
