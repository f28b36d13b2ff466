/*
 * Sends the workplace-invite email for a doctor. It fills a fixed template with the command's
 * inviter, address and accept link, then hands it to the injected email sender. The from address
 * is read from configuration under TRANSACTIONAL_EMAIL_FROM on each send rather than at
 * construction, so a changed value applies to the next call.
 */
using QuariLio.Messaging.Email;
using QuariLio.Messaging.Email.SendGrid;
using QuariLio.UseCase.Workplace.Port.Out;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.Messaging
{
    public class DoctorMessageSenderAdapter : IDoctorTransactionalEmailPort
    {
        private readonly IConfiguration _configuration;
        private readonly IEmailMessageSender _emailSender;

        public DoctorMessageSenderAdapter(
            IEmailMessageSender emailSender,
            IConfiguration configuration)
        {
            _emailSender = emailSender;
            _configuration = configuration;
        }

        /// <summary>
        /// The recipient address is not checked here, and any exception from the sender, such as a
        /// rejected request, reaches the caller unchanged.
        /// </summary>
        public async Task SendWorkplaceInviteAsync(IDoctorTransactionalEmailPort.SendWorkplaceInvitationCommand command)
        {
            await _emailSender.SendMessage(_configuration["TRANSACTIONAL_EMAIL_FROM"],
                command.Email,
                new SendGridTemplateData
                {
                    TemplateId = "<sendgrid-template-id-workplace-invite>",
                    DynamicTemplateData = new Dictionary<string, object>()
                    {
                        { "DOCTOR", command.CreatedBy },
                        { "STREET", command.Street },
                        { "CITY", command.City },
                        { "ZIP", command.ZIP },
                        { "ACCEPT_URL", command.AcceptUrl }
                    }
                });
        }
    }
}
