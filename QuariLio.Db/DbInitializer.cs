/*
 * Brings the database schema up to date and fills in the rows the program needs to run. Initialize
 * applies pending Entity Framework migrations. Seed needs those tables, so it must run afterwards.
 * It adds an admin account if one is missing, adds any missing global default operations, and then
 * hands the context to TestingSeed for test data. Seed can run on every start, because each step
 * checks what already exists and only inserts what is absent.
 */
using QuariLio.Common.Logging;
using QuariLio.Db.Entity;
using QuariLio.Security;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System.Linq;
using LoggerFactory = QuariLio.Common.Logging.LoggerFactory;
using OperationKioskMode = QuariLio.Domain.Operation.KioskMode;
using OperationWebMode = QuariLio.Domain.Operation.WebMode;

namespace QuariLio.Db
{
    public class DbInitializer
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Takes its logger from the program's static LoggerFactory, typed to this class, for
        /// callers that have no logger to pass.
        /// </summary>
        public DbInitializer()
        {
            _logger = LoggerFactory.CreateLogger<DbInitializer>();
        }

        /// <summary>
        /// Uses the given logger as is; a null logger is not checked here and would only fail once
        /// a method logs.
        /// </summary>
        public DbInitializer(ILogger logger)
        {
            _logger = logger;
        }

        public void Initialize(SmartLineDbContext context)
        {
            // Migrate creates the database if needed and applies every migration not yet recorded
            // in it, so this must run before Seed touches any table.
            _logger.LogInformation("Migrating db...");
            context.Database.Migrate();
        }

        public void Seed(SmartLineDbContext context)
        {
            // Seed needed data here (not testing data, for that use TestingSeed class)

            _logger.LogInformation("Seeding db...");

            // Looks up the admin account by user name, so a restart finds the row saved on the
            // first run and skips the insert. UserName is also the alternate key set in
            // SmartLineDbContext, so a second admin row could not be stored anyway.
            if (context.Accounts.FirstOrDefault(a => a.UserName == "admin") == null)
            {
                // Only the SHA-256 output from SecurityHelper is stored in Password, not the plain
                // text. Other Account fields keep their defaults, including the database defaults
                // for AccountType and CreatedAt.
                var account = new Account
                {
                    UserName = "admin",
                    Password = SecurityHelper.ComputeSHA256("password")
                };

                context.Accounts.Add(account);
                // Saved at once, apart from the operations below, so the admin account is stored
                // even if saving the operations later fails.
                context.SaveChanges();
            }

            // Added missing default operations
            var defaultOperations = new []
            {
                new Operation
                {
                    // Each default operation sets no Id, DoctorId or WorkplaceId, which makes it a
                    // global entry rather than one bound to a doctor or workplace; Index runs from
                    // 1 to 15 and each Code appears once in this array.
                    Title = "nemoc/vyšetření/kontrola/z hospitalizace",
                    Code = "VYSETRENI",
                    Index = 1,
                    StandardTime = 10,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.All
                },
                new Operation
                {
                    Title = "výpisy z dokumentace",
                    Code = "VYPIS",
                    Index = 2,
                    StandardTime = 5,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.OnlyRegistered
                },
                new Operation
                {
                    Title = "zaměstnanecká, těhotenská, řidičák",
                    Code = "PROHLIDKA",
                    Index = 3,
                    StandardTime = 10,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.Force
                },
                new Operation
                {
                    Title = "výsledky k vyzvednutí",
                    Code = "VYSLEDKY",
                    Index = 4,
                    StandardTime = 1,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.Force
                },
                new Operation
                {
                    Title = "recept",
                    Code = "RECEPT",
                    Index = 5,
                    StandardTime = 3,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.Force
                },
                new Operation
                {
                    Title = "neschopenka",
                    Code = "NESCHOPENKA",
                    Index = 6,
                    StandardTime = 5,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.OnlyRegistered
                },
                new Operation
                {
                    Title = "preventivní prohlídka",
                    Code = "PREVENCE",
                    Index = 7,
                    StandardTime = 15,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.OnlyRegistered
                },
                new Operation
                {
                    Title = "odběr: krev, moč, výtěr",
                    Code = "ODBER",
                    Index = 8,
                    StandardTime = 7,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.Force
                },
                new Operation
                {
                    Title = "očkování, injekce, INR, OK test",
                    Code = "OCKOVANI",
                    Index = 9,
                    StandardTime = 5,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.Force
                },
                new Operation
                {
                    Title = "objednán na předoperační/lázně/OSSZ",
                    Code = "PREDOPERACNI",
                    Index = 10,
                    StandardTime = 30,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.Call
                },
                new Operation
                {
                    Title = "zástup za MUDr. XYZ",
                    Code = "ZASTUP",
                    Index = 11,
                    StandardTime = 10,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.Force
                },
                new Operation
                {
                    Title = "komerční připojištění",
                    Code = "POJISTENI",
                    Index = 12,
                    StandardTime = 30,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.OnlyRegistered
                },
                new Operation
                {
                    Title = "OK test(krvacení do stolice)",
                    Code = "OKTEST",
                    Index = 13,
                    StandardTime = 30,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.OnlyRegistered
                },
                new Operation
                {
                    Title = "mám termín k operaci",
                    Code = "OPERACE",
                    Index = 14,
                    StandardTime = 10,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.Force
                },
                new Operation
                {
                    Title = "něco jiného, zde neuvedeno",
                    Code = "OSTATNI",
                    Index = 15,
                    StandardTime = 15,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.Force
                }
            };

            // Loads all operations in one query and does the checks below in memory, instead of
            // one database query per default code.
            var existingOperations = context.Operations.ToList();

            foreach (var op in defaultOperations)
            {
                // A default counts as present only when a row has the same Code and both DoctorId
                // and WorkplaceId are null. For example, the ODBER row that TestingSeed adds for
                // its doctor and workplace does not match, so the global ODBER row is still added
                // beside it.
                if (!existingOperations.Exists(o => o.Code == op.Code && !o.DoctorId.HasValue && !o.WorkplaceId.HasValue))
                {
                    context.Operations.Add(op);
                }
            }


            // One save for all added operations; when nothing was added there are no changes to
            // write.
            context.SaveChanges();

            // Seed testing data here
            TestingSeed.Seed(context);
        }
    }
}
