using System.Collections.Generic;
using Xunit;

namespace BelneLia.BatchPlus.Operations.Configuration.Tests
{
    public class LayoutTests
    {
        [Fact]
        public void CollapsedPanelsKeepTheirSizesUntilUnset()
        {
            ConfiguratorManager manager = ConfiguratorManager.GetConfiguratorCoreSingleton();

            manager.SetCollpased("Panel", 2, 3, 4, 5, 6, 300, 200);
            Assert.True(manager.IsCollpased("Panel", 2, 3, 4, 5, 6));
            Assert.False(manager.IsCollpased("Panel", 2, 3, 4, 5, 7));
            Assert.Equal(300, manager.GetWidth("Panel", 2, 3, 4, 5, 6));

            manager.SetCollpased("Panel", 2, 3, 4, 5, 6, 310, 210);
            Assert.Equal(210, manager.GetHeight("Panel", 2, 3, 4, 5, 6));

            manager.UnsetCollpased("Panel", 2, 3, 4, 5, 6);
            Assert.False(manager.IsCollpased("Panel", 2, 3, 4, 5, 6));
            Assert.Throws<KeyNotFoundException>(() => manager.GetHeight("Panel", 2, 3, 4, 5, 6));
        }

        [Fact]
        public void OperationFormBoundsAreKeptPerOperation()
        {
            ConfiguratorManager manager = ConfiguratorManager.GetConfiguratorCoreSingleton();
            double dWidth, dHeight, dTop, dLeft;

            manager.SetOperationFormPositionAndSize(7, 800, 600, 10, 20);
            manager.GetOperationFormPositionAndSize(7, out dWidth, out dHeight, out dTop, out dLeft);

            Assert.Equal(new[] { 800.0, 600, 10, 20 }, new[] { dWidth, dHeight, dTop, dLeft });
        }
    }
}
