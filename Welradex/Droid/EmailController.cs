using System;
using System.Net.Mail;
using System.Text;

namespace Welradex.Droid
{
    /// <summary>
    /// Mails the company's admins through the mail server named by the settings below.
    /// </summary>
    public class EmailController
    {
        public static String SmtpHost = "mail.app.example";
        public static int SmtpPort = 25;
        public static String Sender = "app@app.example";
        public static String AdminsAddress = "admins@app.example";

        /// <summary>
        /// A failure is only logged, so callers go on as if the mail was sent.
        /// </summary>
        public void sendEmail(string subject, string body)
        {
            try
            {
                using (var client = new SmtpClient(SmtpHost, SmtpPort))
                using (var mail = new MailMessage(Sender, AdminsAddress, subject, body))
                {
                    mail.SubjectEncoding = Encoding.UTF8;
                    mail.BodyEncoding = Encoding.UTF8;
                    client.Send(mail);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
