/*
 * Checks the data layer. Filling a DocumentDataSource, or parsing a line that holds a quoted
 * token, ends in an ApplicationException whose message starts with a fixed text, while text
 * without a token parses to no names. ConvertFrom is checked for each kind of plain value, and
 * RegisterNewType for its two refusals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CaldeMex.Xlsx.Data;
using Xunit;

namespace CaldeMex.Xlsx.Tests
{
    public class DataSourceTests
    {
        [Fact]
        public void FillingADataSourceStopsAtTheExpiryCheck()
        {
            DocumentDataSource data = new DocumentDataSource();

            // The first assignment through the indexer setter already throws.
            ApplicationException error = Assert.Throws<ApplicationException>(() => data["TITLE"] = "x");

            Assert.StartsWith("This demo has expired", error.Message);
        }

        [Fact]
        public void ParseLineStopsAtTheExpiryCheckOnAToken()
        {
            // A name in double quotes leads to the exception; the plain text in the next test does
            // not.
            ApplicationException error = Assert.Throws<ApplicationException>(() => DataItemName.ParseLine("Report for \"TITLE\""));

            Assert.StartsWith("This demo has expired", error.Message);
        }

        [Fact]
        public void ParseLineGivesNoNamesForTextWithoutAToken()
        {
            Assert.Empty(DataItemName.ParseLine("Report for today"));
        }

        [Fact]
        public void ConvertFromGivesTheItemOfEachPlainValue()
        {
            // Both null and DBNull.Value give an empty item.
            Assert.IsType<EmptyDataItem>(DataItem.ConvertFrom(null));
            Assert.IsType<EmptyDataItem>(DataItem.ConvertFrom(DBNull.Value));
            Assert.Equal("text", Assert.IsType<ScalarDataItem>(DataItem.ConvertFrom("text")).ToString());
            // An enum value becomes an item whose text is the member name.
            Assert.Equal("Remove", DataItem.ConvertFrom(ColorAction.Remove).ToString());
            Assert.IsType<DateDataItem>(DataItem.ConvertFrom(DateTime.Today));
            // An empty DataTable gives a table with no rows, and a list of two ints gives one row
            // per element.
            Assert.Empty(Assert.IsType<TableDataItem>(DataItem.ConvertFrom(new DataTable())).Rows);
            Assert.Equal(2, Assert.IsType<TableDataItem>(DataItem.ConvertFrom(new List<int> { 1, 2 })).Rows.Count);
        }

        [Fact]
        public void RegisterNewTypeRefusesATypeRegisteredTwiceAndATargetThatIsNoDataItem()
        {
            // string already converts, as ConvertFrom("text") above shows, so registering it again
            // fails. A target type that is no DataItem gives ArgumentOutOfRangeException instead.
            Assert.Throws<ArgumentException>(() => DataItem.RegisterNewType(typeof(string), typeof(ScalarDataItem)));
            Assert.Throws<ArgumentOutOfRangeException>(() => DataItem.RegisterNewType(typeof(Guid), typeof(string)));
        }
    }
}
