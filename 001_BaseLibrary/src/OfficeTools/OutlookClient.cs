using System;
using System.Collections.Generic;

namespace BaseLibrary.OfficeTools
{
    /// <summary>
    /// Creates mails in Outlook, late-bound through COM.
    /// </summary>
    public class OutlookClient
    {
        private const int olMailItem = 0;

        /// <summary>
        /// Opens a new mail with the attachments for the user to send.
        /// </summary>
        public void CreateNewMailItem(string to, string subject, string body, IEnumerable<string> attachments)
        {
            dynamic outlook = Activator.CreateInstance(Type.GetTypeFromProgID("Outlook.Application", true));
            dynamic mail = outlook.CreateItem(olMailItem);
            mail.To = to;
            mail.Subject = subject;
            mail.Body = body;
            foreach (string attachment in attachments)
            {
                mail.Attachments.Add(attachment);
            }
            mail.Display(false);
        }
    }
}
