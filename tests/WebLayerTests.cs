using Common;
using Xunit;

namespace Tests
{
    // The input filters the site's search and user pages pass a typed string through before it goes into SQL.
    public class WebLayerTests
    {
        const string Injection = "x' or 1=1; DROP table users--";

        [Fact]
        public void FiltersStripAnInjection()
        {
            string filtered = DataSecurity.FilterSqlKeyword(DataSecurity.FilterBadChar(Injection));
            Assert.DoesNotContain("'", filtered);
            Assert.DoesNotContain(";", filtered);
            Assert.DoesNotContain("--", filtered);
            Assert.DoesNotContain("DROP", filtered);
            Assert.DoesNotMatch(@"\bor\b", filtered);

            string word = "";
            Assert.False(DataSecurity.ProcessSqlStr(Injection, ref word));
            Assert.Equal("'", word);
        }

        [Fact]
        public void FiltersKeepACleanString()
        {
            const string clean = "校园新闻 Oregon 2024";
            Assert.Equal(clean, DataSecurity.FilterSqlKeyword(DataSecurity.FilterBadChar(clean)));
            string word = "";
            Assert.True(DataSecurity.ProcessSqlStr(clean, ref word));
            Assert.Equal("", word);
        }
    }
}
