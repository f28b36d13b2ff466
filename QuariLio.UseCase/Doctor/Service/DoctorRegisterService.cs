/*
 * Registers doctors in two ways. RegisterDoctorAsync creates a new user account and then a doctor
 * bound to that account's id. AddDoctorIdentityAsync adds a doctor to the account of the person
 * held by the application context. Both return only the new doctor's id.
 */
using System.Threading.Tasks;
using QuariLio.Common.Exceptions;
using QuariLio.Context;
using QuariLio.Security;
using QuariLio.UseCase.Doctor.Port.Out;
using QuariLio.UseCase.UserAccount.Port.Out;
using static QuariLio.UseCase.Doctor.IDoctorRegisterUseCase;

namespace QuariLio.UseCase.Doctor.Service
{
    public class DoctorRegisterService : IDoctorRegisterUseCase
    {
        private readonly IApplicationContext _context;
        private readonly IDoctorSavePort _doctorSavePort;
        private readonly IUserAccountLoadPort _userAccountLoadPort;
        private readonly IUserAccountSavePort _userAccountSavePort;

        public DoctorRegisterService(IApplicationContext context, IDoctorSavePort doctorSavePort,
            IUserAccountLoadPort userAccountLoadPort, IUserAccountSavePort userAccountSavePort)
        {
            _context = context;
            _doctorSavePort = doctorSavePort;
            _userAccountLoadPort = userAccountLoadPort;
            _userAccountSavePort = userAccountSavePort;
        }

        /// <summary>
        /// The account is created before the doctor because the doctor needs the Id that the
        /// account save port assigns.
        /// </summary>
        public async Task<RegisterDoctorResult> RegisterDoctorAsync(RegisterDoctorCommand command)
        {
            // A user name that already loads to an account is refused with
            // DuplicateUserNameException before anything is written.
            if (await _userAccountLoadPort.GetByUserNameAsync(command.UserName) != null)
                throw new DuplicateUserNameException();

            // The password is stored only as the output of SecurityHelper.ComputeSHA256, and the
            // first and last names go onto both the account and the doctor.
            var account = await _userAccountSavePort.CreateAsync(new Domain.UserAccount
            {
                UserName = command.UserName,
                Password = SecurityHelper.ComputeSHA256(command.Password),
                FirstName = command.FirstName,
                LastName = command.LastName,
                Phone = command.Phone
            });
            var doctor = await _doctorSavePort.CreateAsync(new Domain.Doctor
            {
                AccountId = account.Id,
                FirstName = command.FirstName,
                LastName = command.LastName
            });

            return new RegisterDoctorResult { Id = doctor.Id };
        }

        public async Task<AddDoctorIdentityResult> AddDoctorIdentityAsync(AddDoctorIdentityCommand command)
        {
            // No account is created or looked up here; the doctor is attached to the AccountId
            // returned by the context's RequirePerson().
            var doctor = await _doctorSavePort.CreateAsync(new Domain.Doctor
            {
                AccountId = _context.RequirePerson().AccountId,
                FirstName = command.FirstName,
                LastName = command.LastName
            });

            return new AddDoctorIdentityResult { Id = doctor.Id };
        }
    }
}
