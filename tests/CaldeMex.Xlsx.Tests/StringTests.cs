/*
 * Checks the case-insensitive replace extension, and checks that each shared string is stored only
 * once.
 */
using CaldeMex.Xlsx.LowLayer;
using Xunit;

namespace CaldeMex.Xlsx.Tests
{
    public class StringTests
    {
        [Theory]
        [InlineData("Abc abc ABC", "abc", "x", "x x x")]
        [InlineData("aAa", "a", "aa", "aaaaaa")]
        [InlineData("same", "", "x", "same")]
        public void ReplaceIgnoreCaseReplacesEveryOccurrenceInAnyCase(string text, string search, string replacement, string expected)
        {
            // In the second case each "A" or "a" becomes "aa", so three letters give six; an empty
            // search text leaves the text as it is.
            Assert.Equal(expected, text.ReplaceIgnoreCase(search, replacement));
        }

        [Fact]
        public void AddStringGivesTheExistingIndexForADuplicate()
        {
            SharedStringManager strings = new SharedStringManager();

            Assert.Equal(0, strings.AddString("a"));
            Assert.Equal(1, strings.AddString("b"));
            // A repeated string gets its first index back, so "a" stays 0 and does not become 2.
            Assert.Equal(0, strings.AddString("a"));
        }
    }
}
