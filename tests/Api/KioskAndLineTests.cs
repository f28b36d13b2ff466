/*
 * Checks walk-in orders and the waiting line: a kiosk places an order for an operation by birth
 * number, the desktop service account moves its workplace's line through /Line, and a doctor moves
 * it through /DoctorLine with the workplace id. Most tests use the seeded doctor1, kiosk1 and wpf1
 * accounts at doctor1's first workplace, after SeededAsync has cancelled the orders still open
 * there; the last test builds a fresh workplace with its own accounts. InRealTimeStore looks for
 * an order's JSON file in the fixture's real-time store, which the tests expect for waiting or
 * entered orders but not for finished or cancelled ones.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;
using static QuariLio.Tests.Api.ApiFixture;

namespace QuariLio.Tests.Api
{
    /// <summary>
    /// Walk-in orders at kiosk1 and the seeded workplace's line moved on by wpf1 and doctor1.
    /// </summary>
    [Collection("api")]
    public class KioskAndLineTests
    {
        private readonly ApiFixture _api;

        public KioskAndLineTests(ApiFixture api)
        {
            _api = api;
        }

        /// <summary>
        /// Signs in the three seeded accounts, then takes doctor1's first doctor id from /Account,
        /// that doctor's first workplace, and the first operation the kiosk lists there. It then
        /// cancels each order whose timeFinished and timeCancelled are both null. Otherwise a
        /// leftover waiting order would be entered by FinishAndTakeNext before the test's own
        /// orders.
        /// </summary>
        private async Task<(HttpClient Doctor, HttpClient Kiosk, HttpClient Desktop, string WorkplaceId, string OperationId)> SeededAsync()
        {
            var doctor = await _api.UserAsync("doctor1", "heslo");
            var kiosk = await _api.ServiceAsync("kiosk1", "111");
            var desktop = await _api.ServiceAsync("wpf1", "111");
            var doctorId = (await Json(await doctor.GetAsync("/Account"))).GetProperty("doctorIds")[0].GetString();
            var workplaceId = (await Json(await doctor.GetAsync($"/Workplace?doctorId={doctorId}")))[0].GetProperty("id").GetString();
            var operationId = (await Json(await kiosk.GetAsync($"/Operation?workplaceId={workplaceId}")))[0].GetProperty("id").GetString();

            foreach (var order in (await Json(await desktop.GetAsync("/Line"))).EnumerateArray()
                         .Where(o => o.GetProperty("timeFinished").ValueKind == JsonValueKind.Null &&
                                     o.GetProperty("timeCancelled").ValueKind == JsonValueKind.Null))
                await Json(await desktop.PatchAsync($"/Line/Cancel?orderId={order.GetProperty("id").GetString()}", null));

            return (doctor, kiosk, desktop, workplaceId, operationId);
        }

        /// <summary>
        /// Without a birth number, each order is placed for a new birth number from NewBirthNumber.
        /// </summary>
        private static async Task<JsonElement> PlaceAsync(HttpClient kiosk, string operationId, string birthNumber = null)
            => await Json(await kiosk.PostAsJsonAsync("/Kiosk/Order", new { birthNumber = birthNumber ?? NewBirthNumber(), operationId }));

        private static string Id(JsonElement order) => order.GetProperty("id").GetString();

        /// <summary>
        /// The file path is line/{workplaceId}/{UTC date as yyyy-MM-dd}/{orderId}.json under
        /// FirestoreRoot.
        /// </summary>
        private bool InRealTimeStore(string workplaceId, string orderId)
            => File.Exists(Path.Combine(_api.FirestoreRoot, "line", workplaceId, $"{DateTime.UtcNow:yyyy-MM-dd}", $"{orderId}.json"));

        /// <summary>
        /// Single throws unless exactly one listed order has the id.
        /// </summary>
        private static async Task<JsonElement> OrderInLine(HttpClient caller, string path, string orderId)
            => (await Json(await caller.GetAsync(path))).EnumerateArray().Single(o => Id(o) == orderId);

        /// <summary>
        /// A time property counts as set when it is not JSON null.
        /// </summary>
        private static bool IsSet(JsonElement order, string time) => order.GetProperty(time).ValueKind != JsonValueKind.Null;

        [Fact]
        public async Task Kiosk_ValidatesPlacesAndReadsOrder()
        {
            var (_, kiosk, _, workplaceId, operationId) = await SeededAsync();
            var birthNumber = NewBirthNumber();

            // Validate reports a new birth number as valid but unknown, and as known once an order
            // has been placed with it. The fixed number checked below is reported invalid.
            var before = await Json(await kiosk.GetAsync($"/Kiosk/Validate?birthNumber={birthNumber}"));
            var placed = await kiosk.PostAsJsonAsync("/Kiosk/Order", new { birthNumber, operationId });
            var order = await Json(await kiosk.GetAsync($"/Kiosk/Order/{Id(await Json(placed))}"));
            var after = await Json(await kiosk.GetAsync($"/Kiosk/Validate?birthNumber={birthNumber}"));
            var invalid = await Json(await kiosk.GetAsync("/Kiosk/Validate?birthNumber=8808228331"));

            Assert.Equal(HttpStatusCode.Created, placed.StatusCode);
            Assert.Equal((true, false), (before.GetProperty("isValid").GetBoolean(), before.GetProperty("isKnown").GetBoolean()));
            Assert.True(after.GetProperty("isKnown").GetBoolean());
            Assert.False(invalid.GetProperty("isValid").GetBoolean());
            Assert.Equal(workplaceId, order.GetProperty("workplaceId").GetString());
            // A freshly placed order is in the real-time store under its workplace.
            Assert.True(InRealTimeStore(workplaceId, Id(order)));
        }

        [Fact]
        public async Task Desktop_TakesNextInAndFinishesIt()
        {
            var (doctor, kiosk, desktop, workplaceId, operationId) = await SeededAsync();
            var placed = new[] { await PlaceAsync(kiosk, operationId), await PlaceAsync(kiosk, operationId), await PlaceAsync(kiosk, operationId) };
            var (first, second) = (placed[0], placed[1]);
            // The desktop and doctor views must agree on three things. The three orders appear in
            // placing order, their indexes run consecutively from the first one's index, and their
            // estimated times are five minutes apart.
            foreach (var (caller, path) in new[] { (desktop, "/Line"), (doctor, $"/DoctorLine/{workplaceId}") })
            {
                var line = (await Json(await caller.GetAsync(path))).EnumerateArray().Where(o => placed.Any(p => Id(p) == Id(o))).ToArray();
                Assert.Equal(placed.Select(Id), line.Select(Id));
                Assert.Equal(Enumerable.Range(first.GetProperty("index").GetInt32(), 3), line.Select(o => o.GetProperty("index").GetInt32()));
                // Zip pairs each order with the next, so three orders give two gaps, each compared
                // in minutes.
                Assert.Equal(new[] { 5.0, 5.0 }, line.Zip(line.Skip(1), (a, b) =>
                    (b.GetProperty("timeEstimated").GetDateTime() - a.GetProperty("timeEstimated").GetDateTime()).TotalMinutes));
            }

            // With no order inside, FinishAndTakeNext only enters the first waiting order. Finish
            // then finishes it, which removes it from the real-time store while the second stays.
            var taken = await Json(await desktop.PatchAsync("/Line/FinishAndTakeNext", null));
            var inside = await OrderInLine(desktop, "/Line", Id(first));
            var finished = await Json(await desktop.PatchAsync("/Line/Finish", null));

            Assert.Equal(Id(first), Id(taken.GetProperty("entered")));
            Assert.True(IsSet(inside, "timeEntered"));
            Assert.Equal(Id(first), Id(finished.GetProperty("order")));
            Assert.False(InRealTimeStore(workplaceId, Id(first)));
            Assert.True(InRealTimeStore(workplaceId, Id(second)));
        }

        [Fact]
        public async Task Desktop_TakesChosenCancelsAndCarriesOutNow()
        {
            var (_, kiosk, desktop, workplaceId, operationId) = await SeededAsync();
            var a = Id(await PlaceAsync(kiosk, operationId));
            var b = Id(await PlaceAsync(kiosk, operationId));
            var c = Id(await PlaceAsync(kiosk, operationId));

            // The steps are: take c inside first, cancel b, then carry out a now. The test expects
            // a inside, b cancelled, and c (which was inside) cancelled as well. The cancelled b
            // leaves the real-time store while a stays.
            await Json(await desktop.PatchAsync($"/Line/FinishAndTake?orderId={c}", null));
            await Json(await desktop.PatchAsync($"/Line/Cancel?orderId={b}", null));
            await Json(await desktop.PatchAsync($"/Line/CarryOutNow?orderId={a}", null));

            Assert.True(IsSet(await OrderInLine(desktop, "/Line", a), "timeEntered"));
            Assert.True(IsSet(await OrderInLine(desktop, "/Line", b), "timeCancelled"));
            Assert.True(IsSet(await OrderInLine(desktop, "/Line", c), "timeCancelled"));
            Assert.False(InRealTimeStore(workplaceId, b));
            Assert.True(InRealTimeStore(workplaceId, a));
        }

        [Fact]
        public async Task Doctor_MovesTheWorkplacesLineOn()
        {
            var (doctor, kiosk, _, workplaceId, operationId) = await SeededAsync();
            var a = Id(await PlaceAsync(kiosk, operationId));
            var b = Id(await PlaceAsync(kiosk, operationId));
            var c = Id(await PlaceAsync(kiosk, operationId));
            var d = Id(await PlaceAsync(kiosk, operationId));
            var line = $"/DoctorLine/{workplaceId}";

            // The doctor's calls name the workplace in the query. Trace: FinishAndTakeNext enters
            // a; FinishAndTake with c finishes a and enters c; b is cancelled; CarryOutNow with d
            // cancels c and enters d; Finish then finishes d.
            var next = await Json(await doctor.PatchAsync($"/DoctorLine/FinishAndTakeNext?workplaceId={workplaceId}", null));
            var chosen = await Json(await doctor.PatchAsync($"/DoctorLine/FinishAndTake?workplaceId={workplaceId}&orderId={c}", null));
            await Json(await doctor.PatchAsync($"/DoctorLine/Cancel?workplaceId={workplaceId}&orderId={b}", null));
            await Json(await doctor.PatchAsync($"/DoctorLine/CarryOutNow?workplaceId={workplaceId}&orderId={d}", null));
            var finished = await Json(await doctor.PatchAsync($"/DoctorLine/Finish?workplaceId={workplaceId}", null));

            Assert.Equal(a, Id(next.GetProperty("entered")));
            Assert.Equal((a, c), (Id(chosen.GetProperty("order")), Id(chosen.GetProperty("entered"))));
            Assert.True(IsSet(await OrderInLine(doctor, line, a), "timeFinished"));
            Assert.True(IsSet(await OrderInLine(doctor, line, b), "timeCancelled"));
            Assert.True(IsSet(await OrderInLine(doctor, line, c), "timeCancelled"));
            Assert.Equal(d, Id(finished.GetProperty("order")));
        }

        [Fact]
        public async Task Line_NumbersAndEstimatesSuccessiveOrdersAndRefusesWhatCannotBeDone()
        {
            // With a fresh workplace and its own kiosk and desktop accounts, the indexes start at
            // 1. The second operation is not offered at the kiosk.
            var (doctor, doctorId, workplaceId) = await _api.NewWorkplaceAsync();
            var kiosk = await _api.NewServiceAccountAsync(doctor, workplaceId, 5);
            var desktop = await _api.NewServiceAccountAsync(doctor, workplaceId, 4);
            var operationId = (await Json(await doctor.PostAsJsonAsync("/Operation",
                new { workplaceId, doctorId, code = "KONTROLA", title = "Kontrola", standardTime = 10, web = 1, kiosk = 1 }))).GetProperty("id").GetString();
            var hidden = (await Json(await doctor.PostAsJsonAsync("/Operation",
                new { workplaceId, doctorId, code = "SKRYTY", title = "Skrytý", standardTime = 10, web = 1, kiosk = 0 }))).GetProperty("id").GetString();

            // Finish with nobody inside is BadRequest.
            Assert.Equal(HttpStatusCode.BadRequest, (await desktop.PatchAsync("/Line/Finish", null)).StatusCode);
            var first = await PlaceAsync(kiosk, operationId);
            var second = await PlaceAsync(kiosk, operationId);

            Assert.Equal((1, 2), (first.GetProperty("index").GetInt32(), second.GetProperty("index").GetInt32()));
            // The second order's estimate is the first one's plus the operation's standardTime of
            // 10 minutes.
            Assert.Equal(first.GetProperty("timeEstimated").GetDateTime().AddMinutes(10), second.GetProperty("timeEstimated").GetDateTime());
            // Three calls are refused: ordering the hidden operation at the kiosk, carrying out a
            // random order id, and a kiosk calling the desktop's /Line/Finish. Only the last is
            // Forbidden.
            Assert.Equal(HttpStatusCode.BadRequest, (await kiosk.PostAsJsonAsync("/Kiosk/Order",
                new { birthNumber = NewBirthNumber(), operationId = hidden })).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await desktop.PatchAsync($"/Line/CarryOutNow?orderId={Guid.NewGuid()}", null)).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, (await kiosk.PatchAsync("/Line/Finish", null)).StatusCode);
        }
    }
}
