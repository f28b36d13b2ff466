using System;
using System.Threading.Tasks;
using static QuariLio.UseCase.Order.IDoctorOrderUseCase;

namespace QuariLio.UseCase.Order
{
    /// <summary>
    /// The line actions of IDoctorOrderUseCase for the desktop app's own workplace.
    /// </summary>
    public interface IWpfOrderUseCase
    {
        Task<ProcessLineResult> FinishCurrentOrderAsync();
        Task<EnteringProcessLineResult> FinishCurrentAndTakeNextOrderAsync();
        Task<EnteringProcessLineResult> FinishCurrentAndTakeOrderAsync(Guid orderId);
        Task<ProcessLineResult> CancelAsync(Guid orderId);
        Task<ProcessLineResult> CarryOutNowAsync(Guid orderId);
    }
}
