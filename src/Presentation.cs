internal static class Presentation
{
    /// <summary>
    /// The text put before a complex object's own text.
    /// </summary>
    public const string RowsBand = "";
}
