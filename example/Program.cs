// The host's part: starts the stand-ins of the outside servers, points the app's settings at
// them, boots the device with the app from its launcher and feeds it one step a line from
// standard input, printing the screen after each.
using System;
using System.Text;
using Android;
using Welradex;
using Welradex.Droid;
using Welradex.Services;

class Program
{
    static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        using (var servers = new OutsideServers())
        {
            servers.Start();
            SMS.GatewayURL = servers.HttpURL + "/api/httpSms.aspx";
            SendPushNotifications.ApiURL = servers.HttpURL + "/api/v1/notifications";
            URLs.ServerURL = servers.HttpURL;
            EmailController.SmtpHost = servers.SmtpHost;
            EmailController.SmtpPort = servers.SmtpPort;

            Device device = Device.Boot(typeof(MainApplication).Assembly);
            Console.Write(device.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                Console.Write(device.Step(line));
            }
        }
    }
}
