/*
 * Links a client to a workplace and stores that workplace's own names and note for the client. The
 * same client can therefore carry different names at different workplaces. The birth number is not
 * stored here and is read from the shared Client row when that row is loaded.
 */
using System;
using QuariLio.Common;
using QuariLio.Domain;

namespace QuariLio.Db.Entity
{
	/// <summary>
	/// Vazba mezi klientem a pracovištěm
	/// </summary>
	public class WorkplaceClient
		: IEntity
	{
		public Guid Id { get; set; }

		public Guid ClientId { get; set; }
		public Client Client { get; set; }

		public Guid WorkplaceId { get; set; }
		public Workplace Workplace { get; set; }

		public string FirstName { get; set; }
		public string LastName { get; set; }

		/// <summary>
		/// Joins "LastName FirstName" and trims the result, so a missing part leaves no stray
		/// space. Null names concatenate as empty. Example: LastName "Smith" with FirstName null
		/// gives "Smith " and then "Smith". Empty or blank names on both sides fall back to the
		/// fixed label.
		/// </summary>
		public string FullName
		{
			get
			{
				string fullName = (LastName + " " + FirstName).Trim();
				if (!string.IsNullOrEmpty(fullName))
					return fullName;

				return "neznámý pacient";
			}
		}

		public string Note { get; set; }

		public bool IsRegistered { get; set; }


		// +-----------------------------------------------------------+
		// | Metody                                                    |
		// +-----------------------------------------------------------+

		public static WorkplaceClient FromDomain(Domain.WorkplaceClient domain)
			=> new WorkplaceClient()
			{
				Id = domain.Id,
				ClientId = domain.ClientId,
				WorkplaceId = domain.WorkplaceId,
				FirstName = domain.FirstName,
				LastName = domain.LastName,
				Note = domain.Note,
				IsRegistered = domain.IsRegistered
			};


		/// <summary>
		/// BirthNumber comes from the Client navigation and is null when Client was not loaded.
		/// FromDomain has no column to store it in.
		/// </summary>
		public Domain.WorkplaceClient ToDomain()
			=> new Domain.WorkplaceClient
			{
				Id = Id,
				ClientId = ClientId,
				WorkplaceId = WorkplaceId,
				FirstName = FirstName,
				LastName = LastName,
				BirthNumber = Client == null ? null : BirthNumber.TryParse(Client.BirthNumber),
				Note = Note,
				IsRegistered = IsRegistered
			};
	}
}
