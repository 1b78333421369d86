/*
 * Base for the page tests. It registers services as the host does, from the copied
 * appsettings.json plus an in-memory CurrentUserId, and swaps in a logger factory that collects
 * the backend's messages into Logs. Its helpers render a page inside AuthorizedLayout, find a
 * button by its text, pick an autocomplete item and read one table column. Logs is a new list for
 * each instance, so each test sees only its own messages.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MudBlazor;
using Velranex.Core.Views.Layouts;
using Velranex.Host;
using Velranex.Host.Backend;

namespace Velranex.Form.Views.Tests;

/// <summary>
/// A bUnit context with the services registered as the host registers them, from the host's
/// appsettings.json, and the backend's log lines collected.
/// </summary>
public abstract class FormHostTest : BunitContext, IAsyncLifetime
{
    /// <summary>
    /// Filled by ListLogger under a lock on the list itself.
    /// </summary>
    protected readonly List<string> Logs = new();

    protected FormHostTest(int currentUserId = 1)
    {
        // The filter fields wait 500 ms after the last key before they filter.
        DefaultWaitTimeout = TimeSpan.FromSeconds(5);
        // Loose mode makes any JS interop call that wasn't set up return a default value instead
        // of failing the render.
        JSInterop.Mode = JSRuntimeMode.Loose;
        var configuration = new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json")
            .AddInMemoryCollection(new Dictionary<string, string> { ["CurrentUserId"] = currentUserId.ToString() })
            .Build();
        Services.AddFormHost(configuration);
        // Registered after AddFormHost, so this is the last ILoggerFactory registration and the
        // one resolved.
        Services.AddSingleton<ILoggerFactory>(new LoggerFactory(new[] { new ListLoggerProvider(Logs) }));
    }

    Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;

    /// <summary>
    /// Lets xUnit dispose the bUnit context asynchronously at the end of each test.
    /// </summary>
    async Task IAsyncLifetime.DisposeAsync() => await base.DisposeAsync();

    protected FormStore Store => Services.GetRequiredService<FormStore>();

    /// <summary>Renders a component in the layout, as the router joins a page and its layout.</summary>
    protected IRenderedComponent<AuthorizedLayout> RenderInLayout<TComponent>(params (string Name, object Value)[] parameters)
        where TComponent : IComponent
        => Render<AuthorizedLayout>(p => p.Add(x => x.Body, builder =>
        {
            builder.OpenComponent<TComponent>(0);
            // Each tuple becomes a component parameter by name, as the own-list test passes IsOwn
            // and OpenLatest.
            foreach (var (name, value) in parameters)
            {
                builder.AddAttribute(1, name, value);
            }
            builder.CloseComponent();
        }));

    protected static IElement Button(IRenderedComponent<AuthorizedLayout> cut, string text)
        => cut.FindAll("button").Single(x => x.TextContent.Trim().Equals(text, StringComparison.OrdinalIgnoreCase));

    /// <summary>Searches with an autocomplete's search function and chooses the first item found.</summary>
    protected static void Pick<T>(IRenderedComponent<AuthorizedLayout> cut, int index, string search)
    {
        var autocomplete = cut.FindComponents<MudAutocomplete<T>>()[index].Instance;
        // Calls the search function directly and blocks on it; First throws if the search finds
        // nothing.
        var item = autocomplete.SearchFunc(search, default).Result.First();
        // Setting the value through ValueChanged on the renderer's dispatcher runs the page's
        // handler as a user's choice would.
        cut.InvokeAsync(() => autocomplete.ValueChanged.InvokeAsync(item)).Wait();
    }

    protected static string[] Column(IRenderedComponent<AuthorizedLayout> cut, int index)
        => cut.FindAll("tbody tr").Select(row => row.Children[index].TextContent.Trim()).ToArray();

    private sealed class ListLoggerProvider(List<string> lines) : ILoggerProvider
    {
        /// <summary>
        /// Only categories starting with "Velranex.Host" share the test's list; all others log into
        /// a throwaway list.
        /// </summary>
        public ILogger CreateLogger(string categoryName) => new ListLogger(categoryName.StartsWith("Velranex.Host") ? lines : new());

        public void Dispose()
        {
        }

        private sealed class ListLogger(List<string> lines) : ILogger
        {
            public IDisposable BeginScope<TState>(TState state) where TState : notnull => null;

            public bool IsEnabled(LogLevel logLevel) => true;

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                lock (lines)
                {
                    // The formatter yields the message text, the string the tests search for JSON
                    // fragments.
                    lines.Add(formatter(state, exception));
                }
            }
        }
    }
}
