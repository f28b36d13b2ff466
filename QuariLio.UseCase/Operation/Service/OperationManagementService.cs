/*
 * Manages a doctor's operations on a workplace and lists them, requiring doctor rights on the
 * workplace for every change and for the per-doctor listings. Changes to an existing operation go
 * through LoadOwnAsync. New operations, whether created or copied, go through AddForDoctorAsync,
 * which binds them to the workplace and doctor, validates them, refuses a duplicate and appends
 * them at the end of the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.Common.Exceptions;
using QuariLio.UseCase.Operation.Model;
using QuariLio.UseCase.Operation.Port.Out;
using QuariLio.UseCase.Workplace;
using static QuariLio.UseCase.Operation.IOperationManageUseCase;

namespace QuariLio.UseCase.Operation.Service
{
    public class OperationManagementService : IOperationManageUseCase, IOperationManagementListingUseCase
    {
        private readonly IWorkplacePermissionsService _permissions;
        private readonly IOperationLoadPort _loadPort;
        private readonly IOperationSavePort _savePort;

        public OperationManagementService(IWorkplacePermissionsService permissions, IOperationLoadPort loadPort,
            IOperationSavePort savePort)
        {
            _permissions = permissions;
            _loadPort = loadPort;
            _savePort = savePort;
        }

        public async Task<CreateOperationResult> CreateAsync(CreateOperationCommand command)
        {
            var operation = Apply(new Domain.Operation(), command);
            return await AddForDoctorAsync(operation, command.WorkplaceId, command.DoctorId);
        }

        public async Task UpdateAsync(Guid id, UpdateOperationCommand command)
        {
            var operation = await LoadOwnAsync(id);
            Apply(operation, command);
            // Validation runs after the command is applied and before saving, so an invalid update
            // is never written.
            Validation.Validate(operation);
            await _savePort.UpdateAsync(id, operation);
        }

        public async Task MoveAsync(MoveOperationCommand command)
        {
            await _permissions.CheckDoctorAsync(command.WorkplaceId);

            // The operations are keyed by id for lookup; ToDictionary throws ArgumentException if
            // the port returns the same id twice.
            var operations = (await _loadPort.GetForDoctorOnWorkplaceAsync(command.DoctorId, command.WorkplaceId))
                .ToDictionary(o => o.Id);
            // Ids the doctor does not have are dropped before numbering, so positions stay
            // contiguous. With A, B and C loaded and ids [C, X, A], C gets Index 1 and A gets 2,
            // while B is neither renumbered nor saved.
            var moved = command.OperationIds
                .Where(operations.ContainsKey)
                .Select((id, position) =>
                {
                    operations[id].Index = position + 1;
                    return operations[id];
                })
                .ToList();

            await _savePort.UpdatePositionAsync(moved);
        }

        public async Task DeleteAsync(Guid id)
        {
            await LoadOwnAsync(id);
            await _savePort.DeleteAsync(id);
        }

        public async Task<CreateOperationResult> TakeOverAsync(Guid operationId, Guid workplaceId, Guid doctorId)
        {
            // The loaded operation itself is rebound to the target workplace and doctor and passed
            // to CreateAsync.
            var operation = await _loadPort.GetByIdAsync(operationId)
                            ?? throw new InvalidOperationException("Úkon nebyl nalezen.");
            return await AddForDoctorAsync(operation, workplaceId, doctorId);
        }

        public async Task<IEnumerable<OperationModel>> GetUnassignedAsync()
            => (await _loadPort.GetUnassignedAsync()).Select(OperationModel.FromDomain).ToList();

        public async Task<IEnumerable<OperationModel>> GetForDoctorOnWorkplaceAsync(Guid doctorId, Guid workplaceId)
        {
            await _permissions.CheckDoctorAsync(workplaceId);
            return (await _loadPort.GetForDoctorOnWorkplaceAsync(doctorId, workplaceId))
                .Select(OperationModel.FromDomain).ToList();
        }

        public async Task<IEnumerable<OperationModel>> GetMissingForDoctorOnWorkplaceAsync(Guid doctorId, Guid workplaceId)
        {
            await _permissions.CheckDoctorAsync(workplaceId);
            return (await _loadPort.GetMissingForDoctorOnWorkplaceAsync(doctorId, workplaceId))
                .Select(OperationModel.FromDomain).ToList();
        }

        /// <summary>
        /// Saves the operation as the doctor's last one on the workplace; a code the doctor has there already is refused.
        /// </summary>
        private async Task<CreateOperationResult> AddForDoctorAsync(Domain.Operation operation, Guid workplaceId, Guid doctorId)
        {
            // Rights are checked before the operation is changed, and the workplace and doctor are
            // set before validation, so Validate sees the final values.
            await _permissions.CheckDoctorAsync(workplaceId);
            operation.WorkplaceId = workplaceId;
            operation.DoctorId = doctorId;
            Validation.Validate(operation);

            var existing = (await _loadPort.GetForDoctorOnWorkplaceAsync(doctorId, workplaceId)).ToList();
            // List.Contains uses Domain.Operation's equality; per the summary above, an operation
            // with the same code counts as already present.
            if (existing.Contains(operation))
                throw new InvalidOperationException($"Úkon s kódem {operation.Code} už lékař na pracovišti má.");

            // The new operation goes after the highest Index, so existing indexes 1, 2 and 5 give
            // 6. DefaultIfEmpty(0) makes the first operation 1 instead of letting Max throw on an
            // empty sequence.
            operation.Index = existing.Select(o => o.Index).DefaultIfEmpty(0).Max() + 1;
            var created = await _savePort.CreateAsync(operation);
            return new CreateOperationResult { Id = created.Id };
        }

        /// <summary>
        /// An operation of a workplace the caller is a doctor of; the default operations cannot be changed.
        /// </summary>
        private async Task<Domain.Operation> LoadOwnAsync(Guid id)
        {
            var operation = await _loadPort.GetByIdAsync(id) ?? throw new InvalidOperationException("Úkon nebyl nalezen.");
            // Default operations have no WorkplaceId, so there is no workplace to check and the
            // change is refused with ForbiddenAccessException.
            if (operation.WorkplaceId == null)
                throw new ForbiddenAccessException();

            await _permissions.CheckDoctorAsync(operation.WorkplaceId.Value);
            return operation;
        }

        /// <summary>
        /// Id, Index, WorkplaceId and DoctorId are left untouched, so an update cannot move or
        /// reorder an operation; Categories takes the command's array itself.
        /// </summary>
        private static Domain.Operation Apply(Domain.Operation operation, UpdateOperationCommand command)
        {
            operation.Code = command.Code;
            operation.Title = command.Title;
            operation.StandardTime = command.StandardTime;
            operation.Web = command.Web;
            operation.Kiosk = command.Kiosk;
            operation.Categories = command.Categories;
            return operation;
        }
    }
}
