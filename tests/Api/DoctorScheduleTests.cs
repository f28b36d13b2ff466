/*
 * Checks a doctor's weekly schedule at a workplace, where entries are day-of-week time ranges.
 * Entries can be created, read by id, filtered by day, updated and deleted. Entries whose end is
 * before their start, or that overlap another entry on the same day, are refused. Each test starts
 * from a fresh workplace from NewWorkplaceAsync, and Entry builds the request body with
 * operationCategory 0.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Xunit;
using static QuariLio.Tests.Api.ApiFixture;

namespace QuariLio.Tests.Api
{
    [Collection("api")]
    public class DoctorScheduleTests
    {
        private readonly ApiFixture _api;

        public DoctorScheduleTests(ApiFixture api)
        {
            _api = api;
        }

        /// <summary>
        /// Times are sent as H:mm strings and the API returns them zero-padded, so 7:30 reads back
        /// as 07:30.
        /// </summary>
        private static object Entry(string doctorId, string workplaceId, int day, string start, string end)
            => new { doctorId, workplaceId, operationCategory = 0, dayOfWeek = day, start, end };

        [Fact]
        public async Task CreateListUpdateDelete_KeepTheDoctorsWeek()
        {
            var (doctor, doctorId, workplaceId) = await _api.NewWorkplaceAsync();
            // Lists one doctor's entries at one workplace; appending dayOfWeek narrows the list to
            // that day.
            var list = $"/DoctorSchedule?doctorId={doctorId}&workplaceId={workplaceId}";

            var monday = await Json(await doctor.PostAsJsonAsync("/DoctorSchedule", Entry(doctorId, workplaceId, 1, "7:30", "12:00")));
            var tuesday = await Json(await doctor.PostAsJsonAsync("/DoctorSchedule", Entry(doctorId, workplaceId, 2, "13:00", "17:00")));
            var byId = await Json(await doctor.GetAsync($"/DoctorSchedule/{monday.GetProperty("id").GetString()}"));
            var mondays = await Json(await doctor.GetAsync($"{list}&dayOfWeek=1"));
            await Json(await doctor.PutAsJsonAsync($"/DoctorSchedule/{tuesday.GetProperty("id").GetString()}",
                Entry(doctorId, workplaceId, 2, "14:00", "18:00")));
            await Json(await doctor.DeleteAsync($"/DoctorSchedule/{monday.GetProperty("id").GetString()}"));
            // After the Tuesday entry is moved to 14:00–18:00 and Monday is deleted, the week must
            // hold only that one range.
            var week = await Json(await doctor.GetAsync(list));

            Assert.Equal(("07:30", "12:00"), (byId.GetProperty("start").GetString(), byId.GetProperty("end").GetString()));
            Assert.Equal(1, mondays.GetArrayLength());
            Assert.Equal(new[] { ("14:00", "18:00") },
                week.EnumerateArray().Select(e => (e.GetProperty("start").GetString(), e.GetProperty("end").GetString())));
            Assert.Equal(0, (await Json(await doctor.GetAsync($"{list}&dayOfWeek=3"))).GetArrayLength());
            // Reading a deleted entry by id is BadRequest, not NotFound.
            Assert.Equal(HttpStatusCode.BadRequest, (await doctor.GetAsync($"/DoctorSchedule/{monday.GetProperty("id").GetString()}")).StatusCode);
        }

        [Fact]
        public async Task Refused_EndBeforeStartOrCollision()
        {
            var (doctor, doctorId, workplaceId) = await _api.NewWorkplaceAsync();
            var first = await Json(await doctor.PostAsJsonAsync("/DoctorSchedule", Entry(doctorId, workplaceId, 3, "8:00", "12:00")));
            // 8:00–12:00 and 12:00–14:00 are both accepted, so ranges that only touch at 12:00 do
            // not collide.
            await Json(await doctor.PostAsJsonAsync("/DoctorSchedule", Entry(doctorId, workplaceId, 3, "12:00", "14:00")));

            async Task<HttpStatusCode> Create(string start, string end)
                => (await doctor.PostAsJsonAsync("/DoctorSchedule", Entry(doctorId, workplaceId, 3, start, end))).StatusCode;

            Assert.Equal(HttpStatusCode.BadRequest, await Create("10:00", "9:00"));
            // 11:00–13:00 overlaps both entries, and moving the first entry to 9:00–13:00 overlaps
            // the second. By contrast, 14:00–15:00 starts exactly where the second ends and is
            // Created.
            Assert.Equal(HttpStatusCode.BadRequest, await Create("11:00", "13:00"));
            Assert.Equal(HttpStatusCode.BadRequest, (await doctor.PutAsJsonAsync($"/DoctorSchedule/{first.GetProperty("id").GetString()}",
                Entry(doctorId, workplaceId, 3, "9:00", "13:00"))).StatusCode);
            Assert.Equal(HttpStatusCode.Created, await Create("14:00", "15:00"));
        }
    }
}
