using Welradex.Droid;
using Xunit;

namespace Welradex.Tests
{
    /// <summary>Issue 5: the admins' mail and the image server, reached through the app's settings.</summary>
    public class OutsideServersTests : DeviceTest
    {
        [Fact]
        public void An_airport_without_trips_says_so_returns_to_the_search_and_mails_the_admins()
        {
            Boot();
            string screen = Steps("start AirportSearchActivity", "click chooseAirportBtn", "pick list 1", "click searchAirportBtn");
            Assert.StartsWith("== AirportSearchActivity", screen);
            Assert.Contains("toast: لا توجد رحلات لهذا المطار", screen);

            string mail = Servers.WaitFor("[mail]");
            Assert.Contains("subject: لا توجد رحلات لهذا المطار", mail);
            Assert.Contains("body: مطار الأمير محمد بن عبدالعزيز بالمدينة", mail);
        }

        [Fact]
        public void A_served_picture_is_decoded_and_an_empty_body_gives_no_picture()
        {
            var picture = ImagesController.GetImageBitmapFromUrl(URLs.ServerURL + URLs.UserImagsPath + "driver1.png");
            Assert.Equal((48, 48), (picture.Width, picture.Height));
            Assert.Null(ImagesController.GetImageBitmapFromUrl(URLs.ServerURL + URLs.UserImagsPath + "empty.png"));
        }
    }
}
