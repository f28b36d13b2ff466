/*
 * Fixes the generic workplace-client repository to SmartLineDbContext, so it can be injected with
 * the base context.
 */
using QuariLio.Db.Entity;
using QuariLio.Domain;
using Microsoft.EntityFrameworkCore;

namespace QuariLio.Db.Repository
{
    public class WorkplaceClientRepository : WorkplaceClientRepository<SmartLineDbContext>
    {
        public WorkplaceClientRepository(SmartLineDbContext db) : base(db) { }
    }
}
