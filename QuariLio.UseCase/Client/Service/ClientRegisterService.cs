/*
 * Registers clients and links client records to accounts. RegisterClientAsync creates a user
 * account named by the e-mail, links it to a new or reused client with the given birth number, and
 * mails a link carrying the e-mail token and one-time password. AddClientIdentityAsync links a
 * client to the signed-in person's existing account. Both use FreeClientAsync, which reuses an
 * unlinked client found by birth number and refuses a linked one, then SaveForAccountAsync, which
 * creates or assigns.
 */
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using QuariLio.Common;
using QuariLio.Common.Exceptions;
using QuariLio.Context;
using QuariLio.UseCase.Client.Port.Out;
using QuariLio.UseCase.UserAccount.Port.Out;
using static QuariLio.UseCase.Client.IClientRegisterUseCase;

namespace QuariLio.UseCase.Client.Service
{
    public class ClientRegisterService : IClientRegisterUseCase
    {
        private readonly IApplicationContext _context;
        private readonly IClientLoadPort _clientLoadPort;
        private readonly IClientSavePort _clientSavePort;
        private readonly IUserAccountLoadPort _userAccountLoadPort;
        private readonly IUserAccountSavePort _userAccountSavePort;
        private readonly IClientTransactionalEmailPort _emailPort;

        public ClientRegisterService(IApplicationContext context, IClientLoadPort clientLoadPort,
            IClientSavePort clientSavePort, IUserAccountLoadPort userAccountLoadPort,
            IUserAccountSavePort userAccountSavePort, IClientTransactionalEmailPort emailPort)
        {
            _context = context;
            _clientLoadPort = clientLoadPort;
            _clientSavePort = clientSavePort;
            _userAccountLoadPort = userAccountLoadPort;
            _userAccountSavePort = userAccountSavePort;
            _emailPort = emailPort;
        }

        public async Task<RegisterClientResult> RegisterClientAsync(RegisterClientCommand command)
        {
            // The birth number is parsed before any lookup or write.
            var birthNumber = Validation.ParseBirthNumber(command.BirthNumber);
            // The e-mail serves as the user name, so an existing account with it is refused with
            // DuplicateUserNameException.
            if (await _userAccountLoadPort.GetByUserNameAsync(command.Email) != null)
                throw new DuplicateUserNameException();

            // This check runs before the account is created, so a birth number already linked to
            // an account stops the call before anything is written.
            var existing = await FreeClientAsync(birthNumber);
            // GetHexString with lowercase set gives 16 hex characters here and 32 for the e-mail
            // token, both from a cryptographic generator.
            var oneTimePassword = RandomNumberGenerator.GetHexString(16, true);
            var emailToken = RandomNumberGenerator.GetHexString(32, true);
            var account = await _userAccountSavePort.CreateAsync(new Domain.UserAccount
            {
                UserName = command.Email,
                FirstName = command.FirstName,
                LastName = command.LastName,
                Phone = command.Phone,
                OneTimePassword = oneTimePassword,
                EmailConfirmationToken = emailToken
            });

            // The client is saved after the account because it needs the new account's id.
            var client = await SaveForAccountAsync(existing, account.Id, birthNumber, command.FirstName, command.LastName);

            // The link appends email, token, otp and returnUrl to ConfirmUrl as query parameters.
            // The e-mail and the return URL are escaped, the hex values need no escaping, and a
            // null ReturnUrl becomes an empty parameter.
            await _emailPort.SendClientRegistered(command.Email,
                $"{command.ConfirmUrl}?email={Uri.EscapeDataString(command.Email)}&token={emailToken}" +
                $"&otp={oneTimePassword}&returnUrl={Uri.EscapeDataString(command.ReturnUrl ?? "")}");

            return new RegisterClientResult { Id = client.Id };
        }

        public async Task<AddClientIdentityResult> AddClientIdentityAsync(AddClientIdentityCommand command)
        {
            // Only a personal account may add a client, and the account id comes from the caller,
            // not from the command.
            var accountId = _context.RequirePerson().AccountId;
            var birthNumber = Validation.ParseBirthNumber(command.BirthNumber);

            var existing = await FreeClientAsync(birthNumber);
            var client = await SaveForAccountAsync(existing, accountId, birthNumber, command.FirstName, command.LastName);

            return new AddClientIdentityResult { Id = client.Id };
        }

        /// <summary>
        /// The client with this birth number if there is one; refused when it has an account already.
        /// </summary>
        private async Task<Domain.Client> FreeClientAsync(BirthNumber birthNumber)
        {
            var client = await _clientLoadPort.GetByBirthNumberAsync(birthNumber);
            // A null client also passes, because its AccountId reads as null, so a birth number
            // not found at all means a new client.
            if (client?.AccountId != null)
                throw new InvalidOperationException("Klient s tímto rodným číslem je již registrován.");
            return client;
        }

        private Task<Domain.Client> SaveForAccountAsync(Domain.Client existing, Guid accountId,
            BirthNumber birthNumber, string firstName, string lastName)
        {
            // A new client gets the birth number here. A reused one keeps its stored number, which
            // already equals it through the lookup.
            var client = existing ?? new Domain.Client { BirthNumber = birthNumber };
            client.AccountId = accountId;
            client.FirstName = firstName;
            client.LastName = lastName;

            // A new record goes to CreateAsync and a stored one to AssignAccountAsync. The names
            // are overwritten in both cases.
            return existing == null ? _clientSavePort.CreateAsync(client) : _clientSavePort.AssignAccountAsync(client);
        }
    }
}
