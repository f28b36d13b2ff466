using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using QuariLio.Common;
using QuariLio.Db;
using SendGridStandIn;
using Xunit;

namespace QuariLio.Tests.Api
{
    [CollectionDefinition("api")]
    public class ApiCollection : ICollectionFixture<ApiFixture>
    {
    }

    /// <summary>
    /// Starts the program through Program.Main on a fresh database, with Redis, the mail stand-in
    /// and the Firestore stand-in, and talks to it over HTTP.
    /// </summary>
    public class ApiFixture : IAsyncLifetime
    {
        private static int _counter;
        private WebApplication _mailServer;

        public string Mailbox { get; } = Path.Combine(Path.GetTempPath(), $"quarilio-mailbox-{Guid.NewGuid():N}.jsonl");
        public string FirestoreRoot { get; private set; }
        public HttpClient Anonymous { get; private set; }
        public string ConnectionString { get; private set; }

        public async Task InitializeAsync()
        {
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
            var database = Environment.GetEnvironmentVariable("DATABASE_URL") ?? "postgres://quarilio:quarilio@localhost:5432/quarilio";
            var databaseUri = new UriBuilder(database) { Path = $"/quarilio_test_{Guid.NewGuid():N}" };
            var project = $"quarilio-test-{Guid.NewGuid():N}";
            var mailUrl = $"http://127.0.0.1:{FreePort()}";
            var apiUrl = $"http://127.0.0.1:{FreePort()}";

            var settings = new Dictionary<string, string>
            {
                ["ASPNETCORE_ENVIRONMENT"] = "Development",
                ["DATABASE_URL"] = databaseUri.ToString(),
                ["REDIS_URL"] = Environment.GetEnvironmentVariable("REDIS_URL") ?? "redis://localhost:6379",
                ["JWT_SECRET"] = "test-secret-of-at-least-thirty-two-characters",
                ["FRONTEND_URL"] = "http://frontend.test",
                ["TRANSACTIONAL_EMAIL_FROM"] = "robot@quarilio.test",
                ["SENDGRID_KEY"] = "test-key",
                ["SENDGRID_HOST"] = mailUrl,
                ["FIRESTORE_PROJECT_NAME"] = project
            };
            foreach (var (key, value) in settings)
                Environment.SetEnvironmentVariable(key, value);
            ConnectionString = new ConfigurationBuilder().AddInMemoryCollection(settings).Build().GetConnectionString();
            FirestoreRoot = Path.Combine(Path.GetTempPath(), "firestore", project);

            _mailServer = MailServer.Build(new[] { "--urls", mailUrl, "--mailbox", Mailbox });
            await _mailServer.StartAsync();

            System.Exception failure = null;
            new Thread(() =>
            {
                try { API.Program.Main(new[] { "--urls", apiUrl }); }
                catch (System.Exception e) { failure = e; }
            }) { IsBackground = true }.Start();

            Anonymous = new HttpClient { BaseAddress = new Uri(apiUrl) };
            for (var i = 0; i < 240 && failure == null; i++)
            {
                try
                {
                    if ((await Anonymous.GetAsync("/Healthz")).StatusCode == HttpStatusCode.OK) return;
                }
                catch (HttpRequestException)
                {
                }
                await Task.Delay(500);
            }
            throw new InvalidOperationException("The API did not start.", failure);
        }

        public async Task DisposeAsync()
        {
            await _mailServer.StopAsync();
            await using var db = NewDbContext();
            await db.Database.EnsureDeletedAsync();
            File.Delete(Mailbox);
            if (Directory.Exists(FirestoreRoot)) Directory.Delete(FirestoreRoot, true);
        }

        public SmartLineDbContext NewDbContext()
            => new SmartLineDbContext(new DbContextOptionsBuilder<SmartLineDbContext>().UseNpgsql(ConnectionString).Options);

        public HttpClient As(string jwt)
        {
            var client = new HttpClient { BaseAddress = Anonymous.BaseAddress };
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", jwt);
            return client;
        }

        public async Task<JsonElement> SignInAsync(string userName, string password)
            => await Json(await Anonymous.PostAsJsonAsync("/Auth/User", new { userName, password }));

        public async Task<HttpClient> UserAsync(string userName, string password)
            => As((await SignInAsync(userName, password)).GetProperty("jwtToken").GetString());

        public async Task<HttpClient> ServiceAsync(string userName, string pin)
        {
            var response = await Json(await Anonymous.PostAsJsonAsync("/Auth/Service", new { userName, pin }));
            return As(response.GetProperty("jwtToken").GetString());
        }

        /// <summary>
        /// A new doctor account signed in, with its doctor id.
        /// </summary>
        public async Task<(HttpClient Client, string DoctorId, string UserName)> NewDoctorAsync()
        {
            var userName = $"doctor{Interlocked.Increment(ref _counter)}-{Guid.NewGuid():N}@test.cz";
            var registered = await Json(await Anonymous.PostAsJsonAsync("/Doctor",
                new { userName, password = "heslo", firstName = "Nový", lastName = "Lékař" }));
            return (await UserAsync(userName, "heslo"), registered.GetProperty("id").GetString(), userName);
        }

        /// <summary>
        /// A new doctor with a new workplace.
        /// </summary>
        public async Task<(HttpClient Client, string DoctorId, string WorkplaceId)> NewWorkplaceAsync()
        {
            var (client, doctorId, userName) = await NewDoctorAsync();
            var created = await Json(await client.PostAsJsonAsync("/Workplace",
                new { doctorId, street = "Dlouhá", houseNr = "5", city = "Praha", zip = "11000" }));
            return (await UserAsync(userName, "heslo"), doctorId, created.GetProperty("id").GetString());
        }

        /// <summary>
        /// A new service account of the workplace (4 desktop, 5 kiosk), signed in with its PIN.
        /// </summary>
        public async Task<HttpClient> NewServiceAccountAsync(HttpClient doctor, string workplaceId, int accountType)
        {
            var created = await Json(await doctor.PostAsJsonAsync("/ServiceAccount", new { workplaceId, description = "test", accountType }));
            return await ServiceAsync(created.GetProperty("userName").GetString(), created.GetProperty("pin").GetString());
        }

        /// <summary>
        /// A newly registered client and the query of the link mailed to it (email, token, otp).
        /// </summary>
        public async Task<(string Email, string ClientId, Dictionary<string, string> Link)> RegisterClientAsync()
        {
            var email = $"client{Interlocked.Increment(ref _counter)}-{Guid.NewGuid():N}@test.cz";
            var registered = await Json(await Anonymous.PostAsJsonAsync("/Client", new
            {
                email, firstName = "Jana", lastName = "Nová", birthNumber = NewBirthNumber(),
                confirmUrl = "/confirm", returnUrl = "/home"
            }));
            var link = new Uri(LastMailTo(email).GetProperty("dynamic_template_data").GetProperty("REDIRECT_URL").GetString());
            var query = HttpUtility.ParseQueryString(link.Query);
            return (email, registered.GetProperty("id").GetString(), query.AllKeys.ToDictionary(k => k, k => query[k]));
        }

        /// <summary>
        /// A registered client signed in with its one-time password and given the password "heslo".
        /// </summary>
        public async Task<(HttpClient Client, string ClientId, string Email)> NewClientAsync()
        {
            var (email, clientId, link) = await RegisterClientAsync();
            var signedIn = await Json(await Anonymous.PostAsJsonAsync("/Auth/OTP", new { userName = email, oneTimePassword = link["otp"] }));
            await Json(await As(signedIn.GetProperty("jwtToken").GetString())
                .PatchAsJsonAsync("/Account/ChangePassword", new { newPassword = "heslo" }));
            return (await UserAsync(email, "heslo"), clientId, email);
        }

        /// <summary>
        /// The last mail sent to the address, as the mail stand-in stored it.
        /// </summary>
        public JsonElement LastMailTo(string address)
            => File.ReadAllLines(Mailbox)
                .Select(l => JsonDocument.Parse(l).RootElement)
                .Last(m => m.GetProperty("to").EnumerateArray().Any(t => t.GetString() == address));

        /// <summary>
        /// A valid, unused birth number of a man born between 1960 and 1999.
        /// </summary>
        public static string NewBirthNumber()
        {
            while (true)
            {
                var first = $"{Random.Shared.Next(60, 100):D2}{Random.Shared.Next(1, 13):D2}{Random.Shared.Next(1, 29):D2}{Random.Shared.Next(0, 1000):D3}";
                var check = (11 - long.Parse(first) * 10 % 11) % 11;
                if (check < 10) return first + check;
            }
        }

        public static async Task<JsonElement> Json(HttpResponseMessage response)
        {
            var body = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, $"{(int)response.StatusCode}: {body}");
            return string.IsNullOrEmpty(body) ? default : JsonDocument.Parse(body).RootElement;
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
