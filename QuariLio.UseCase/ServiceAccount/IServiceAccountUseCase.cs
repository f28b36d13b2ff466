using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using QuariLio.Domain;
using static QuariLio.UseCase.Workplace.IWorkplaceListingUseCase;

namespace QuariLio.UseCase.ServiceAccount
{
    /// <summary>
    /// The kiosk and desktop accounts of a workplace, managed by its doctors.
    /// </summary>
    public interface IServiceAccountUseCase
    {
        Task<IEnumerable<ServiceAccountModel>> GetForWorkplaceAsync(Guid workplaceId);

        /// <summary>
        /// Makes the user name, password and PIN; the result is the only place they are shown.
        /// </summary>
        Task<CreateAccountResult> CreateAsync(CreateAccountCommand command);

        Task DeleteAsync(Guid id);
        Task ResetPinAsync(ResetPinCommand command);

        /// <summary>
        /// The account with its workplace, or null when the user name and password do not match.
        /// </summary>
        Task<ServiceAccountInfoModel> GetAccountInfoAsync(GetAccountInfoCommand command);

        public class ServiceAccountModel
        {
            public Guid Id { get; set; }
            public string UserName { get; set; }
            public string Description { get; set; }
            public AccountType AccountType { get; set; }
            public Guid? WorkplaceId { get; set; }
            public DateTime? LastLoggedAt { get; set; }

            public static T FromDomain<T>(Domain.ServiceAccount account) where T : ServiceAccountModel, new()
                => new T
                {
                    Id = account.Id,
                    UserName = account.UserName,
                    Description = account.Description,
                    AccountType = account.AccountType,
                    WorkplaceId = account.WorkplaceId,
                    LastLoggedAt = account.LastLoggedAt
                };
        }

        public class ServiceAccountInfoModel : ServiceAccountModel
        {
            public WorkplaceDetailModel Workplace { get; set; }
        }

        public class CreateAccountCommand
        {
            public Guid WorkplaceId { get; set; }
            public string Description { get; set; }

            /// <summary>
            /// Kiosk or Computer.
            /// </summary>
            public AccountType AccountType { get; set; }
        }

        public class CreateAccountResult
        {
            public Guid Id { get; set; }
            public string UserName { get; set; }
            public string Password { get; set; }
            public string Pin { get; set; }
        }

        public class ResetPinCommand
        {
            [Required] public string UserName { get; set; }
            [Required, RegularExpression(@"^\d{3,8}$")] public string Pin { get; set; }
        }

        public class GetAccountInfoCommand
        {
            public string UserName { get; set; }
            public string Password { get; set; }
        }
    }
}
