/*
 * Outgoing port that sends the mail confirming a web order. Its info carries the recipient, the
 * birth number, the order's index and time, the operation, the doctor's name and a cancel link.
 */
using System;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Order.Port.Out
{
    public interface IClientOrderTransactionalEmailPort
    {
        Task SendOrderCreatedAsync(SendOrderCreatedInfo info);

        public class SendOrderCreatedInfo
        {
            public string EmailTo { get; set; }
            public string BirthNumber { get; set; }
            public int OrderIndex { get; set; }
            public DateTime OrderDateTime { get; set; }
            public string OperationTitle { get; set; }
            public string DoctorName { get; set; }
            public string CancelUrl { get; set; }
        }
    }
}
