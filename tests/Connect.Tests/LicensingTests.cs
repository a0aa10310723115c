using Connect;
using Xunit;

namespace Connect.Tests
{
    [Collection("BaseServices")]
    public class LicensingTests
    {
        [Fact]
        public void GlobalEventNamesMapToIdsBothWays()
        {
            GlobalEventBroadcaster.GetInstance();
            Assert.Equal(GlobalEvents.Id.EntitlementStateChangeId, GlobalEvents.GetEventId(GlobalEvents.EntitlementStateChange));
            Assert.Equal(GlobalEvents.STIDeviceEvent, GlobalEvents.GetEventName(GlobalEvents.Id.STIDeviceEvent));
            Assert.Equal(GlobalEvents.Id.invalidId, GlobalEvents.GetEventId("GlobalEvents::Unknown"));
        }
    }
}
