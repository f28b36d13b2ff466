using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Order
{
    /// <summary>
    /// Web orders at a fixed time, made by a signed-in user for one of the user's clients.
    /// </summary>
    public interface IClientOrderUseCase
    {
        /// <summary>
        /// Books a free time for the client and mails the confirmation with a cancel link.
        /// </summary>
        Task<CreateOrderResult> CreateOrderAsync(CreateOrderCommand command);

        Task CancelOrderAsync(Guid id);

        /// <summary>
        /// The free times of the doctor's schedule on the workplace for the operation, from the
        /// request's day on (today when not given), over a week of working days.
        /// </summary>
        Task<AvailableTimeListingResult> ListAvailableTimes(AvailableTimeListingRequest request);

        public class AvailableTimeListingRequest
        {
            [Required] public Guid DoctorId { get; set; }
            [Required] public Guid WorkplaceId { get; set; }
            [Required] public Guid OperationId { get; set; }
            public DateTime? From { get; set; }
        }

        public class AvailableTimeListingResult
        {
            public DateTime[] AvailableTimes { get; set; }
        }

        public class CreateOrderCommand
        {
            public Guid ClientId { get; set; }
            public Guid DoctorId { get; set; }
            public Guid WorkplaceId { get; set; }
            public Guid OperationId { get; set; }
            public DateTime Time { get; set; }
        }

        public class CreateOrderResult
        {
            public Guid Id { get; set; }
            public int Index { get; set; }
            public DateTime Time { get; set; }
        }
    }
}
