/*
 * Sends mail through an SMTP server and offers a rough address-format check. The server settings
 * live in static properties shared by the whole process, so callers set them first. Each SendMail
 * call then builds a fresh client from whatever values they hold at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;

namespace Atom.Network.Email
{
    public class EmailHelper
    {
        private static String _smtpHost;
        private static Int32 _smtpPort;
        private static Boolean _enableSsl;
        private static String _smtpUserName;
        private static String _smtpPassword;
        private static String _smtpDomain;

        public static String SmtpHost
        {
            get { return _smtpHost; }
            set { _smtpHost = value; }
        }
        public static Int32 SmtpPort
        {
            get { return _smtpPort; }
            set { _smtpPort = value; }
        }
        public static Boolean EnableSsl
        {
            get { return _enableSsl; }
            set { _enableSsl = value; }
        }
        public static String SmtpUserName
        {
            get { return _smtpUserName; }
            set { _smtpUserName = value; }
        }
        public static String SmtpPassword
        {
            get { return _smtpPassword; }
            set { _smtpPassword = value; }
        }
        public static String SmtpDomain
        {
            get { return _smtpDomain; }
            set { _smtpDomain = value; }
        }

        /// <summary>
        /// Permet d'envoyer un mail au travers du serveur smtp configuré.
        /// Retourne null si l'email a bien été envoyé, sinon le message d'erreur.
        /// </summary>
        public static String SendMail(String from, List<String> to, List<String> cc, List<String> bcc, String subject, String body)
        {
            try
            {
                using (SmtpClient client = new SmtpClient())
                {
                    client.Host = _smtpHost;
                    client.Port = _smtpPort;
                    client.DeliveryMethod = SmtpDeliveryMethod.Network;
                    client.EnableSsl = _enableSsl;
                    // Credentials are set only when a user name is given; otherwise the client
                    // keeps its default credential handling. A null password or domain is passed
                    // as an empty string.
                    if (!String.IsNullOrEmpty(_smtpUserName))
                    {
                        client.UseDefaultCredentials = false;
                        client.Credentials = new NetworkCredential(_smtpUserName, _smtpPassword ?? String.Empty, _smtpDomain ?? String.Empty);
                    }

                    MailMessage mail = new MailMessage();
                    mail.From = new MailAddress(from);

                    // to, cc and bcc must all be non-null; a null list throws inside the try and
                    // comes back as an error string, like any send failure.
                    foreach (String recipient in to)
                    {
                        mail.To.Add(recipient);
                    }

                    foreach (String recipient in cc)
                    {
                        mail.CC.Add(recipient);
                    }

                    foreach (String recipient in bcc)
                    {
                        mail.Bcc.Add(recipient);
                    }

                    mail.Subject = subject;
                    mail.Body = body;
                    client.Send(mail);
                }
            }
            catch (Exception ex)
            {
                // Every failure becomes text: the outer message, a space, then the inner message
                // or nothing. For example, "Failure sending mail. " keeps a trailing space when
                // there is no inner exception.
                return String.Format("{0} {1}", ex.Message, ex.InnerException == null ? String.Empty : ex.InnerException.Message);
            }
            // Reached only when Send returned without throwing; null is the only success value.
            return null;
        }

        public static Boolean IsEmailAddressValid(String email)
        {
            if (email.Length < 6 || !email.Contains("@") || !email.Contains("."))
            {
                return false;
            }

            return true;
        }
    }
}
