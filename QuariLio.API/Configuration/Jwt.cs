/*
 * Sets up JWT bearer authentication, with tokens signed by a symmetric key taken from
 * configuration. Only the signature and the lifetime are checked.
 */
using System;
using System.Text;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;

namespace QuariLio.API.Configuration
{
    static class Jwt
    {
        internal static void ConfigureJwt(this IServiceCollection services, IConfiguration config)
        {
            var secret = config.GetValue<string>("JWT_SECRET");

            // Startup stops here when JWT_SECRET is absent or empty, before any authentication is
            // registered.
            if (string.IsNullOrEmpty(secret))
            {
                throw new System.Exception("Missing JWT secret key environment variable.");
            }

            var key = Encoding.ASCII.GetBytes(secret);
            services.AddAuthentication(x =>
            {
                x.DefaultAuthenticateScheme = JwtBearerDefaults.AuthenticationScheme;
                // Setting both defaults means a bare [Authorize] authenticates with the bearer
                // handler, and a failure is answered with its 401 challenge.
                x.DefaultChallengeScheme = JwtBearerDefaults.AuthenticationScheme;
            }).AddJwtBearer(x =>
            {
                x.RequireHttpsMetadata = false;
                // Keeps the raw token in the authentication properties after validation.
                x.SaveToken = true;
                x.TokenValidationParameters = new TokenValidationParameters
                {
                    ValidateIssuerSigningKey = true,
                    IssuerSigningKey = new SymmetricSecurityKey(key),
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    ClockSkew = TimeSpan.Zero
                };
            });
        }
    }
}
