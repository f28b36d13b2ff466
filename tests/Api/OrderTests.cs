using System;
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
    [Collection("api")]
    public class OrderTests
    {
        private readonly ApiFixture _api;

        public OrderTests(ApiFixture api)
        {
            _api = api;
        }

        /// <summary>
        /// A new workplace whose doctor works 8:00-12:00 every day and offers an operation of 30
        /// minutes on the web in the given mode.
        /// </summary>
        private async Task<(HttpClient Doctor, string DoctorId, string WorkplaceId, string OperationId)> WebWorkplaceAsync(int web = 1)
        {
            var (doctor, doctorId, workplaceId) = await _api.NewWorkplaceAsync();
            // Every dayOfWeek value from 0 to 6 gets hours.
            for (var day = 0; day < 7; day++)
                await Json(await doctor.PostAsJsonAsync("/DoctorSchedule",
                    new { doctorId, workplaceId, operationCategory = 0, dayOfWeek = day, start = "8:00", end = "12:00" }));
            var operation = await Json(await doctor.PostAsJsonAsync("/Operation",
                new { workplaceId, doctorId, code = "PORADA", title = "Porada", standardTime = 30, web, kiosk = 1, categories = new[] { 0 } }));
            return (doctor, doctorId, workplaceId, operation.GetProperty("id").GetString());
        }

        private static async Task<DateTime[]> TimesAsync(HttpClient client, string doctorId, string workplaceId, string operationId, DateTime from)
            => (await Json(await client.GetAsync(
                    $"/Order/AvailableTimes?doctorId={doctorId}&workplaceId={workplaceId}&operationId={operationId}&from={from:yyyy-MM-dd}")))
                .EnumerateArray().Select(t => t.GetDateTime()).ToArray();

        private static Task<HttpResponseMessage> BookAsync(HttpClient client, string clientId, string doctorId, string workplaceId,
            string operationId, DateTime time)
            => client.PostAsJsonAsync("/Order/Client", new { clientId, doctorId, workplaceId, operationId, time });

        [Fact]
        public async Task ClientOrder_BooksFreeTimeMailsItListsItAndCancels()
        {
            var (doctor, doctorId, workplaceId, operationId) = await WebWorkplaceAsync();
            var (client, clientId, email) = await _api.NewClientAsync();
            // A week ahead, so no slot of the first day has already passed.
            var times = await TimesAsync(client, doctorId, workplaceId, operationId, DateTime.UtcNow.AddDays(7));

            var order = await Json(await BookAsync(client, clientId, doctorId, workplaceId, operationId, times[0]));
            var mail = _api.LastMailTo(email).GetProperty("dynamic_template_data");
            var listed = await Json(await doctor.GetAsync($"/Order?workplaceId={workplaceId}&date={times[0]:yyyy-MM-dd}"));
            var cancel = await client.PatchAsync($"/Order/{order.GetProperty("id").GetString()}/Cancel", null);
            var afterCancel = await Json(await doctor.GetAsync($"/Order?workplaceId={workplaceId}&date={times[0]:yyyy-MM-dd}"));

            // 8:00-12:00 in 30-minute slots is 8 a day; over 7 days that is 56.
            Assert.Equal(8 * 7, times.Length);
            // The first order at a new workplace has index 1.
            Assert.Equal(1, mail.GetProperty("ORDER_INDEX").GetInt32());
            Assert.Equal("Porada", mail.GetProperty("OPERATION_TITLE").GetString());
            Assert.EndsWith($"/order/{order.GetProperty("id").GetString()}/cancel", mail.GetProperty("CANCEL_URL").GetString());
            Assert.Equal(times[0], listed.EnumerateArray().Single().GetProperty("timeRequested").GetDateTime());
            // Cancelling answers Accepted. The order stays in the day's list, with timeCancelled
            // set.
            Assert.Equal(HttpStatusCode.Accepted, cancel.StatusCode);
            Assert.NotEqual(JsonValueKind.Null, afterCancel[0].GetProperty("timeCancelled").ValueKind);
        }

        [Fact]
        public async Task Note_IsShownInTheDaysOrders()
        {
            var (doctor, doctorId, workplaceId) = await _api.NewWorkplaceAsync();
            var kiosk = await _api.NewServiceAccountAsync(doctor, workplaceId, 5);
            var operationId = (await Json(await doctor.PostAsJsonAsync("/Operation",
                new { workplaceId, doctorId, code = "RECEPT", title = "Recept", standardTime = 5, kiosk = 1 }))).GetProperty("id").GetString();
            var order = await Json(await kiosk.PostAsJsonAsync("/Kiosk/Order", new { birthNumber = NewBirthNumber(), operationId }));

            await Json(await doctor.PutAsJsonAsync($"/Order/{order.GetProperty("id").GetString()}/Note", new { note = "přinést kartu" }));
            // A kiosk order falls on today's UTC date.
            var orders = await Json(await doctor.GetAsync($"/Order?workplaceId={workplaceId}&date={DateTime.UtcNow:yyyy-MM-dd}"));

            Assert.Equal("přinést kartu", orders[0].GetProperty("note").GetString());
        }

        [Fact]
        public async Task Refused_TakenOrPastTimeCallOrHiddenOperationAndOtherClientsOrder()
        {
            var (_, doctorId, workplaceId, operationId) = await WebWorkplaceAsync();
            var (client, clientId, _) = await _api.NewClientAsync();
            var (other, _, _) = await _api.NewClientAsync();
            var from = DateTime.UtcNow.AddDays(7);
            var time = (await TimesAsync(client, doctorId, workplaceId, operationId, from))[1];
            var order = await Json(await BookAsync(client, clientId, doctorId, workplaceId, operationId, time));

            // A booked time drops out of the free times.
            Assert.DoesNotContain(time, await TimesAsync(client, doctorId, workplaceId, operationId, from));
            Assert.Equal(HttpStatusCode.BadRequest, (await BookAsync(client, clientId, doctorId, workplaceId, operationId, time)).StatusCode);
            // A time in the past (yesterday at 9:00) is refused.
            Assert.Equal(HttpStatusCode.BadRequest, (await BookAsync(client, clientId, doctorId, workplaceId, operationId,
                DateTime.UtcNow.Date.AddDays(-1).AddHours(9))).StatusCode);
            // Even when asked from two days back, only future times are offered.
            Assert.All(await TimesAsync(client, doctorId, workplaceId, operationId, DateTime.UtcNow.AddDays(-2)),
                t => Assert.True(t > DateTime.UtcNow));
            Assert.Equal(HttpStatusCode.Forbidden, (await other.PatchAsync($"/Order/{order.GetProperty("id").GetString()}/Cancel", null)).StatusCode);

            // Booking is refused for operations in web modes 4 and 0.
            foreach (var web in new[] { 4, 0 })
            {
                // Each mode gets a fresh workplace with the same 8:00-12:00 week. The free slot
                // taken from the first workplace lies within its hours too, so the refusal comes
                // only from the mode.
                var (_, callDoctorId, callWorkplaceId, callOperationId) = await WebWorkplaceAsync(web);
                var free = (await TimesAsync(client, doctorId, workplaceId, operationId, from))[0];
                Assert.Equal(HttpStatusCode.BadRequest,
                    (await BookAsync(client, clientId, callDoctorId, callWorkplaceId, callOperationId, free)).StatusCode);
            }
        }
    }
}
