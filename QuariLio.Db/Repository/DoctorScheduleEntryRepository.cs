using QuariLio.Domain;
using Microsoft.EntityFrameworkCore;

namespace QuariLio.Db.Repository
{
    /// <summary>
    /// Repozitář nad neparametrizovaným kontextem.
    /// Proto je nutné mít i parametrizovanou variantu.
    /// </summary>
    public class DoctorScheduleEntryRepository : DoctorScheduleEntryRepository<SmartLineDbContext>
    {
        /// <summary>
        /// This subclass only fixes the context type. The shared behaviour lives in the generic
        /// base.
        /// </summary>
        public DoctorScheduleEntryRepository(SmartLineDbContext db) : base(db)
        {
        }
    }
}
