/*
 * Converts a client row to and from the domain client. Names and the optional account link come
 * from the Person base class. The birth number is stored as a string column and parsed back when
 * the row is read.
 */
using System;
using System.Collections.Generic;
using QuariLio.Common;
using QuariLio.Domain;

namespace QuariLio.Db.Entity
{
	/// <summary>
	/// Klient
	/// </summary>
	public class Client
		: Person
		, IEntity
	{
		public Guid Id { get; set; }
		public string BirthNumber { get; set; }


		// +-----------------------------------------------------------+
		// | 1:N                                                       |
		// +-----------------------------------------------------------+

		public ICollection<Db.Entity.WorkplaceClient> WorkplaceClients { get; set; }


		// +-----------------------------------------------------------+
		// | Methods                                                   |
		// +-----------------------------------------------------------+

		public Domain.Client ToDomain()
			=> new Domain.Client(Id)
			{
				FirstName = FirstName,
				LastName = LastName,
				BirthNumber = Common.BirthNumber.TryParse(BirthNumber),
				AccountId = AccountId
			};


		/// <summary>
		/// Leaves WorkplaceClients unset, so the new entity carries no workplace links.
		/// </summary>
		public static Client FromDomain(Domain.Client domain)
			=> new Client()
			{
				Id = domain.Id,
				FirstName = domain.FirstName,
				LastName = domain.LastName,
				BirthNumber = domain.BirthNumber.ToString(),
				AccountId = domain.AccountId
			};
	}
}
