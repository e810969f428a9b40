internal static class PartNames
{
    /// <summary>
    /// The relationship part of a sheet, from the sheet's file name, e.g. sheet1.xml.
    /// </summary>
    public const string SheetRelationshipsPart = "/xl/worksheets/_rels/{0}.rels";

    /// <summary>
    /// A part under /xl, from its path relative to that folder, e.g. tables/table1.xml.
    /// </summary>
    public const string XlFolderPart = "/xl/{0}";
}
