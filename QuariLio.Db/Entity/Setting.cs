/*
 * Stores one setting as a key/value pair, where both strings are required and each row has a Guid
 * Id.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace QuariLio.Db.Entity
{
	/// <summary>
	/// Nastavení
	/// </summary>
	[Serializable]
	public class Setting
		: IEntity
	{
		public Guid Id { get; set; }

		[Required]
		public string Key { get; set; }

		[Required]
		public string Value { get; set; }
	}
}
