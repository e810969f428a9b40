using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace CaldeMex.Xlsx.Data
{
  /// <summary>
  /// This class represents all of the <see cref="DataItem"/> objects that 
  /// will be used to look up values in a given document. This mainly stores
  /// <see cref="DataItem"/> items by name.
  /// </summary>
  [Serializable]
  public class DocumentDataSource
  {
    private Dictionary<DataItemName, DataItem> _internalSource;

    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentDataSource" /> class.
    /// </summary>
    [DebuggerStepThrough]
    public DocumentDataSource()
    {
      // The regex is cleared and then reset to the shared default, so a new source never carries
      // another source's custom delimiters.
      _internalSource = new Dictionary<DataItemName, DataItem>();
      CurrentRegex = null;
      _startingToken = "\"";
      _endingToken = "\"";
      SetSourceName(string.Empty);
      CurrentRegex = cachedRegex;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentDataSource" /> class.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    public DocumentDataSource(Dictionary<DataItemName, DataItem> parameters)
    {
      _internalSource = new Dictionary<DataItemName, DataItem>();
      CurrentRegex = null;
      _startingToken = "\"";
      _endingToken = "\"";
      // Uses the caller's dictionary directly, not a copy, so later changes on either side are
      // shared.
      _internalSource = parameters;
      CurrentRegex = cachedRegex;
    }

    /// <summary>
    /// The default pattern uses a double quote as both the opening and the closing delimiter.
    /// </summary>
    internal static Regex cachedRegex = BuildTokenRegex("\"", "\"");

    internal Regex CurrentRegex;

    /// <summary>
    /// Converts from.
    /// </summary>
    /// <param name="o">The o.</param>
    /// <returns></returns>
    public static DocumentDataSource ConvertFrom(object o)
    {
      return CreateFromObject(o, new Stack<object>());
    }

    internal static DocumentDataSource CreateFromObject(object o, Stack<Object> running)
    {
      // Pushed so that a property pointing back to o is seen as a cycle by
      // DataItem.CreateFromObject.
      running.Push(o);
      
      DocumentDataSource data = new DocumentDataSource();
      // Only public instance properties are read. Indexed properties fail in GetValue and become
      // empty.
      System.Reflection.PropertyInfo[] properties = o.GetType().GetProperties();
      foreach (var property in properties)
      {
        data[property.Name] = DataItem.CreateFromObject(GetValue(o, property.Name, 0),running);
      }
      running.Pop();
      return data;
    }

    internal static Regex BuildTokenRegex(string startingToken, string endingToken)
    {
      // Groups are read by name in DataItemName.ParseAll. Renaming Type, Namespace, Name,
      // MemberCall or Format here breaks parsing.
      return new Regex(string.Format("{0}[\\s\\t\\r\\n]*(((?<Type>\\w+):)?((?<Namespace>[\\w,\\ ]*[\\w]+)::)?(?<Name>[\\w\\ ]+)(?<MemberCall>('|)(\\.*[\\w]+(\\([^\\)]*?\\)|))+('|))?('?x:(?<Format>[^\']+?))?)[\\s\\t\\r\\n]*{1}", Regex.Escape(startingToken), Regex.Escape(endingToken)));
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="propertyName">Name of the property.</param>
    /// <param name="nesting">The nesting.</param>
    /// <returns></returns>
    public static object GetValue(object value, string propertyName, int nesting)
    {
      try
      {
        return value.GetType().GetProperty(propertyName).GetValue(value, null);
      }
      catch
      {
        return new EmptyDataItem();
      }
    }

    internal void RebuildRegex()
    {
      CurrentRegex = BuildTokenRegex(_startingToken, _endingToken);
    }

    private string _endingToken;

    /// <summary>
    /// Gets or sets the ending token.
    /// </summary>
    /// <value>
    /// The ending token.
    /// </value>
    public string EndingToken
    {
      get
      {
        return _endingToken;
      }
      // Setting a delimiter rebuilds the regex immediately. Setting both rebuilds twice, and the
      // intermediate pattern mixes the new and old delimiters.
      set
      {
        _endingToken = value;
        RebuildRegex();
      }
    }

    [DebuggerStepThrough]
    internal Dictionary<DataItemName, DataItem> GetSource()
    {
      return _internalSource;
    }

    internal void SetSource(Dictionary<DataItemName, DataItem> value)
    {
      _internalSource = value;
    }

    /// <summary>
    /// Gets or sets the <see cref="DataItem"/> with the specified key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns>The <see cref="DataItem"/></returns>
    public DataItem this[DataItemName key]
    {
      [DebuggerStepThrough]
      get
      {
        // An entry stored under the full key is found first. Otherwise the getter looks up by Name
        // alone, a fresh parse of that text without namespace, so "NS::NAME" finds a row's NAME.
        if (!GetSource().ContainsKey(key))
          key = key.Name;
        if (!GetSource().ContainsKey(key))
        {
          return new EmptyDataItem();
        }

        return GetSource()[key];
      }
      [DebuggerStepThrough]
      set
      {
        // The stored item's Name is overwritten with the key, so one DataItem placed under two
        // keys keeps only the last name.
        GetSource()[key] = value;
        value.Name = key;
      }
    }

    /// <summary>
    /// Gets the keys.
    /// </summary>
    /// <value>
    /// The keys.
    /// </value>
    public Dictionary<DataItemName, DataItem>.KeyCollection Keys
    {
      get { return GetSource().Keys; }
    }

    private string sourceName;

    internal string GetSourceName()
    {
      return sourceName;
    }

    internal void SetSourceName(string value)
    {
      sourceName = value;
    }

    private string _startingToken;

    /// <summary>
    /// Gets or sets the starting token.
    /// </summary>
    /// <value>
    /// The starting token.
    /// </value>
    public string StartingToken
    {
      get
      {
        return _startingToken;
      }
      set
      {
        _startingToken = value;
        RebuildRegex();
      }
    }

    /// <summary>
    /// Gets or sets the empty value.
    /// By setting this value, you can specify which value should appear if a value cannot be found.
    /// </summary>
    /// <value>The empty value.</value>
    public string EmptyValue { get; set; }
  }
}
