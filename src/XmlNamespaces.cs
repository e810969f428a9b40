using System.Xml;

internal sealed class XmlNamespaces
{
    /// <summary>
    /// The SpreadsheetML main namespace, which cell elements such as the formula are created in.
    /// </summary>
    public const string DataNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

    /// <summary>
    /// Registers three prefix and namespace pairs on the document's name table, so XPath queries on
    /// this document can use those prefixes.
    /// </summary>
    public static XmlNamespaceManager CreateNamespaceManager(XmlDocument document)
    {
        XmlNamespaceManager manager = new XmlNamespaceManager(document.NameTable);
        manager.AddNamespace(ResourceStringLoader.ResolveString(2092928733), ResourceStringLoader.ResolveString(2092927685));
        manager.AddNamespace(ResourceStringLoader.ResolveString(2092928708), ResourceStringLoader.ResolveString(2092928719));
        manager.AddNamespace(ResourceStringLoader.ResolveString(2092928520), ResourceStringLoader.ResolveString(2092928624));
        return manager;
    }
}
