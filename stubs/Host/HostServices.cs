// Part of the stand-in host: the services that the form module's pages need, registered the same
// way for the host and for the tests.
using MudBlazor.Services;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.UI;
using Velranex.Core.Services;
using Velranex.Core.Views.ViewLogic;
using Velranex.Form.Interfaces.Services;
using Velranex.Form.Models.UI;
using Velranex.Host.Backend;
using Velranex.Reporting.Interfaces;

namespace Velranex.Host
{
    /// <summary>
    /// Registration of the form module's services.
    /// </summary>
    public static class HostServices
    {
        /// <summary>
        /// Adds MudBlazor, localization, popups, the UI settings of the section UiSettings:Form,
        /// the signed-in user of CurrentUserId and the in-memory backend seeded from SeedDataFile.
        /// </summary>
        public static IServiceCollection AddFormHost(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddMudServices();
            services.AddSingleton<ILocalizationService, LocalizationService>();
            services.AddScoped<PopupService>();
            services.AddSingleton<IReadOnlyDictionary<string, UiSettingsModel>>(new Dictionary<string, UiSettingsModel>
            {
                ["Form"] = configuration.GetSection("UiSettings:Form").Get<FormUiSettingsModel>()
            });
            services.AddSingleton(new SignedInUser(configuration.GetValue<int>("CurrentUserId")));
            services.AddSingleton(_ => FormStore.Load(Path.Combine(AppContext.BaseDirectory, configuration["SeedDataFile"])));
            services.AddSingleton<IUserService, InMemoryUserService>();
            services.AddSingleton<IFormSchemaService, InMemoryFormSchemaService>();
            services.AddSingleton<IFormInstanceService, InMemoryFormInstanceService>();
            services.AddSingleton<IAdvancedQueryService, InMemoryAdvancedQueryService>();
            return services;
        }
    }
}
