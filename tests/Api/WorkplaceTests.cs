using System;
using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Web;
using Xunit;
using static QuariLio.Tests.Api.ApiFixture;

namespace QuariLio.Tests.Api
{
    [Collection("api")]
    public class WorkplaceTests
    {
        private readonly ApiFixture _api;

        public WorkplaceTests(ApiFixture api)
        {
            _api = api;
        }

        [Fact]
        public async Task Create_WorkplaceIsReadableByIdAndListedForItsDoctor()
        {
            var (doctor, doctorId, workplaceId) = await _api.NewWorkplaceAsync();

            var detail = await Json(await doctor.GetAsync($"/Workplace/{workplaceId}"));
            var listed = await Json(await doctor.GetAsync($"/Workplace?doctorId={doctorId}"));

            Assert.Equal("Dlouhá", detail.GetProperty("street").GetString());
            Assert.Equal(workplaceId, listed[0].GetProperty("id").GetString());
            Assert.Equal(HttpStatusCode.NotFound, (await doctor.GetAsync($"/Workplace/{Guid.NewGuid()}")).StatusCode);
        }

        [Fact]
        public async Task PingOfDesktop_IsSeenInPongOfKiosk()
        {
            var (doctor, _, workplaceId) = await _api.NewWorkplaceAsync();
            var desktop = await _api.NewServiceAccountAsync(doctor, workplaceId, 4);
            var kiosk = await _api.NewServiceAccountAsync(doctor, workplaceId, 5);

            await Json(await desktop.PatchAsync("/Workplace/Ping", null));
            var pong = await Json(await kiosk.GetAsync("/Workplace/Pong"));

            Assert.InRange(pong.GetProperty("terminalLastSeenAt").GetDateTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
            Assert.Equal(HttpStatusCode.Forbidden, (await kiosk.PatchAsync("/Workplace/Ping", null)).StatusCode);
        }

        [Fact]
        public async Task Invitation_MailedAcceptedByTheInvitedDoctorWhoCanBeRemoved()
        {
            var (doctor, _, workplaceId) = await _api.NewWorkplaceAsync();
            var (invited, invitedId, invitedName) = await _api.NewDoctorAsync();

            await Json(await doctor.PostAsJsonAsync("/DoctorWorkplace/Invitation", new { workplaceId, doctorId = invitedId }));
            var listed = await Json(await doctor.GetAsync($"/DoctorWorkplace/Invitation?workplaceId={workplaceId}"));
            var url = new Uri(_api.LastMailTo(invitedName).GetProperty("dynamic_template_data").GetProperty("ACCEPT_URL").GetString());
            var code = HttpUtility.ParseQueryString(url.Query)["code"];
            await Json(await invited.PatchAsync($"/DoctorWorkplace/Invitation/Accept?workplaceId={workplaceId}&code={code}", null));
            var doctors = await Json(await doctor.GetAsync($"/Doctor?workplaceId={workplaceId}"));
            await Json(await doctor.DeleteAsync($"/DoctorWorkplace?workplaceId={workplaceId}&doctorId={invitedId}"));
            var afterRemoval = await Json(await doctor.GetAsync($"/Doctor?workplaceId={workplaceId}"));

            Assert.Equal(invitedId, listed[0].GetProperty("doctorId").GetString());
            Assert.Contains(doctors.EnumerateArray(), d => d.GetProperty("id").GetString() == invitedId);
            Assert.DoesNotContain(afterRemoval.EnumerateArray(), d => d.GetProperty("id").GetString() == invitedId);
            Assert.Equal(0, (await Json(await doctor.GetAsync($"/DoctorWorkplace/Invitation?workplaceId={workplaceId}"))).GetArrayLength());
        }

        [Fact]
        public async Task Invitation_CancelledIsGone()
        {
            var (doctor, _, workplaceId) = await _api.NewWorkplaceAsync();
            var (_, invitedId, _) = await _api.NewDoctorAsync();

            var id = (await Json(await doctor.PostAsJsonAsync("/DoctorWorkplace/Invitation", new { workplaceId, doctorId = invitedId }))).GetString();
            await Json(await doctor.DeleteAsync($"/DoctorWorkplace/Invitation/{id}"));

            Assert.Equal(0, (await Json(await doctor.GetAsync($"/DoctorWorkplace/Invitation?workplaceId={workplaceId}"))).GetArrayLength());
        }

        [Fact]
        public async Task Refused_OtherDoctorsWorkplaceAndInvitationOfAnotherOrExpired()
        {
            var (doctor, _, workplaceId) = await _api.NewWorkplaceAsync();
            var (stranger, strangerId, _) = await _api.NewDoctorAsync();
            var (_, invitedId, invitedName) = await _api.NewDoctorAsync();

            Assert.Equal(HttpStatusCode.Forbidden, (await stranger.PostAsJsonAsync("/DoctorWorkplace/Invitation",
                new { workplaceId, doctorId = strangerId })).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, (await doctor.PostAsJsonAsync("/Workplace",
                new { doctorId = strangerId, street = "A", houseNr = "1", city = "B", zip = "1" })).StatusCode);

            await Json(await doctor.PostAsJsonAsync("/DoctorWorkplace/Invitation", new { workplaceId, doctorId = invitedId }));
            var url = new Uri(_api.LastMailTo(invitedName).GetProperty("dynamic_template_data").GetProperty("ACCEPT_URL").GetString());
            var accept = $"/DoctorWorkplace/Invitation/Accept?workplaceId={workplaceId}&code={HttpUtility.ParseQueryString(url.Query)["code"]}";
            Assert.Equal(HttpStatusCode.Forbidden, (await stranger.PatchAsync(accept, null)).StatusCode);

            await using (var db = _api.NewDbContext())
            {
                db.DoctorWorkplaceInvitations.Single(i => i.WorkplaceId == Guid.Parse(workplaceId)).ValidTo = DateTime.UtcNow.AddMinutes(-1);
                await db.SaveChangesAsync();
            }
            var invited = await _api.UserAsync(invitedName, "heslo");
            Assert.Equal(HttpStatusCode.BadRequest, (await invited.PatchAsync(accept, null)).StatusCode);
        }
    }
}
