using System;
using System.Threading.Tasks;
using static QuariLio.Domain.Operation;

namespace QuariLio.UseCase.Operation
{
    /// <summary>
    /// A doctor's operations on a workplace, changed by the workplace's doctors.
    /// </summary>
    public interface IOperationManageUseCase
    {
        Task<CreateOperationResult> CreateAsync(CreateOperationCommand command);
        Task UpdateAsync(Guid id, UpdateOperationCommand command);

        /// <summary>
        /// Gives the doctor's operations on the workplace the order of the command's ids.
        /// </summary>
        Task MoveAsync(MoveOperationCommand command);

        Task DeleteAsync(Guid id);

        /// <summary>
        /// Copies an operation (a default one or another doctor's) for the doctor on the workplace.
        /// </summary>
        Task<CreateOperationResult> TakeOverAsync(Guid operationId, Guid workplaceId, Guid doctorId);

        public class UpdateOperationCommand
        {
            public string Code { get; set; }
            public string Title { get; set; }
            public int StandardTime { get; set; }
            public WebMode Web { get; set; }
            public KioskMode Kiosk { get; set; }
            public OperationCategory[] Categories { get; set; }
        }

        public class CreateOperationCommand : UpdateOperationCommand
        {
            public Guid WorkplaceId { get; set; }
            public Guid DoctorId { get; set; }
        }

        public class CreateOperationResult
        {
            public Guid Id { get; set; }
        }

        public class MoveOperationCommand
        {
            public Guid WorkplaceId { get; set; }
            public Guid DoctorId { get; set; }
            public Guid[] OperationIds { get; set; }
        }
    }
}
