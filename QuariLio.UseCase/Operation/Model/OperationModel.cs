/*
 * Flat use-case copy of a Domain.Operation, built by FromDomain and returned by the operation
 * listing and management services.
 */
using System;
using static QuariLio.Domain.Operation;

namespace QuariLio.UseCase.Operation.Model
{
    public class OperationModel
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Position among the doctor's operations on the workplace; MoveAsync renumbers it from 1,
        /// and AddForDoctorAsync sets it one past the current highest.
        /// </summary>
        public int Index { get; set; }
        public string Title { get; set; }
        public int StandardTime { get; set; }
        public WebMode Web { get; set; }
        public KioskMode Kiosk { get; set; }
        /// <summary>
        /// FromDomain assigns the domain operation's array itself, so the model and the operation
        /// share the same elements.
        /// </summary>
        public OperationCategory[] Categories { get; set; }
        public Guid? DoctorId { get; set; }
        public Guid? WorkplaceId { get; set; }

        public static OperationModel FromDomain(Domain.Operation operation)
            => new OperationModel
            {
                Id = operation.Id,
                Code = operation.Code,
                Index = operation.Index,
                Title = operation.Title,
                StandardTime = operation.StandardTime,
                Web = operation.Web,
                Kiosk = operation.Kiosk,
                Categories = operation.Categories,
                DoctorId = operation.DoctorId,
                WorkplaceId = operation.WorkplaceId
            };
    }
}
