/*
 * Builds OneSignal push notification payloads for items, riders, price offers, accepted offers,
 * finished deliveries and password-reset requests, and posts each one to the OneSignal REST
 * notifications endpoint. Each public method assembles an Arabic heading and body from the passed
 * models, using SCD.getCityName to turn origin and destination values into names. It escapes the
 * text with Json, splices it into a hand-written JSON string, encodes that as UTF-8 and passes the
 * bytes to SendNotification. Recipients are chosen either by included_segments, which reach admin
 * audiences, or by tag filters. A tag value is a one- or two-letter prefix plus a mobile, city or
 * object id. Many user-facing methods first call their admin counterpart and then send their own
 * message, and some call OneSignal.SendTag so that later filtered messages can reach the current
 * device. SendNotification posts synchronously and logs the outcome instead of returning it.
 */
using System;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SQLite;
using Welradex.Droid.ParseClasses.Models;
using Welradex.Droid.ParseClasses.APIs;
using System.Net;
using Android;
using System.IO;
using Welradex.Droid.Class.Core;
using Com.OneSignal;

namespace Welradex.Droid
{
    /// <summary>
    /// Keeps no per-call state: every method builds its own payload from its arguments. The only
    /// instance state is the city-name lookup and the credentials that SendNotification and some
    /// payloads read.
    /// </summary>
    public class SendPushNotifications
    {
        /// <summary>
        /// Written into app_id only by acceptedRiderNotification, deletedTripRiderNotification and
        /// ResetPasswordRequest. The other builders write the app id literal directly into their
        /// JSON, so both places must agree.
        /// </summary>
        string AppId = "YOUR_ONESIGNAL_APP_ID";
        /// <summary>
        /// Sent verbatim as the authorization header value on every request in SendNotification, so
        /// it has to keep its "Basic " scheme prefix in front of the key.
        /// </summary>
        string RestId = "Basic YOUR_ONESIGNAL_REST_API_KEY";

        private static string  oneSignalDebugMessage;
        // OneSignal's REST API for notifications
        public static String ApiURL = "https://onesignal.com/api/v1/notifications";
        /// <summary>
        /// City-name lookup behind every heading that names a route. getCityName receives the from
        /// and to values of the trip, item or rider passed to each method.
        /// </summary>
        StationsCoreData SCD = new StationsCoreData();
        public SendPushNotifications()
        {
        }

        // text put inside a JSON string: quotes, backslashes and line breaks escaped
        static string Json(string text)
        {
            // Every payload wraps this result in literal quotes. An unescaped quote, or the \n
            // separators the bodies use, would end the string early and make the request body
            // invalid JSON. Callers also pad each value with one space on both sides inside the
            // quotes, so the delivered text begins and ends with a space.
            return System.Web.HttpUtility.JavaScriptStringEncode(text);
        }



        //========================================================== Item send push notifications ======================================================

        public void AddItemToTripNotification(Item item, Trip trip, Driver driver)
        {

            // An empty tripId means the item is not on a trip yet, so only the admin new-request
            // notice goes out. A null tripId is not equal to "" and takes the else branch, where
            // driver and trip fields are read.
            if (item.tripId == "")//no driver
            {
                NewItemRequestAdminNotification(item, trip, driver);
                // Tags the current device with item = "i" + ownerMobile; an owner mobile of 512
                // gives "i512". NewOfferItem_Notification later filters on exactly this value, so
                // the "i" prefix must stay the same in both places.
                OneSignal.SendTag("item", "i" + item.ownerMobile);
            } else {


                // Admins are notified first. The driver message built below uses the same heading
                // and body text as ItemAddedAdminNotification, so an edit to one usually belongs
                // in the other.
                ItemAddedAdminNotification(item, trip, driver);
                var heading = " ارسالية جديدة على رحلتك من " + SCD.getCityName(trip.from) + "  إلى " + SCD.getCityName(trip.to);
                var content = "";

                content = content + "النوع: " + item.itemType;
                content = content + "\n المرسل:  " + item.ownerName;
                // The owner's mobile is shown after "0 ": an ownerMobile of 512345 appears as "0
                // 512345".
                content = content + "\n جوال المرسل: 0 " + item.ownerMobile;
                content = content + "\n\n افتح نافذة الإشعارات لمزيد من التفاصيل";


                // The same Arabic text is given under both the en and ar keys. The filter limits
                // delivery to devices whose mobile tag equals "m" + driver.mobile, for example
                // "m512" for a driver mobile of 512.
                var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                                        + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\"," + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + "\"},"
                                                                        + "\"headings\": {\"en\":  \" " + Json(heading) + " \" , \"ar\":  \" " + Json(heading) + " \" },"
                                                                        + "\"filters\": [{\"field\": \"tag\", \"key\": \"mobile\", \"relation\": \"=\", \"value\": \"m" + driver.mobile + "\"}]" + "}");
                // Set in both branches, so the owner's device is tagged for item offers whether or
                // not the item already has a trip.
                OneSignal.SendTag("item", "i" + item.ownerMobile);
                SendNotification(byteArray);

            }
        }

        /// <summary>
        /// Admin copy of the driver's new-item notice. It has the same heading and body but goes to
        /// the Managers and ItemAdmins segments instead of a tag filter. Only trip.from and trip.to
        /// feed the heading.
        /// </summary>
        public void ItemAddedAdminNotification(Item item, Trip trip, Driver driver)
        {
            var heading = " ارسالية جديدة على رحلتك من " + SCD.getCityName(trip.from) + "  إلى " + SCD.getCityName(trip.to);
            var content = "";

            content = content + "النوع: " + item.itemType;
            content = content + "\n المرسل:  " + item.ownerName;
            content = content + "\n جوال المرسل: 0 " + item.ownerMobile;
            content = content + "\n\n افتح نافذة الإشعارات لمزيد من التفاصيل";
           

            // included_segments reaches every subscriber in the named segments rather than one
            // tagged device.
            var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                               + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\"," + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + "\"},"
                                                               + "\"headings\": {\"en\":  \" " + Json(heading) + " \" , \"ar\":  \" " + Json(heading) + " \" },"
                                                               + "\"included_segments\": [\"Managers\" , \"ItemAdmins\" ]" + "}");

            SendNotification(byteArray);
        }


        /// <summary>
        /// Used when the item has no trip yet. The body carries type, sender and sender mobile, but
        /// not the closing line the trip-attached notices add. The heading uses the trip's cities,
        /// so trip must not be null even on this path.
        /// </summary>
        public void NewItemRequestAdminNotification(Item item, Trip trip, Driver driver)
        {
            var heading = " طلب توصيل إرسالية جديدة من " + SCD.getCityName(trip.from) + "  إلى " + SCD.getCityName(trip.to);
            var content = "";

            content = content + "النوع: " + item.itemType;
            content = content + "\n المرسل:  " + item.ownerName;
            content = content + "\n جوال المرسل: 0 " + item.ownerMobile;


            // Goes to the same Managers and ItemAdmins segments as ItemAddedAdminNotification;
            // only the heading and body differ.
            var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                               + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\"," + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + "\"},"
                                                               + "\"headings\": {\"en\":  \" " + Json(heading) + " \" , \"ar\":  \" " + Json(heading) + " \" },"
                                                               + "\"included_segments\": [\"Managers\" , \"ItemAdmins\" ]" + "}");

            SendNotification(byteArray);
        }



        //========================================================== Rider push notifications ======================================================
        public void AddRiderToTripNotification(Rider rider, Trip trip, Driver driver)
        {
            // Same split as for items: an empty tripId sends only the admin request notice, while
            // any other value, null included, notifies admins and the driver.
            if (rider.tripId == "")
            {
                NewRiderRequestAdminNotification(rider, trip, driver);
                // Tags the current device with rider = "r" + rider.mobile.
                // NewOfferRider_Notification, acceptedRiderNotification and
                // deletedTripRiderNotification all filter on this value.
                OneSignal.SendTag("rider", "r" + rider.mobile);
            } else {

                RiderAddedAdminNotification(rider, trip, driver);
                // rider.age is placed at the front of the driver's heading. The admin copies show
                // it as its own body line instead.
                var heading = rider.age + " راكب  جديد على رحلتك من " + SCD.getCityName(trip.from) + " إلى  " + SCD.getCityName(trip.to);
                var content = "";

                content = content + "اسم الراكب:" + rider.name;

                content = content + "\n جوال الراكب : 0" + rider.mobile;
                content += "\n افتح نافذة الإشعارات لمزيد من التفاصيل";

          
                        // The {"operator": "OR"} entry between the two tag conditions makes
                        // OneSignal match devices tagged with mobile "m" + driver.mobile or with
                        // objectId equal to driver.objectId. Without it, OneSignal would require
                        // both conditions to hold.
                        var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                                                + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                                                                + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                                                                                + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"},"
                                                                                + "\"filters\": [{\"field\": \"tag\", \"key\": \"mobile\", \"relation\": \"=\", \"value\": \"m" + driver.mobile + "\" },"
                                                                                                + "{\"operator\": \"OR\"},"
                                                                                                + "{\"field\": \"tag\", \"key\": \"objectId\", \"relation\": \"=\", \"value\": \"" + driver.objectId + "\"}]"

                                                                                 + "}"
                                                       
                                                           );
                SendNotification(byteArray);
                // Whichever branch runs, the current device ends up tagged for rider offers.
                OneSignal.SendTag("rider", "r" + rider.mobile);
            }
        }

        /// <summary>
        /// Admin copy for a rider added to a trip. Unlike the item counterpart, which uses
        /// ItemAdmins, it goes to the Managers and OffersAdmins segments.
        /// </summary>
        public void RiderAddedAdminNotification(Rider rider, Trip trip, Driver driver)
        {
            var heading = " راكب  جديد على رحلتك من " + SCD.getCityName(trip.from) + " إلى  " + SCD.getCityName(trip.to);
            var content = "";

            content = content + "اسم الراكب:" + rider.name;
            // rider.age fills the line after the rider's name; the heading here does not include
            // it.
            content = content + "\n العدد :" + rider.age;
            content = content + "\n جوال الراكب : 0" + rider.mobile;
            content += "\n افتح نافذة الإشعارات لمزيد من التفاصيل";


            // Heading keys are written ar first, then en. Key order does not matter to a JSON
            // reader, so the payload is equivalent to the item ones.
            var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                   + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                                   + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                                                   + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"}," + "\"included_segments\": [\"Managers\" , \"OffersAdmins\"]" + "}");

            SendNotification(byteArray);
        }


        /// <summary>
        /// Sent from AddRiderToTripNotification when the rider has no trip. It has the same body as
        /// RiderAddedAdminNotification with a different heading, and goes to the same segments.
        /// </summary>
        public void NewRiderRequestAdminNotification(Rider rider, Trip trip, Driver driver)
        {
            var heading = " طلب توصيل راكب جديد " + SCD.getCityName(trip.from) + " إلى  " + SCD.getCityName(trip.to);
            var content = "";

            content = content + "اسم الراكب:" + rider.name;
            content = content + "\n العدد :" + rider.age;
            
            content = content + "\n جوال الراكب : 0" + rider.mobile;
            content += "\n افتح نافذة الإشعارات لمزيد من التفاصيل";


            var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                   + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                                   + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                                                   + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"}," + "\"included_segments\": [\"Managers\" , \"OffersAdmins\"]" + "}");

            SendNotification(byteArray);
        }

        /// <summary>
        /// Addresses one driver chosen by the caller through driverId, which is matched against the
        /// objectId tag. The route comes from item.from and item.to, not from a trip. The body has
        /// no sender mobile, only type, sender name and a closing line.
        /// </summary>
        public void NewItemRequestDriverNotification(Item item, string driverId)
        {
            var heading = " طلب توصيل إرسالية من " + SCD.getCityName(item.from) + "  إلى " + SCD.getCityName(item.to);
            var content = "";

            int Mobile = 333333;


            content = content + "النوع: " + item.itemType;
            content = content + "\n المرسل:  " + item.ownerName;

            content += "\n مزيد من التفاصيل في صفحة الطلبات ";


            // Two tag conditions joined by OR: a device matches on the mobile tag or on objectId
            // equal to driverId.
            var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                    + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                    + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + "\"},"
                                    + "\"headings\": {\"en\":  \" " + Json(heading) + " \" , \"ar\":  \" " + Json(heading) + " \" },"
                                    + "\"filters\": [{\"field\": \"tag\", \"key\": \"mobile\", \"relation\": \"=\", \"value\": \"m" + Mobile + "\" },"
                                                     + "{\"operator\": \"OR\"},"
                                                     + "{\"field\": \"tag\", \"key\": \"objectId\", \"relation\": \"=\", \"value\": \"" + driverId + "\"}]"                         
                                     + "}"
            );

            SendNotification(byteArray);
        }


        /// <summary>
        /// Rider version of the single-driver request. It names the rider and the rider.age count,
        /// and targets the driver through the objectId tag set to driverId.
        /// </summary>
        public void NewRiderRequestDriverNotification(Rider rider, string driverId)
        {
              var heading = " طلب توصيل راكب من " + SCD.getCityName(rider.from) + " إلى  " + SCD.getCityName(rider.to);
            int Mobile = 333333;
            var content = "";


            content = content + "اسم الراكب:" + rider.name;
            content = content + "\n العدد :" + rider.age;
            content += "\n مزيد من التفاصيل في صفحة الطلبات ";
            
    var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                         + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                                         + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                                                          + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"},"
                                                          + "\"filters\": [{\"field\": \"tag\", \"key\": \"mobile\", \"relation\": \"=\", \"value\": \"m" + Mobile + "\" },"
                                                                     + "{\"operator\": \"OR\"},"
                                                                     + "{\"field\": \"tag\", \"key\": \"objectId\", \"relation\": \"=\", \"value\": \"" + driverId + "\"}]"

                                                         + "}"
                                               );

            // Debug output only. It records the target id before the network call, so a failure
            // logged by SendNotification can be matched to it.
            System.Diagnostics.Debug.Write("sending notifications to : " + driverId );

            SendNotification(byteArray);
        }


        /// <summary>
        /// Broadcasts to every device tagged city = "c" + city; for example, city 7 gives "c7".
        /// rider.from and rider.to only feed the heading, so the city argument alone decides who is
        /// reached.
        /// </summary>
        public void NewRiderRequestCityDriversNotification(Rider rider, int city)
        {
              var heading = "طلب توصيل ركاب من " + SCD.getCityName(rider.from) + " إلى  " + SCD.getCityName(rider.to);
            var content = "";


            content = content + "اسم الراكب:" + rider.name;
            content = content + "\n العدد :" + rider.age;
            content += "\n مزيد من التفاصيل في صفحة الطلبات ";
           
            // Single filter with no OR entry. Unlike the per-driver methods, no objectId fallback
            // applies here.
            var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                               + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                                               + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                                                           + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"},"
                                                           + "\"filters\": [{\"field\": \"tag\", \"key\": \"city\", \"relation\": \"=\", \"value\": \"c" + city + "\"}]"
                                                           + "}");

            SendNotification(byteArray);
        }





        //========================================================== Offers item ======================================================

        public void NewOfferItem_Notification(Item item, Drivers driver, string offerPrice)
        {
            // Admins are notified before the owner. If the admin send throws anything other than a
            // WebException, the owner's message is never built.
            NewOfferItem_AdminNotification(item, driver, offerPrice);

            var heading = " عرض سعر لتوصيل إرساليتك من  " + SCD.getCityName(item.from) + "  إلى " + SCD.getCityName(item.to);
            var content = "";

             // content starts empty, so this "\n" makes the body's first line blank.
             content = content + "\nالسعر المعروض : " + offerPrice;
            content = content + "\n  السائق " + driver.fullName;

            content += "\n مزيد من التفاصيل في صفحة الطلبات ";


            // Filtered on item = "i" + item.ownerMobile, the tag that AddItemToTripNotification
            // sets on the owner's device. An owner whose device never received that tag gets
            // nothing from this send.
            var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                               + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                                               + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                                                           + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"},"
                                                           + "\"filters\": [{\"field\": \"tag\", \"key\": \"item\", \"relation\": \"=\", \"value\": \"i" + item.ownerMobile + "\" }]"
                                                           + "}");

            SendNotification(byteArray);
        }

        /// <summary>
        /// Admin view of an item offer. Besides the price and driver name, it includes both the
        /// driver's and the owner's mobiles, each shown with a leading "0".
        /// </summary>
        public void NewOfferItem_AdminNotification(Item item, Drivers driver, string offerPrice)
        {
            var heading = " عرض توصيل إرسالية " + SCD.getCityName(item.from) + "  إلى " + SCD.getCityName(item.to);
            var content = "";

            content = content + "\n" + item.itemType;
            content = content + "\nالسعر المعروض : " + offerPrice;
            content = content + "\n  السائق " + driver.fullName;
            // A driver mobile of 512 is displayed as "0512"; no space follows the 0 here, unlike
            // the trip-added notices.
            string driverMobile = "0" + driver.mobile;
            content = content + "\n الجوال: " + driverMobile;

        content += "\n مزيد من التفاصيل في صفحة الطلبات ";
        content = content + "\n  العميل " + item.ownerName;
            string itemMobile = "0" + item.ownerMobile;
            content = content + "\n الجوال: " + itemMobile;


           

           // Goes to Managers and OffersAdmins; no tag filter reaches the owner or driver from
           // this method.
           var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                   + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                                   + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                                                   + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"}," + "\"included_segments\": [\"Managers\" , \"OffersAdmins\"]" + "}");


            SendNotification(byteArray);
        }

        /// <summary>
        /// Same order as the item offer: the admin copy is sent first, then the rider, matched by
        /// the rider tag.
        /// </summary>
        public void NewOfferRider_Notification(Rider rider, Drivers driver, string offerPrice)
        {
            NewOfferRider_AdminNotification(rider, driver, offerPrice);

            var heading = "عرض سعر للتوصيل من  " + SCD.getCityName(rider.from) + "  إلى " + SCD.getCityName(rider.to);
            var content = "";

           content = content + "\nالسعر المعروض : " + offerPrice;
            content = content + "\n  السائق " + driver.fullName;

            content += "\n مزيد من التفاصيل في صفحة الطلبات ";


            // Matches rider = "r" + rider.mobile, the value AddRiderToTripNotification tags onto
            // the rider's device; a rider mobile of 512 needs the tag "r512".
            var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                               + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                                               + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                                                           + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"},"
                                                           + "\"filters\": [{\"field\": \"tag\", \"key\": \"rider\", \"relation\": \"=\", \"value\": \"r" + rider.mobile + "\" }]"
                                                           + "}");

            SendNotification(byteArray);
        }

        /// <summary>
        /// Admin view of a rider offer: price, driver name, rider name and the rider's mobile. No
        /// driver mobile is included, unlike the item counterpart.
        /// </summary>
        public void NewOfferRider_AdminNotification(Rider rider, Drivers driver, string offerPrice)
        {
            var heading = "عرض سعر للتوصيل راكب" + SCD.getCityName(rider.from) + "  إلى " + SCD.getCityName(rider.to);
            var content = "";

            content = content + "\nالسعر المعروض : " + offerPrice;
            content = content + "\n  السائق " + driver.fullName;
              content = content + "\n  العميل " + rider.name;
            string riderMobile = "0" + rider.mobile;
            content = content + "\n الجوال: " + riderMobile;
            content += "\n مزيد من التفاصيل في صفحة الطلبات ";


             var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                     + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                                     + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                                                     + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"}," + "\"included_segments\": [\"Managers\" , \"OffersAdmins\"]" + "}");

            SendNotification(byteArray);
        }

        /// <summary>
        /// Notifies admins first, then the driver whose offer was accepted, matched by the objectId
        /// tag with driver.objectId. Finally it tags the current device with sentItem = "si" +
        /// ownerMobile.
        /// </summary>
        public void AcceptedOfferItemDriverNotification(OffersItem offer, Item item, Driver driver)
        {
            int driverMobile = 333;

            AcceptedOfferItemAdminNotification(offer, item , driver);

            var heading = " تم قبول عرضك لتوصيل الإرسالية من " + SCD.getCityName(item.from) + "  إلى " + SCD.getCityName(item.to);
            var content = "";
  

             // offer.price is appended with default number-to-string conversion; nothing formats
             // it as currency.
             content = content + "\nالسعر : " + offer.price;
            content = content + "\n  العميل :" + item.ownerName;
            string itemMobile = "0" + item.ownerMobile;
            content = content + "\n الجوال: " + itemMobile;
            content += "\n مزيد من التفاصيل في صفحة الطلبات ";

            // Same mobile OR objectId filter as the other per-driver sends. Here the objectId side
            // carries driver.objectId.
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                            + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                                            + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                                                            + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"},"
                                                            + "\"filters\": [{\"field\": \"tag\", \"key\": \"mobile\", \"relation\": \"=\", \"value\": \"m" + driverMobile + "\" },"
                                                                        + "{\"operator\": \"OR\"},"
                                                                        + "{\"field\": \"tag\", \"key\": \"objectId\", \"relation\": \"=\", \"value\": \"" + driver.objectId + "\"}]"

                                                             + "}");

            SendNotification(byteArray);

            //sent one signal tag 
            OneSignal.SendTag("sentItem", "si" + item.ownerMobile);
        }

        /// <summary>
        /// Admin copy of an accepted item offer, with the owner's details. It goes to Managers and
        /// OffersAdmins.
        /// </summary>
        public void AcceptedOfferItemAdminNotification(OffersItem offer, Item item, Driver driver)
        {
            var heading = "تم قبول عرض لتوصيل الإرسالية من " + SCD.getCityName(item.from) + "  إلى " + SCD.getCityName(item.to);
            var content = "";


            content = content + "\nالسعر : " + offer.price;
            content = content + "\n  العميل :" + item.ownerName;
            string itemMobile = "0" + item.ownerMobile;
            content = content + "\n الجوال: " + itemMobile;
            content += "\n مزيد من التفاصيل في صفحة الطلبات ";

        
                                                
            var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                   + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"}," + "\"included_segments\": [\"Managers\" , \"OffersAdmins\"]" + "}");
                                                             

            SendNotification(byteArray);
        }


        /// <summary>
        /// Sends the driver of a delivered item a message that carries the commission, after first
        /// sending the delivery notice to admins. It then tags the current device with sentItem,
        /// just as the accepted-offer method does.
        /// </summary>
        public void ItemSent_SuccessfullyDriverPaymentNotification(OffersItem offer, Item item, Driver driver)
        {
            int driverMobile = 333;

            ItemSent_SuccessfullyAdminNotification(offer, item, driver);

            var heading = " تحويل عمولة التطبيق ";
            var content = "";


            content = content + "\nنرجو تحويل عمولة التطبيق فور تسليم الإرسالية";
            content = content + "\nالإرسالية : " + item.itemType;
            // The commission is 15 percent of offer.price, computed in floating point. A price of
            // 200 yields a commission of about 30. The factor is repeated in
            // ItemSent_SuccessfullyAdminNotification and
            // RiderTravelled_SuccessfullyDriverPaymentNotification, so changing it means changing
            // all three.
            content = content + "\nالعمولة : " + offer.price * 0.15;
            content = content + "\n  العميل :" + item.ownerName;
            string itemMobile = "0" + item.ownerMobile;
            content = content + "\n الجوال: " + itemMobile;
            content += "\n بإمكانك مشاهدة الحسابات المتوفرة في صفحة من نحن - الحسابات البنكية ";

            // Delivery uses the driver's objectId tag through the OR filter; nothing in this
            // method addresses the item owner.
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                            + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                                            + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                                                            + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"},"
                                                            + "\"filters\": [{\"field\": \"tag\", \"key\": \"mobile\", \"relation\": \"=\", \"value\": \"m" + driverMobile + "\" },"
                                                                        + "{\"operator\": \"OR\"},"
                                                                        + "{\"field\": \"tag\", \"key\": \"objectId\", \"relation\": \"=\", \"value\": \"" + driver.objectId + "\"}]"
                                                             + "}"
                    );
            SendNotification(byteArray);

            //sent one signal tag 
            OneSignal.SendTag("sentItem", "si" + item.ownerMobile);
        }

        /// <summary>
        /// Admin summary of a delivered item: price and commission on one line, then customer and
        /// driver with their mobiles.
        /// </summary>
        public void ItemSent_SuccessfullyAdminNotification(OffersItem offer, Item item, Driver driver)
        {
            var heading = " تم توصيل إرسالية بنجاح " + SCD.getCityName(item.from) + "  إلى " + SCD.getCityName(item.to);
            var content = "";


            // Price and commission appear together: an offer.price of 100 shows a price of 100 and
            // a commission of about 15.
            content = content + "\nالسعر : " + offer.price + "، العمولة " + offer.price* 0.15;
            content = content + "\n  العميل :" + item.ownerName;
            string itemMobile = "0" + item.ownerMobile;
            content = content + "\n الجوال: " + itemMobile;
            content = content + "\n  السائق :" + driver.fullName;
            string driverMobile = "0" + driver.mobile;
            content = content + "\n الجوال: " + driverMobile;

            var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                   + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                                   + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                                                   + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"}," + "\"included_segments\": [\"Managers\" , \"OffersAdmins\"]" + "}");

            SendNotification(byteArray);

        }
        //========================================================== Offers Rider ======================================================

        public void AcceptedOfferRiderDriverNotification(OffersRider offer, Rider rider, Driver driver)
        {
            int driverMobile = 333;

            // Admin copy goes out before the driver's message, as in the item flow.
            AcceptedOfferRiderAdminNotification(offer, rider, driver);

            var heading = " تم قبول عرضك للتوصيل من " + SCD.getCityName(rider.from) + "  إلى " + SCD.getCityName(rider.to);
            var content = "";
            
 

            // Body lists price, rider name and rider mobile for the driver, so the driver can
            // contact the rider.
            content = content + "\nالسعر : " + offer.price;
            content = content + "\n  العميل :" + rider.name;
            string riderMobile = "0" + rider.mobile;
            content = content + "\n الجوال: " + riderMobile;
            content += "\n مزيد من التفاصيل في صفحة الطلبات ";

            // The filter reaches the driver's device through the objectId tag with
            // driver.objectId, joined by OR to the mobile tag.
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                            + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                                            + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                                                            + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"},"
                                                            + "\"filters\": [{\"field\": \"tag\", \"key\": \"mobile\", \"relation\": \"=\", \"value\": \"m" + driverMobile + "\" },"
                                                                        + "{\"operator\": \"OR\"},"
                                                                        + "{\"field\": \"tag\", \"key\": \"objectId\", \"relation\": \"=\", \"value\": \"" + driver.objectId + "\"}]"
                                                             + "}"
            );

            SendNotification(byteArray);

            //sent one signal tag 
            OneSignal.SendTag("sentRider", "sr" + rider.mobile);



        }

        /// <summary>
        /// Rider counterpart of the item payment message: the admin delivery notice is sent first,
        /// then the driver gets the commission, followed by a sentRider tag on the current device.
        /// </summary>
        public void RiderTravelled_SuccessfullyDriverPaymentNotification(OffersRider offer, Rider rider, Driver driver)
        {

            int driverMobile = 333;

            RiderTravelled_SuccessfullyAdminNotification(offer, rider, driver);

            var heading = "تحويل عمولة التطبيق ";
            var content = "";


            content = content + "\nنرجو تحويل عمولة التطبيق فور توصيل الراكب ";
            // The same 15 percent factor as the item flow applies, so an offer.price of 80 gives a
            // commission of about 12.
            content = content + "\n  العمولة :" + offer.price * 0.15;
            content = content + "\n  العميل :" + rider.name;
            string riderMobile = "0" + rider.mobile;
            content = content + "\n الجوال: " + riderMobile;

            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                            + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                                            + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                                                            + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"},"
                                                            + "\"filters\": [{\"field\": \"tag\", \"key\": \"mobile\", \"relation\": \"=\", \"value\": \"m" + driverMobile + "\" },"
                                                                        + "{\"operator\": \"OR\"},"
                                                                        + "{\"field\": \"tag\", \"key\": \"objectId\", \"relation\": \"=\", \"value\": \"" + driver.objectId + "\"}]"
                                                             + "}"
            );

            SendNotification(byteArray);

            //sent one signal tag 
            OneSignal.SendTag("sentRider", "sr" + rider.mobile);

        }


        /// <summary>
        /// Admin notice for a finished ride. It shows the price only, while
        /// ItemSent_SuccessfullyAdminNotification also shows the commission.
        /// </summary>
        public void RiderTravelled_SuccessfullyAdminNotification(OffersRider offer, Rider rider, Driver driver)
        {
            var heading = " تم توصيل راكب بنجاح " + SCD.getCityName(rider.from) + "  إلى " + SCD.getCityName(rider.to);
            var content = "";


            // Customer and driver mobiles each get a leading "0", so 512 is displayed as "0512".
            content = content + "\nالسعر : " + offer.price;
            content = content + "\n  العميل :" + rider.name;
            string riderMobile = "0" + rider.mobile;
            content = content + "\n الجوال: " + riderMobile;
            content = content + "\n  السائق :" + driver.fullName;
            string driverMobile = "0" + driver.mobile;
            content = content + "\n الجوال: " + driverMobile;

            var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                   + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                                   + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                                                   + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"}," + "\"included_segments\": [\"Managers\" , \"OffersAdmins\"]" + "}");

            SendNotification(byteArray);
        }


        /// <summary>
        /// Its heading text is nearly the same as the driver's accepted-offer heading, but it is
        /// sent only to the Managers and OffersAdmins segments.
        /// </summary>
        public void AcceptedOfferRiderAdminNotification(OffersRider offer, Rider rider, Driver driver)
        {

            var heading = " تم قبول عرضك للتوصيل من  " + SCD.getCityName(rider.from) + "  إلى " + SCD.getCityName(rider.to);
            var content = "";


            content = content + "\nالسعر : " + offer.price;
            content = content + "\n  العميل :" + rider.name;
            string riderMobile = "0" + rider.mobile;
            content = content + "\n الجوال: " + riderMobile;
            content += "\n مزيد من التفاصيل في صفحة الطلبات ";

            var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                   + "\"app_id\": \"YOUR_ONESIGNAL_APP_ID\","
                                                   + "\"headings\": {\"ar\":  \" " + Json(heading) + "\" ,\"en\":  \" " + Json(heading) + " \" },"
                                                   + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + " \"}," + "\"included_segments\": [\"Managers\" , \"OffersAdmins\"]" + "}");

            SendNotification(byteArray);
        }


        /// <summary>
        /// Mobiles arrive as int, which cannot hold a leading zero, so the text puts "0 " before
        /// driverMobile. A riderMobile of 512 targets the tag "r512" that
        /// AddRiderToTripNotification sets.
        /// </summary>
        public void acceptedRiderNotification(int riderMobile, Trip trip, string driverName, int driverMobile)
        {
            var heading = "تم قبولك على الرحلة المتجهة من " + SCD.getCityName(trip.from) + " إلي " + SCD.getCityName(trip.to);
            var content = "";
            content = content + "\n السائق : " + driverName;
            content = content + "\n الجوال : 0 " + driverMobile;
            // The heading has only an ar entry here, and the app id comes from the AppId field.
            // The payload carries both included_segments and a rider tag filter.
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                     + "\"app_id\": \"" + AppId + "\","
                                                     + "\"headings\": {\"ar\":  \" " + Json(heading) + " \" },"
                                                     + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + "\"},"
                                                     + "\"included_segments\": [\"Managers\" , \"TripAdmins\"],"
                                                     + "\"filters\": [{\"field\": \"tag\", \"key\": \"rider\", \"relation\": \"=\", \"value\": \"r" + riderMobile + "\"}]"

                                                     +"}");

            
            SendNotification(byteArray);
        }

        /// <summary>
        /// content stays empty, so each contents value becomes two spaces, the padding on either
        /// side of Json(""). The message therefore says everything through its heading, which is
        /// given under en only.
        /// </summary>
        public void deletedTripRiderNotification(int riderMobile, Trip trip)
        {
            var content = "";
            var heading = "تم الغاء الرحلة المتجهة من " + SCD.getCityName(trip.from) + " إلي  " + SCD.getCityName(trip.to);
            // Like acceptedRiderNotification, it combines the Managers and TripAdmins segments
            // with a filter on rider = "r" + riderMobile.
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                     + "\"app_id\": \"" + AppId + "\","
                                                                                                     + "\"headings\": {\"en\":  \" " + Json(heading) + " \" },"
                                                     + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + "\"},"
                                                     + "\"included_segments\": [\"Managers\" , \"TripAdmins\"],"
                                                     + "\"filters\": [{\"field\": \"tag\", \"key\": \"rider\", \"relation\": \"=\", \"value\": \"r" + riderMobile + "\"}]"
                                                     + "}");

            SendNotification(byteArray);
        }

        //============================to make request to reset the password============================

        public void ResetPasswordRequest(Driver driver)
        {

            var heading = " طلب تحديث كلمة المرور";
            // Starts as a single space, so the body opens with a space before its first line
            // break.
            var content = " ";


            content = content + "\n السائق: " + driver.fullName;
            content = content + "\n الجوال: 0 " + driver.mobile;
            // Appends driver.userId under its own label after the name and mobile.
            content = content + "\n الرمز :" + driver.userId;

            // Goes only to the Managers and ResetPassword segments. No tag filter targets the
            // driver, so only members of those segments receive it.
            var byteArray = System.Text.Encoding.UTF8.GetBytes("{"
                                                   + "\"app_id\": \"" + AppId + "\","
                                                                                 + "\"headings\": {\"en\":  \" " + Json(heading) + " \" },"
                                                                                 + "\"contents\": {\"en\": \" " + Json(content) + " \" , \"ar\": \" " + Json(content) + "\"},"
                + "\"included_segments\": [\"Managers\" , \"ResetPassword\"]}");


            SendNotification(byteArray);
        }


        /// <summary>
        /// Posts one payload and blocks until the REST API answers. It returns nothing, so callers
        /// cannot tell success from failure; the only trace of either is the debug output.
        /// </summary>
        public void SendNotification(byte[] byteArray)
        {
            // A new request object is created per call, since an HttpWebRequest cannot be reused
            // once its response has been read.
            var request = WebRequest.Create(ApiURL) as HttpWebRequest;
            request.KeepAlive = true;
            request.Method = "POST";
            // Declares UTF-8, matching the Encoding.UTF8.GetBytes that every caller uses, so the
            // server decodes the Arabic text with the same encoding it was written in.
            request.ContentType = "application/json; charset=utf-8";

            // Sends RestId as the authorization header on each request.
            request.Headers.Add("authorization", RestId);
            // Stays null unless a successful response body is read.
            String response = null;
            // Only WebException is caught. Any other exception propagates and stops the calling
            // method, skipping its later sends and SendTag calls.
            try
            {


                // The body has to be written, and the stream disposed, before GetResponse is
                // called. HttpWebRequest does not allow the request stream to be opened after the
                // response has been requested.
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(byteArray, 0, byteArray.Length);
                }
                // GetResponse throws WebException for error HTTP statuses as well as for network
                // failures; the catch below handles both.
                using (var webResponse = request.GetResponse() as HttpWebResponse)
                {
                    using (var reader = new StreamReader(webResponse.GetResponseStream()))
                    {
                        response = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(response);
                    }
                }
            }
            catch (WebException ex)
            {
                // An error status still comes with a response whose body is read and logged.
                // ex.Response is null when no response arrived at all, as on a failed connection,
                // which the null check guards.
                System.Diagnostics.Debug.WriteLine(ex.Message);
                if (ex.Response != null)
                    using (ex.Response)
                    using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
            }
            // On success the body is logged a second time; after a WebException, response is still
            // null here.
            System.Diagnostics.Debug.WriteLine(response);
        }
    }
}
