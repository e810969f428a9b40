// Stand-in: the product resolves its part names and XML namespaces from strings hidden behind
// these numbers. Those strings are not held in this source, so every id is refused.
using System;

internal static class ResourceStringLoader
{
    public static string ResolveString(int id)
    {
        throw new InvalidOperationException(string.Format("The string {0} is not held in this source.", id));
    }
}
