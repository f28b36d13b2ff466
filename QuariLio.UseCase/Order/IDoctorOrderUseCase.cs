using System;
using System.Threading.Tasks;
using QuariLio.UseCase.Order.Model;

namespace QuariLio.UseCase.Order
{
    /// <summary>
    /// A doctor moves today's line of one of the doctor's workplaces on.
    /// </summary>
    public interface IDoctorOrderUseCase
    {
        /// <summary>
        /// Finishes the order inside.
        /// </summary>
        Task<ProcessLineResult> FinishCurrentOrderAsync(Guid workplaceId);

        /// <summary>
        /// Finishes the order inside, if any, and lets the next waiting one in.
        /// </summary>
        Task<EnteringProcessLineResult> FinishCurrentAndTakeNextOrderAsync(Guid workplaceId);

        /// <summary>
        /// Finishes the order inside, if any, and lets the chosen waiting one in.
        /// </summary>
        Task<EnteringProcessLineResult> FinishCurrentAndTakeOrderAsync(Guid workplaceId, Guid orderId);

        Task<ProcessLineResult> CancelAsync(Guid workplaceId, Guid orderId);

        /// <summary>
        /// The chosen waiting order enters now; the order inside, if any, is cancelled.
        /// </summary>
        Task<ProcessLineResult> CarryOutNowAsync(Guid workplaceId, Guid orderId);

        Task AddNote(Guid id, AddNoteCommand command);

        public class ProcessLineResult
        {
            /// <summary>
            /// The order the action was about: finished, cancelled, or let in now.
            /// </summary>
            public OrderDetailModel Order { get; set; }
        }

        public class EnteringProcessLineResult : ProcessLineResult
        {
            /// <summary>
            /// The order let in.
            /// </summary>
            public OrderDetailModel Entered { get; set; }
        }

        public class AddNoteCommand
        {
            public string Note { get; set; }
        }
    }
}
