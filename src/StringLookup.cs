/*
 * Builds a string-to-string table that is either empty or loaded from a stream or from a part of
 * an open package.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;

internal sealed partial class StringLookup
{
    private Dictionary<string, string> _values;

    public StringLookup()
    {
        SetValues(new Dictionary<string, string>());
    }

    public StringLookup(Package package, string partPath)
    {
        // The part path is read as a relative URI, and the stream is disposed once Load returns.
        using (Stream stream = package.GetPart(new Uri(partPath, UriKind.Relative)).GetStream())
        {
            Load(stream);
        }
    }

    public StringLookup(Stream stream)
    {
        Load(stream);
    }
}
