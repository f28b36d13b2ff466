/*
 * Marks template data as meant for the SendGrid mailer.
 */
namespace QuariLio.Messaging.Email.SendGrid
{
    public class SendGridTemplateData : TemplateData
    {
    }
}
