// Stand-in for the platform's web host: serves the form module's pages with MudBlazor, the
// sign-in stand-in and the in-memory backend.
using Microsoft.AspNetCore.Authentication;
using Velranex.Form.Views.Pages;
using Velranex.Host;
using Velranex.Host.Components;

var builder = WebApplication.CreateBuilder(args);
// Serves the static files of MudBlazor and of the project from the build output in any environment.
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddAuthentication(SignInStandIn.SchemeName)
    .AddScheme<AuthenticationSchemeOptions, SignInStandIn>(SignInStandIn.SchemeName, null);
builder.Services.AddAuthorization();
builder.Services.AddCascadingAuthenticationState();
builder.Services.AddFormHost(builder.Configuration);

var app = builder.Build();
app.UseAuthentication();
app.UseAuthorization();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>()
    .AddInteractiveServerRenderMode()
    .AddAdditionalAssemblies(typeof(FormSchemas).Assembly);
app.Run();
