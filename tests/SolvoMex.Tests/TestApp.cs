using Avalonia;
using Avalonia.Headless;
using SolvoMex.Tests;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(TestAppBuilder))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolvoMex.Tests;

/// <summary>
/// Parallel runs are off for the assembly because the tests share static settings, runtime state
/// and the data folder.
/// </summary>
public class TestAppBuilder
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
