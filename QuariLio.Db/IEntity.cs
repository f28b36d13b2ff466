/*
 * Common contract for entities: each one is identified by a settable Guid Id.
 */
using System;

namespace QuariLio.Db
{
	public interface IEntity
	{
		Guid Id { get; set; }
	}
}
