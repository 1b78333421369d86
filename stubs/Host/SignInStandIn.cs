// Stand-in for the platform's sign-in: every request is signed in as the user of the setting
// CurrentUserId (appsettings.json, or --CurrentUserId=N on the command line).
using System.Security.Claims;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;
using Velranex.Host.Backend;

namespace Velranex.Host
{
    /// <summary>
    /// Authenticates every request as the signed-in user.
    /// </summary>
    public class SignInStandIn(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder,
        SignedInUser signedIn) : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
    {
        /// <summary>Name of the scheme.</summary>
        public const string SchemeName = "SignInStandIn";

        /// <inheritdoc/>
        protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, signedIn.Id.ToString()) }, SchemeName);
            return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), SchemeName)));
        }
    }
}
