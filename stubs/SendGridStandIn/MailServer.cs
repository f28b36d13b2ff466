// Stand-in for the SendGrid mail server, which cannot be reached from here. It serves only
// POST /v3/mail/send: it requires a bearer key, appends each message (from, to, template id,
// dynamic template data) as one JSON line to the mailbox file and answers 202 Accepted.
// Run: dotnet run --project stubs/SendGridStandIn -- --urls http://127.0.0.1:3025 --mailbox mailbox.jsonl
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

namespace SendGridStandIn
{
    public static class MailServer
    {
        private static readonly object Sync = new object();

        public static void Main(string[] args) => Build(args).Run();

        public static WebApplication Build(string[] args)
        {
            var app = WebApplication.CreateBuilder(args).Build();
            var mailbox = Path.GetFullPath(app.Configuration["mailbox"] ?? "mailbox.jsonl");

            app.MapPost("/v3/mail/send", async (HttpRequest request) =>
            {
                var authorization = request.Headers.Authorization.ToString();
                if (!authorization.StartsWith("Bearer ") || authorization.Length <= "Bearer ".Length)
                    return Results.Unauthorized();

                var body = await JsonNode.ParseAsync(request.Body);
                var personalization = body?["personalizations"]?[0];
                if (body?["from"]?["email"] == null || personalization?["to"] == null)
                    return Results.BadRequest();

                var line = new JsonObject
                {
                    ["from"] = body["from"]["email"].GetValue<string>(),
                    ["to"] = new JsonArray(personalization["to"].AsArray()
                        .Select(t => (JsonNode)t["email"].GetValue<string>()).ToArray()),
                    ["template_id"] = body["template_id"]?.GetValue<string>(),
                    ["dynamic_template_data"] = personalization["dynamic_template_data"]?.DeepClone()
                };

                lock (Sync)
                {
                    File.AppendAllText(mailbox, line.ToJsonString() + "\n");
                }
                return Results.StatusCode(StatusCodes.Status202Accepted);
            });

            return app;
        }
    }
}
