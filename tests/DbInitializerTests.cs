using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using QuariLio.Common;
using QuariLio.Db;
using Xunit;

namespace QuariLio.Tests
{
    public class DbInitializerTests
    {
        [Fact]
        public void InitializeAndSeedTwice_LeaveSeedDataOnce()
        {
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
            var url = Environment.GetEnvironmentVariable("DATABASE_URL") ?? "postgres://quarilio:quarilio@localhost:5432/quarilio";
            var config = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string> { ["DATABASE_URL"] = url })
                .Build();
            var connection = config.GetConnectionString()
                .Replace($"Database={new Uri(url).AbsolutePath.TrimStart('/')}", $"Database=quarilio_{Guid.NewGuid():N}");
            var options = new DbContextOptionsBuilder<SmartLineDbContext>().UseNpgsql(connection).Options;

            using var db = new SmartLineDbContext(options);
            try
            {
                var initializer = new DbInitializer();
                for (var run = 0; run < 2; run++)
                {
                    initializer.Initialize(db);
                    initializer.Seed(db);
                }

                Assert.Equal(1, db.Accounts.Count(a => a.UserName == "admin"));
                Assert.Equal(15, db.Operations.Count(o => o.DoctorId == null && o.WorkplaceId == null));
                Assert.Equal(new[] { "doctor1", "kiosk1", "wpf1" },
                    db.Accounts.Where(a => a.UserName != "admin").Select(a => a.UserName).OrderBy(n => n).ToArray());
                Assert.Equal(1, db.Workplaces.Count());
                Assert.Equal(1, db.Doctors.Count());
                Assert.Equal(3, db.WorkplaceClients.Count());
            }
            finally
            {
                db.Database.EnsureDeleted();
            }
        }
    }
}
