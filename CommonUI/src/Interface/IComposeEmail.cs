namespace CommonUI.Interface
{
    using System.Collections.Generic;

    public interface IComposeEmail
    {
        /// <summary>
        /// Sends the email.
        /// </summary>
        /// <param name="emailAddresses">To addresses of email.</param>
        /// <param name="ccs">CC of email.</param>
        /// <param name="subject">Subject of email.</param>
        /// <param name="body">Content of email.</param>
        /// <param name="htmlBody">HTML body of email.</param>
        void SendEmail(List<string> emailAddresses, List<string> ccs, string subject, string body, string htmlBody);
    }
}
