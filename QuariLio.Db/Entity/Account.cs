using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using QuariLio.Domain;
using QuariLio.Security;

namespace QuariLio.Db.Entity
{
	// +-----------------------------------------------------------+
	// | Entity                                                    |
	// +-----------------------------------------------------------+

	/// <summary>
	/// Účet
	/// </summary>
	public class Account
		: IEntity
	{
		/// <summary>
		/// One row per account, for both user accounts and service accounts; AccountType tells
		/// which conversion pair applies.
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Popis účtu (pro servisní účty)
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Uživatelské jméno
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// Hashované heslo
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// Jednorázové heslo pro nastavení hesla
		/// </summary>
		public string OneTimePassword { get; set; }

		/// <summary>
		/// PIN (pro servisní účty)
		/// </summary>
		public string Pin { get; set; }

		public AccountInfo AccountInfo { get; set; }

		/// <summary>
		/// Typ účtu
		/// </summary>
		public AccountType AccountType { get; set; }

		/// <summary>
		/// Identifikátor instalace terminálu
		/// </summary>
		public Guid? InstallationId { get; set; }

		/// <summary>
		/// Datum a čas posledního přihlášení
		/// </summary>
		public DateTime? LastLogin { get; set; }

		/// <summary>
		/// Datum a čas vzniku
		/// </summary>
		public DateTime CreatedAt { get; set; }

		/// <summary>
		/// Datum a čas potvrzení e-mailu
		/// </summary>
		public DateTime? EmailConfirmedAt { get; set; }

		/// <summary>
		/// Token, potvrzení e-mailu
		/// </summary>
		public string EmailConfirmationToken { get; set; }

		/// <summary>
		/// Token pro reset hesla
		/// </summary>
		public Guid? ResetPasswordToken { get; set; }

		/// <summary>
		/// Datum a čas do kdy je platný požadavek o reset hesla
		/// </summary>
		public DateTime? ResetPasswordRequestValidity { get; set; }

		/// <summary>
		/// Identifikátor pracoviště
		/// </summary>
		public Guid? WorkplaceId { get; set; }

		/// <summary>
		/// Pracoviště
		/// </summary>
		public Workplace Workplace { get; set; }

		/// <summary>
		/// Seznam přiřazených doktorů
		/// </summary>
		public IEnumerable<Db.Entity.Doctor> Doctors { get; set; }

		/// <summary>
		/// Seznam přiřazených klientů
		/// </summary>
		public IEnumerable<Db.Entity.Client> Clients { get; set; }

		/// <summary>
		/// Seznam refresh tokenů
		/// </summary>
		public List<RefreshToken> RefreshTokens { get; set; }
		
		// +-----------------------------------------------------------+
		// | Metody                                                    |
		// +-----------------------------------------------------------+

		/// <summary>
		/// Převod z domény
		/// </summary>
		/// <param name="domain">Uživatelský účet</param>
		public static Account FromDomainUserAccount(UserAccount domain)
		{
			// Pin, Description, WorkplaceId and the reset and confirmation timestamps are not
			// copied, so the entity leaves them at their defaults.
			return new Account
			{
				Id = domain.Id,
				UserName = domain.UserName,
				Password = domain.Password,
				OneTimePassword = domain.OneTimePassword,
				EmailConfirmationToken = domain.EmailConfirmationToken,
				AccountType = domain.AccountType,
				AccountInfo = new AccountInfo
				{
					FirstName = domain.FirstName,
					LastName = domain.LastName,
					Phone = domain.Phone
				}
			};
		}

		/// <summary>
		/// Převod do domény
		/// </summary>
		public UserAccount ToDomainUserAccount()
		{
			// Doctors, Clients and RefreshTokens stay null unless they were loaded, so the id
			// lists are null rather than empty when navigations were not included.
			var result = new UserAccount(Id)
			{
				UserName = UserName,
				Password = Password,
				DoctorIds = Doctors?.Select(d => d.Id),
				ClientIds = Clients?.Select(c => c.Id),
				RefreshTokens = RefreshTokens?.Select(RefreshToken.ToDomain)
			};

			// Names and phone are set after construction so that a missing owned AccountInfo gives
			// nulls instead of throwing.
			result.FirstName = AccountInfo?.FirstName;
			result.LastName = AccountInfo?.LastName;
			result.Phone = AccountInfo?.Phone;

			return result;
		}

		/// <summary>
		/// Převod z domény
		/// </summary>
		/// <param name="domain">Servisní účet</param>
		public static Account FromDomainServiceAccount(ServiceAccount domain)
		{
			// Pin.Trim() throws when the domain Pin is null, so a service account must carry a
			// PIN.
			return new Account
			{
				Id = domain.Id,
				UserName = domain.UserName,
				Password = domain.Password,
				Pin = domain.Pin.Trim(),
				Description = domain.Description,
				WorkplaceId = domain.WorkplaceId,
				AccountType = domain.AccountType
			};
		}

		/// <summary>
		/// Převod do domény
		/// </summary>
		public ServiceAccount ToDomainServiceAccount()
		{
			// Pin is trimmed again on read, so padding stored by other writers never reaches the
			// domain.
			return new ServiceAccount(Id)
			{
				UserName = UserName,
				Password = Password,
				Pin = Pin.Trim(),
				Description = Description,
				WorkplaceId = WorkplaceId,
				LastLoggedAt = LastLogin,
				RefreshTokens = RefreshTokens?.Select(RefreshToken.ToDomain),
				AccountType = AccountType
			};
		}
	}
}
