using Xunit;

namespace Welradex.Tests
{
    public class LaunchTests : DeviceTest
    {
        [Fact]
        public void Splash_opens_Start_without_a_stored_user_and_the_home_screen_with_one()
        {
            Assert.StartsWith("== StartActivity", Boot());

            LogIn();
            Assert.StartsWith("== UserHomeActivity", Boot());
        }
    }
}
