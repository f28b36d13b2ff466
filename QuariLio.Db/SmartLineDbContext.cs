/*
 * Defines the Entity Framework context: one DbSet per stored entity and, in OnModelCreating, the
 * composite keys, relationships, unique indexes and column defaults that the migrations are built
 * from. DbInitializer and TestingSeed write through these sets.
 */
using QuariLio.Db.Entity;
using Microsoft.EntityFrameworkCore;

namespace QuariLio.Db
{
    public class SmartLineDbContext : DbContext
    {
        // Doctors and workplaces
        public DbSet<Doctor> Doctors { get; set; }
        public DbSet<Workplace> Workplaces { get; set; }
        public DbSet<DoctorWorkplace> DoctorsWorkplaces { get; set; }
        public DbSet<DoctorWorkplaceInvitation> DoctorWorkplaceInvitations { get; set; }

        // Client and workplace
        public DbSet<Client> Clients { get; set; }
        public DbSet<WorkplaceClient> WorkplaceClients { get; set; }

        // Orders
        public DbSet<Order> Orders { get; set; }
        public DbSet<Operation> Operations { get; set; }

        // Security
        public DbSet<Account> Accounts { get; set; }
        public DbSet<RefreshToken> RefreshTokens { get; set; }

        public DbSet<Setting> Settings { get; set; }

        // Schedule
        public DbSet<DoctorScheduleEntry> DoctorScheduleEntries { get; set; }

        /// <summary>
        /// The unique indexes below are enforced by the database. A second Client with the same
        /// BirthNumber, a second Setting with the same Key, or a repeated ClientId/WorkplaceId,
        /// DoctorId/WorkplaceId or Code/DoctorId/WorkplaceId combination fails on SaveChanges.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder builder)
        {
            // Account
            builder.Entity<Account>().HasAlternateKey(u => u.UserName);
            builder.Entity<Account>().Property("AccountType").HasDefaultValue(Domain.AccountType.User);
            // Both defaults are applied by the database when an insert leaves the column out; the
            // CreatedAt expression is PostgreSQL SQL that gives the current time in UTC.
            builder.Entity<Account>().Property("CreatedAt").HasDefaultValueSql("now() at time zone 'utc'");

            // DoctorsWorkplaces
            builder.Entity<DoctorWorkplace>().HasKey(t => new { t.DoctorId, t.WorkplaceId });
            
            // DoctorWorkplace is a join row keyed on DoctorId and WorkplaceId, so a doctor is
            // linked to a workplace at most once. These two mappings tie it to the Doctors and
            // Workplaces collections.
            builder.Entity<DoctorWorkplace>()
                .HasOne(e => e.Workplace)
                .WithMany(e => e.Doctors);

            builder.Entity<DoctorWorkplace>()
                .HasOne(e => e.Doctor)
                .WithMany(e => e.Workplaces);

            // Clients 
            builder.Entity<WorkplaceClient>().HasIndex(c => new { c.ClientId, c.WorkplaceId }).IsUnique(true);

            builder.Entity<WorkplaceClient>()
                .HasOne(c => c.Workplace)
                .WithMany(c => c.Clients);

            builder.Entity<WorkplaceClient>()
                .HasOne(c => c.Client)
                .WithMany(c => c.WorkplaceClients);

            // Operations            
            builder.Entity<Operation>().HasIndex(o => new { o.Code, o.DoctorId, o.WorkplaceId }).IsUnique(true);

            // Client
            builder.Entity<Client>().HasIndex(c => c.BirthNumber).IsUnique(true);

            // Settings
            builder.Entity<Setting>().HasIndex(s => s.Key).IsUnique(true);

            // Doctor workplace invitation
            builder.Entity<DoctorWorkplaceInvitation>().HasIndex(i => new {i.DoctorId, i.WorkplaceId}).IsUnique(true);
        }

        public SmartLineDbContext(DbContextOptions<SmartLineDbContext> options) : base(options)
        {
        } 

        /// <summary>
        /// Takes non-generic options so that a derived context type can pass options built for
        /// itself.
        /// </summary>
        protected SmartLineDbContext(DbContextOptions options) : base(options)
        {
        }

    }
}
