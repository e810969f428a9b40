using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

internal sealed partial class StringLookup
{
    private void SetValues(Dictionary<string, string> values)
    {
        _values = values;
    }

    /// <summary>
    /// Reads the Relationship elements of a relationships part into the Id to Target dictionary.
    /// </summary>
    private void Load(Stream stream)
    {
        XmlDocument document = new XmlDocument();
        document.Load(stream);
        SetValues(document.GetElementsByTagName("Relationship").Cast<XmlElement>()
            .ToDictionary(r => r.GetAttribute("Id"), r => r.GetAttribute("Target")));
    }

    /// <summary>
    /// The Target as written, e.g. ../tables/table1.xml.
    /// </summary>
    public string GetFilenameById(string id)
    {
        return _values[id];
    }

    /// <summary>
    /// The part name of a workbook relationship's target, e.g. worksheets/sheet1.xml gives
    /// /xl/worksheets/sheet1.xml.
    /// </summary>
    public string Lookup(string id)
    {
        return string.Format(PartNames.XlFolderPart, GetFilenameById(id));
    }
}
