/*
 * Checks, with one xUnit fact, that the plugin info and component definition report the expected
 * name, author, component order, shared category and icons.
 */
using CobraPrint.Example;
using Xunit;

namespace CobraPrint.Tests
{
    public class PluginTests
    {
        [Fact]
        public void HostReadsThePluginAndItsComponents()
        {
            var info = new LabCompInfo();
            Assert.Equal("CobraPrint", info.Name);
            Assert.Equal("Jane Doe | John Roe", info.AuthorName);

            var definition = new Definition();
            // Mapping each component to its name makes this comparison check both order and exact
            // count.
            Assert.Equal(new[] { "CobraSettings", "CobraPrint", "CobraPreview" }, System.Array.ConvertAll(definition.Components, c => c.Name));
            Assert.All(definition.Components, c => Assert.Equal("BrivaTix", c.Category));
            // Settings is expected to have no icon.
            Assert.Null(definition.Settings.Icon_24x24);
            Assert.Equal(24, definition.Core.Icon_24x24.Width);
            Assert.Equal(24, definition.Preview.Icon_24x24.Height);
        }
    }
}
