/*
 * Base class for Client and Doctor. It holds the names and an optional one-to-one link to an
 * Account through AccountId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System;

namespace QuariLio.Db.Entity
{
	/// <summary>
	/// Person
	/// </summary>
	[Serializable]
	public abstract class Person
	{
		public string FirstName { get; set; }
		public string LastName { get; set; }

		// 1:0..1
		public Account Account { get; set; }
		public Guid? AccountId { get; set; }
	}
}
