/*
 * Starts the real host in memory and requests each of the four pages. It checks that each answers
 * with success and that its HTML links to all four.
 */
using Microsoft.AspNetCore.Mvc.Testing;

namespace Velranex.Form.Views.Tests;

public class HostStartTests : IClassFixture<WebApplicationFactory<Program>>
{
    private readonly WebApplicationFactory<Program> factory;

    public HostStartTests(WebApplicationFactory<Program> factory) => this.factory = factory;

    [Fact]
    public async Task HostServesEachPageInTheLayoutToTheSignedInUser()
    {
        // Redirects are not followed, so a redirect counts as a failure because only 2xx codes are
        // success.
        var client = factory.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        foreach (var page in new[] { "formschemas", "forminstances", "createforminstance", "createforminstancebulk" })
        {
            var response = await client.GetAsync("/" + page);
            var html = await response.Content.ReadAsStringAsync();

            Assert.True(response.IsSuccessStatusCode, page + ": " + response.StatusCode);
            foreach (var link in new[] { "formschemas", "forminstances", "createforminstance", "createforminstancebulk" })
            {
                Assert.Contains($"href=\"{link}\"", html);
            }
        }
    }
}
