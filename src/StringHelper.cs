using System.Text;

/// <summary>
/// A short method which can let you replace some substrings without matter the case.
/// </summary>
public static class StringHelper
{
    /// <summary>
    /// Replaces every occurrence of str1 with str2, matched with culture-aware case-insensitive
    /// comparison. A null or empty str1 returns the input unchanged.
    /// </summary>
    public static string ReplaceIgnoreCase(this string main, string str1, string str2)
    {
        if (string.IsNullOrEmpty(str1))
        {
            return main;
        }

        int i = main.IndexOf(str1, System.StringComparison.CurrentCultureIgnoreCase);
        while (i != -1)
        {
            StringBuilder sb =new StringBuilder(main);

            sb.Remove(i, str1.Length);
            sb.Insert(i, str2);
            main = sb.ToString();
            // The search resumes after the inserted text, so a str2 that contains str1 does not
            // loop forever.
            i = main.IndexOf(str1, i + (str2 ?? string.Empty).Length, System.StringComparison.CurrentCultureIgnoreCase);
        }
        return main;
    }
}
