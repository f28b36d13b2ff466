using QuariLio.Common;
using Xunit;

namespace QuariLio.Tests
{
    public class BirthNumberTests
    {
        [Theory]
        [InlineData("8808228330", true)]
        [InlineData("880822/8330", true)]
        [InlineData("8855221001", true)]
        [InlineData("530101123", true)]
        [InlineData("8808228331", false)]
        [InlineData("880822833", false)]
        [InlineData("8813228332", false)]
        [InlineData("88082283a0", false)]
        [InlineData("", false)]
        public void TryParse_AcceptsOnlyValidNumbers(string value, bool valid)
        {
            Assert.Equal(valid, BirthNumber.TryParse(value) != null);
        }

        [Fact]
        public void SlashedAndBareFormsAreEqualAndPrintBare()
        {
            var slashed = BirthNumber.TryParse("880822/8330");

            Assert.Equal(BirthNumber.TryParse("8808228330"), slashed);
            Assert.Equal("8808228330", slashed.ToString());
        }
    }
}
