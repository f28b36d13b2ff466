using QuariLio.Db.Entity;
using QuariLio.Domain;
using QuariLio.UseCase.WorkplaceClient.Port.Out;
using Microsoft.EntityFrameworkCore;

namespace QuariLio.Db.Repository
{
    public class WorkplaceClientRepository : WorkplaceClientRepository<SmartLineDbContext>
    {
        public WorkplaceClientRepository(SmartLineDbContext db) : base(db) { }
    }
}
