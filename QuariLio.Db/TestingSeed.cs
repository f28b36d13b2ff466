/*
 * Fills the database with a small linked set of test data: one workplace, three accounts, one
 * doctor with its workplace link, three doctor-specific operations and three clients at the
 * workplace. It runs at the end of DbInitializer.Seed and inserts nothing once any workplace
 * exists. Ids are created here with Guid.NewGuid, which lets later arrays refer to earlier rows
 * before anything is saved.
 */
using System;
using System.Linq;
using QuariLio.Db.Entity;
using AccountType = QuariLio.Domain.AccountType;
using QuariLio.Security;
using OperationKioskMode = QuariLio.Domain.Operation.KioskMode;
using OperationWebMode = QuariLio.Domain.Operation.WebMode;

namespace QuariLio.Db
{
    public static class TestingSeed
    {
        public static void Seed(this SmartLineDbContext db)
        {
            // Prepare doctor to create testing data if already exists
            var doctor = db.Doctors.FirstOrDefault(d => d.Account.UserName == "doctor1");
            // Runs before the workplace check, so an existing doctor1 doctor has its names set to
            // these values on every call, even when the rest is skipped.
            if (doctor != null)
            {
                doctor.FirstName = "Testovací";
                doctor.LastName = "Doktor";
                db.SaveChanges();
            }

            // Any workplace at all, test or not, stops the seeding, so running it again does not
            // add a second set.
            if (db.Workplaces.Any())
            {
                return;
            }

            var workplaces = new[]
            {
                new Workplace {Id = Guid.NewGuid(), Street = "Testovací ulice", HouseNr = "1", ZIP = "27801", City = "Kralupy"}
            };

            // The first account is the doctor's login and has no workplace or Pin. The kiosk and
            // computer accounts each carry a Pin and belong to the one workplace.
            var accounts = new[]
            {
                new Account {Id = Guid.NewGuid(), UserName = "doctor1", AccountType = AccountType.User, Password = SecurityHelper.ComputeSHA256("heslo")},
                new Account {Id = Guid.NewGuid(), UserName = "kiosk1", Pin = "111", AccountType = AccountType.Kiosk, Password = SecurityHelper.ComputeSHA256("heslo"), WorkplaceId = workplaces[0].Id, Description = "Tablet v čekárně"},
                new Account {Id = Guid.NewGuid(), UserName = "wpf1", Pin = "111", AccountType = AccountType.Computer, Password = SecurityHelper.ComputeSHA256("heslo"), WorkplaceId = workplaces[0].Id, Description = "Počítač v ordinaci"}
            };

            // The doctor points to its account through AccountId; the DoctorWorkplace row below
            // links it to the workplace.
            var doctors = new[]
            {
                new Doctor {Id = Guid.NewGuid(), AccountId = accounts[0].Id, FirstName = "Testovaci", LastName = "Doktor"},
            };

            var doctorsWorkplaces = new[]
            {
                new DoctorWorkplace {DoctorId = doctors[0].Id, WorkplaceId = workplaces[0].Id},
            };

            // These operations are bound to the doctor and workplace, so under the unique index on
            // Code, DoctorId and WorkplaceId the ODBER code here does not clash with the global
            // ODBER that DbInitializer adds.
            var operations = new[]
            {
                new Operation
                {
                    Id = Guid.NewGuid(), 
                    Code = "ODBER", 
                    Title = "Odběr", 
                    StandardTime = 5, 
                    DoctorId = doctors[0].Id, 
                    WorkplaceId = workplaces[0].Id,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.OnlyRegistered
                },
                new Operation
                {
                    Id = Guid.NewGuid(),
                    Code = "LAZNE",
                    Title = "Lázně",
                    StandardTime = 5,
                    DoctorId = doctors[0].Id,
                    WorkplaceId = workplaces[0].Id,
                    Kiosk = OperationKioskMode.All,
                    Web = OperationWebMode.Force
                },
                new Operation
                {
                    Id = Guid.NewGuid(),
                    Code = "COVID",
                    Title = "Covid-19",
                    StandardTime = 5,
                    DoctorId = doctors[0].Id,
                    WorkplaceId = workplaces[0].Id,
                    Kiosk = OperationKioskMode.Hide,
                    Web = OperationWebMode.OnlyRegistered
                }
            };

            // Each BirthNumber is distinct, as the unique index on Client requires.
            var clients = new[]
            {
                new Client
                {
                    Id = Guid.NewGuid(),
                    BirthNumber = "8808228330",
                    FirstName = "Josef",
                    LastName = "Novák"
                },
                new Client
                {
                    Id = Guid.NewGuid(),
                    BirthNumber = "8510191954",
                    FirstName = "Jaroslav",
                    LastName = "Novotný"
                },
                new Client
                {
                    Id = Guid.NewGuid(),
                    BirthNumber = "8710053429",
                    FirstName = "Karel",
                    LastName = "Vosáhlo"
                }
            };

            // Each client is linked to the workplace once, as the unique ClientId and WorkplaceId
            // index requires. The link keeps its own first and last name and a registration flag,
            // which is false for the third client.
            var workplaceClients = new[]
            {
                new WorkplaceClient
                {
                    Id = Guid.NewGuid(),
                    WorkplaceId = workplaces[0].Id,
                    ClientId = clients[0].Id,
                    FirstName = "Pepa",
                    LastName = "Novák",
                    IsRegistered = true
                },
                new WorkplaceClient
                {
                    Id = Guid.NewGuid(),
                    WorkplaceId = workplaces[0].Id,
                    ClientId = clients[1].Id,
                    FirstName = "Jarda",
                    LastName = "Novotný",
                    IsRegistered = true
                },
                new WorkplaceClient
                {
                    Id = Guid.NewGuid(),
                    WorkplaceId = workplaces[0].Id,
                    ClientId = clients[2].Id,
                    FirstName = "Kája",
                    LastName = "Vosáhlo",
                    IsRegistered = false
                }
            };

            db.Workplaces.AddRange(workplaces);
            db.Accounts.AddRange(accounts);
            db.Doctors.AddRange(doctors);
            db.DoctorsWorkplaces.AddRange(doctorsWorkplaces);
            db.Operations.AddRange(operations);
            db.Clients.AddRange(clients);
            db.WorkplaceClients.AddRange(workplaceClients);

            // One SaveChanges writes every added row in a single transaction by default in Entity
            // Framework Core, so a failure leaves none of the test data stored.
            db.SaveChanges();
        }
    }
}
