/*
 * Sends the order-created confirmation email. It first rejects a malformed recipient address, then
 * fills a fixed template with the order's details. The filled template goes to the injected
 * sender, with the from address taken from configuration. Date and time are turned into strings
 * here, so the template receives text rather than a date value.
 */
using QuariLio.Messaging.Email;
using QuariLio.Messaging.Email.SendGrid;
using QuariLio.UseCase.Order.Port.Out;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading.Tasks;

namespace QuariLio.Messaging
{
    public class OrderMessageSenderAdapter : IClientOrderTransactionalEmailPort
    {
        private readonly IConfiguration _configuration;
        private readonly IEmailMessageSender _emailSender;

        public OrderMessageSenderAdapter(
            IEmailMessageSender emailSender,
            IConfiguration configuration)
        {
            _emailSender = emailSender;
            _configuration = configuration;
        }

        public async Task SendOrderCreatedAsync(IClientOrderTransactionalEmailPort.SendOrderCreatedInfo info)
        {
            // The MailAddress instance is discarded and serves only as a format check. Only a
            // FormatException is reworded to name the address; other argument exceptions, for
            // example on null, pass through as they are.
            try
            {
                new MailAddress(info.EmailTo);
            }
            catch (FormatException)
            {
                throw new FormatException($"Adresa {info.EmailTo} není platná, zprávu nelze odeslat.");
            }

            // ORDER_DATE is a two-digit day and month, each followed by a dot and a space, then a
            // four-digit year. ORDER_TIME uses the 24-hour clock, so 2:05 p.m. becomes "14:05",
            // with ':' rendered as the current culture's time separator.
            await _emailSender.SendMessage(_configuration["TRANSACTIONAL_EMAIL_FROM"],
                           info.EmailTo,
                           new SendGridTemplateData
                           {
                               TemplateId = "<sendgrid-template-id-order-created>",
                               DynamicTemplateData = new Dictionary<string, object>()
                               {
                        { "BIRTH_NUMBER", info.BirthNumber },
                        { "ORDER_INDEX", info.OrderIndex },
                        { "ORDER_DATE", info.OrderDateTime.ToString("dd. MM. yyyy") },
                        { "ORDER_TIME", info.OrderDateTime.ToString("HH:mm")},
                        { "OPERATION_TITLE", info.OperationTitle },
                        { "DOCTOR_NAME", info.DoctorName },
                        { "CANCEL_URL", info.CancelUrl }
                               }
                           });
        }
    }
}
