using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Order
{
    /// <summary>
    /// Walk-in orders placed at the kiosk of the caller's workplace.
    /// </summary>
    public interface IKioskOrderUseCase
    {
        /// <summary>
        /// Places the client (created when unknown) in today's line for an operation offered at the kiosk.
        /// </summary>
        Task<PlaceOrderResult> PlaceOrderAsync(PlaceOrderCommand command);

        /// <summary>
        /// Whether the birth number is valid and known at the workplace.
        /// </summary>
        Task<ValidateClientResult> ValidateClientAsync(ValidateClientRequest request);

        public class PlaceOrderCommand
        {
            [Required] public string BirthNumber { get; set; }
            public Guid OperationId { get; set; }
        }

        public class PlaceOrderResult
        {
            public Guid Id { get; set; }
            public int Index { get; set; }
            public string OperationTitle { get; set; }
            public DateTime TimeEstimated { get; set; }
        }

        public class ValidateClientRequest
        {
            [Required] public string BirthNumber { get; set; }
        }

        public class ValidateClientResult
        {
            public bool IsValid { get; set; }
            public bool IsKnown { get; set; }
        }
    }
}
