/*
 * Builds SendGrid template payloads for password-reset and client-registration emails and hands
 * them to the injected email sender. Each method reads the sender address from configuration on
 * every call and passes a SendGridTemplateData, the only template type the SendGrid mailer
 * accepts. The reset email gets a link built from the return URL, the escaped user name and the
 * token. The registration email gets the redirect URL as given.
 */
using QuariLio.Messaging.Email;
using QuariLio.Messaging.Email.SendGrid;
using QuariLio.UseCase.Client.Port.Out;
using QuariLio.UseCase.UserAccount.Port.Out;
using QuariLio.UseCase.Workplace.Port.Out;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.Messaging
{
    /// <summary>
    /// Serves both the user-account and the client ports, so one instance handles password resets
    /// and registration notices.
    /// </summary>
    public class UserMessageSenderAdapter : ISendUserTransactionalEmailPort, IClientTransactionalEmailPort
    {
        private readonly IConfiguration _configuration;
        private readonly IEmailMessageSender _emailSender;

        public UserMessageSenderAdapter(IEmailMessageSender emailSender, IConfiguration configuration)
        {
            _emailSender = emailSender;
            _configuration = configuration;
        }

        /// <summary>
        /// The user name is used as the recipient address as well as in the link.
        /// </summary>
        public async Task SendResetPasswordRequest(string userName, Guid token, string returnUrl)
        {
            await _emailSender.SendMessage(_configuration["TRANSACTIONAL_EMAIL_FROM"],
                userName,
                new SendGridTemplateData
                {
                    TemplateId = "<sendgrid-template-id-reset-password>",
                    DynamicTemplateData = new Dictionary<string, object>()
                    {
                        {
                            "RESET_URL",
                            string.Format("{0}?userName={1}&token={2}",
                                            returnUrl,
                                            Uri.EscapeDataString(userName),
                                            token)
                        }
                    }
                });
        }

        /// <summary>
        /// The registration notice carries only the redirect link.
        /// </summary>
        public async Task SendClientRegistered(string email, string redirectUrl)
        {
            // Any exception the sender throws reaches the caller, such as a response other than
            // 202 Accepted from the SendGrid mailer. The redirect URL goes into the template
            // without escaping.
            await _emailSender.SendMessage(_configuration["TRANSACTIONAL_EMAIL_FROM"],
                email,
                new SendGridTemplateData
                {
                    TemplateId = "<sendgrid-template-id-client-registered>",
                    DynamicTemplateData = new Dictionary<string, object>()
                    {
                        {
                            "REDIRECT_URL", redirectUrl
                        }
                    }
                });
        }
    }
}
