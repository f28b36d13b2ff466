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
    public class AccountTests
    {
        private readonly ApiFixture _api;

        public AccountTests(ApiFixture api)
        {
            _api = api;
        }

        private async Task<Guid> RequestResetAsync(string userName)
        {
            await Json(await _api.Anonymous.PostAsJsonAsync("/Account/ResetPassword", new { userName, returnUrl = "reset" }));
            var url = new Uri(_api.LastMailTo(userName).GetProperty("dynamic_template_data").GetProperty("RESET_URL").GetString());
            Assert.StartsWith("http://frontend.test/reset", url.ToString());
            Assert.Equal(userName, HttpUtility.ParseQueryString(url.Query)["userName"]);
            return Guid.Parse(HttpUtility.ParseQueryString(url.Query)["token"]);
        }

        [Fact]
        public async Task InfoAndUpdate_ShowAndChangeTheCallersAccount()
        {
            var (doctor, doctorId, userName) = await _api.NewDoctorAsync();

            await Json(await doctor.PatchAsJsonAsync("/Account", new { firstName = "Eva", lastName = "Malá", phone = "777000111" }));
            var info = await Json(await doctor.GetAsync("/Account"));

            Assert.Equal(userName, info.GetProperty("userName").GetString());
            Assert.Equal("777000111", info.GetProperty("phone").GetString());
            Assert.Equal(doctorId, info.GetProperty("doctorIds")[0].GetString());
        }

        [Fact]
        public async Task ResetPassword_WithTheMailedTokenSetsANewPassword()
        {
            var userName = $"lekar+{Guid.NewGuid():N}@test.cz";
            await Json(await _api.Anonymous.PostAsJsonAsync("/Doctor", new { userName, password = "heslo", firstName = "Eva", lastName = "Malá" }));
            var token = await RequestResetAsync(userName);

            await Json(await _api.Anonymous.PatchAsJsonAsync("/Account/ResetPassword", new { userName, token, password = "nove" }));

            await _api.SignInAsync(userName, "nove");
        }

        [Fact]
        public async Task ChangePassword_NeedsTheOldOne()
        {
            var (doctor, _, userName) = await _api.NewDoctorAsync();

            Assert.Equal(HttpStatusCode.BadRequest,
                (await doctor.PatchAsJsonAsync("/Account/ChangePassword", new { oldPassword = "spatne", newPassword = "nove" })).StatusCode);
            await Json(await doctor.PatchAsJsonAsync("/Account/ChangePassword", new { oldPassword = "heslo", newPassword = "nove" }));

            await _api.SignInAsync(userName, "nove");
        }

        [Fact]
        public async Task ConfirmEmail_MarksTheAccountConfirmed()
        {
            var (email, _, link) = await _api.RegisterClientAsync();

            var wrong = await _api.Anonymous.PatchAsJsonAsync("/Account/ConfirmEmail", new { email, token = "spatny" });
            await Json(await _api.Anonymous.PatchAsJsonAsync("/Account/ConfirmEmail", new { email, token = link["token"] }));

            Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);

            await using var db = _api.NewDbContext();
            Assert.NotNull(db.Accounts.Single(a => a.UserName == email).EmailConfirmedAt);
        }

        [Fact]
        public async Task ResetPassword_RefusesWrongOrExpiredToken()
        {
            var (_, _, userName) = await _api.NewDoctorAsync();
            var token = await RequestResetAsync(userName);

            var wrong = await _api.Anonymous.PatchAsJsonAsync("/Account/ResetPassword", new { userName, token = Guid.NewGuid(), password = "nove" });
            await using (var db = _api.NewDbContext())
            {
                db.Accounts.Single(a => a.UserName == userName).ResetPasswordRequestValidity = DateTime.UtcNow.AddMinutes(-1);
                await db.SaveChangesAsync();
            }
            var expired = await _api.Anonymous.PatchAsJsonAsync("/Account/ResetPassword", new { userName, token, password = "nove" });

            Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, expired.StatusCode);
            await _api.SignInAsync(userName, "heslo");
        }
    }
}
