using Xunit;

namespace MeltaRo.Tests
{
    public class StorefrontTests
    {
        [Fact]
        public void HomePageIsServed()
        {
            var site = new Site();
            site.Get("");
            Assert.Equal(200, site.Status);
            Assert.Contains("__VIEWSTATE", site.Html);
        }
    }
}
