using System;
using System.Diagnostics;
using System.IO;
using System.Net;

/**
* this class used to send SMS
*/

namespace Welradex
{
    public class SMS
    {

        private Delegate ad;

        // the SMS gateway's address
        public static String GatewayURL = "https://www.shamelsms.net/api/httpSms.aspx";

        // our account provided by 3rd party, given to the app at start (SMS_USERNAME, SMS_PASSWORD)
        public static String Username = Environment.GetEnvironmentVariable("SMS_USERNAME");
        public static String Password = Environment.GetEnvironmentVariable("SMS_PASSWORD");

        // submit SMS 
        public void sendMessage(int mobile, string message)
        {
            string username = Username;
            string password = Password;
            // sending SMS from this sender name
            string messageSender = "SmsSender";
            // u for utf-8 , m for english   
            string messageType = "u";
            
            // URL which need to be opened
            string smsURL = GatewayURL + "?username=" + username + "&password="
                + password + "&mobile=966" + mobile + "&unicodetype="+ messageType + "&message=" + Uri.EscapeDataString(message ?? "") + "&sender=" + messageSender;
            var getRequest = (HttpWebRequest)WebRequest.Create(smsURL);
            getRequest.BeginGetResponse(FeedDownloaded, getRequest);

        }

        // callback , notify me if something hit me through http thread 
        private void FeedDownloaded(IAsyncResult result)
        {
            var webRequest = result.AsyncState as HttpWebRequest;
            try
            {
                using (var response = webRequest.EndGetResponse(result))
                using (var dataStream = response.GetResponseStream()) { }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }

        }
    }
}
