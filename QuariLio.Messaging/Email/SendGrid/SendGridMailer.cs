/*
 * Sends one templated email through a SendGrid client built once from the SENDGRID_KEY and
 * SENDGRID_HOST settings.
 */
using Microsoft.Extensions.Configuration;
using SendGrid;
using SendGrid.Helpers.Mail;
using System;
using System.Net;
using System.Threading.Tasks;

namespace QuariLio.Messaging.Email.SendGrid
{
    public class SendGridMailer : IEmailMessageSender
    {
        private readonly SendGridClient _client;

        public SendGridMailer(IConfiguration config)
        {
            _client = new SendGridClient(config["SENDGRID_KEY"], config["SENDGRID_HOST"]);
        }

        public async Task SendMessage(string from, string to, TemplateData templateData)
        {
            // Only SendGridTemplateData passes this check, so null or plain TemplateData throws
            // before anything is sent.
            if (!(templateData is SendGridTemplateData data))
            {
                throw new Exception("Missing template data.");
            }

            // Every message carries this same fixed sender display name.
            var fromEmail = new EmailAddress(from, "QuariLio robot");
            var toEmail = new EmailAddress(to);

            var msg = MailHelper.CreateSingleTemplateEmail(fromEmail, toEmail, data.TemplateId, data.DynamicTemplateData);

            var response = await _client.SendEmailAsync(msg);

            // Any status other than 202 Accepted, including other success codes, becomes an
            // exception carrying the response body.
            if (response.StatusCode != HttpStatusCode.Accepted)
            {
                throw new Exception(await response.Body.ReadAsStringAsync());
            }
        }
    }
}
