/*
 * Manages the kiosk and desktop accounts of a workplace. Listing, creating, deleting and PIN
 * resets all pass the doctor check for the workplace concerned. GetAccountInfoAsync is a
 * credential lookup with no caller check. Passwords are generated here and stored only as SHA-256
 * hashes; the plain text is handed back once, in the creation result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using QuariLio.Domain;
using QuariLio.Security;
using QuariLio.UseCase.ServiceAccount.Port.Out;
using QuariLio.UseCase.Workplace;
using static QuariLio.UseCase.ServiceAccount.IServiceAccountUseCase;
using static QuariLio.UseCase.Workplace.IWorkplaceListingUseCase;

namespace QuariLio.UseCase.ServiceAccount.Service
{
    public class ServiceAccountService : IServiceAccountUseCase
    {
        /// <summary>
        /// Alphabet for generated passwords, 57 characters; it leaves out l, I, O, 0 and 1.
        /// </summary>
        private const string PasswordCharacters = "abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        private readonly IWorkplacePermissionsService _permissions;
        private readonly IServiceAccountLoadPort _loadPort;
        private readonly IServiceAccountSavePort _savePort;
        private readonly IServiceAccountDeletePort _deletePort;

        public ServiceAccountService(IWorkplacePermissionsService permissions, IServiceAccountLoadPort loadPort,
            IServiceAccountSavePort savePort, IServiceAccountDeletePort deletePort)
        {
            _permissions = permissions;
            _loadPort = loadPort;
            _savePort = savePort;
            _deletePort = deletePort;
        }

        public async Task<IEnumerable<ServiceAccountModel>> GetForWorkplaceAsync(Guid workplaceId)
        {
            await _permissions.CheckDoctorAsync(workplaceId);
            return (await _loadPort.GetByWorkplaceIdAsync(workplaceId))
                .Select(ServiceAccountModel.FromDomain<ServiceAccountModel>)
                .ToList();
        }

        public async Task<CreateAccountResult> CreateAsync(CreateAccountCommand command)
        {
            await _permissions.CheckDoctorAsync(command.WorkplaceId);
            // Only the two service account types are allowed; any other AccountType is rejected
            // after the permission check.
            if (command.AccountType != AccountType.Kiosk && command.AccountType != AccountType.Computer)
                throw new InvalidOperationException("Servisní účet může být jen pro kiosek nebo počítač.");

            // Twelve characters drawn by the cryptographic generator from PasswordCharacters; this
            // plain value exists only in memory and in the result.
            var password = RandomNumberGenerator.GetString(PasswordCharacters, 12);
            // The user name is the lower-cased type plus eight lowercase hex digits, for example
            // kiosk-3f9a0c1e. The PIN is six random decimal digits and is saved as is.
            var account = await _savePort.CreateAsync(new Domain.ServiceAccount
            {
                UserName = $"{command.AccountType.ToString().ToLowerInvariant()}-{RandomNumberGenerator.GetHexString(8, true)}",
                Password = SecurityHelper.ComputeSHA256(password),
                Pin = RandomNumberGenerator.GetString("0123456789", 6),
                Description = command.Description,
                WorkplaceId = command.WorkplaceId,
                AccountType = command.AccountType
            });

            // The password comes from the local variable because the account holds only its hash.
            return new CreateAccountResult { Id = account.Id, UserName = account.UserName, Password = password, Pin = account.Pin };
        }

        public async Task DeleteAsync(Guid id)
        {
            // An unknown id returns quietly, before any permission check.
            var account = await _loadPort.GetByIdAsync(id);
            if (account == null)
                return;

            await _permissions.CheckDoctorAsync(account.WorkplaceId.GetValueOrDefault());
            await _deletePort.DeleteAsync(id);
        }

        public async Task ResetPinAsync(ResetPinCommand command)
        {
            // The account is found by user name, not by id; it is changed in place and handed to
            // the save port.
            var account = await _loadPort.GetByUserNameAsync(command.UserName)
                          ?? throw new InvalidOperationException("Servisní účet nebyl nalezen.");

            await _permissions.CheckDoctorAsync(account.WorkplaceId.GetValueOrDefault());
            account.Pin = command.Pin;
            await _savePort.ResetPinAsync(account);
        }

        public async Task<ServiceAccountInfoModel> GetAccountInfoAsync(GetAccountInfoCommand command)
        {
            // Hashing first lets the port compare the password against the stored hashes.
            var account = await _loadPort.GetAccountInfoAsync(command.UserName, SecurityHelper.ComputeSHA256(command.Password));
            if (account == null)
                return null;

            var model = ServiceAccountModel.FromDomain<ServiceAccountInfoModel>(account);
            model.Workplace = WorkplaceListingModel.FromDomain<WorkplaceDetailModel>(account.Workplace);
            return model;
        }
    }
}
