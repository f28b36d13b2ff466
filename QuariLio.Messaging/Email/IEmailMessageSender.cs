/*
 * Contract for sending one templated email from one address to another.
 */
using System.Threading.Tasks;

namespace QuariLio.Messaging.Email
{
    public interface IEmailMessageSender
    {
        Task SendMessage(string from, string to, TemplateData templateData);
    }
}
