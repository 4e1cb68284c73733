// Stand-in for Microsoft.Maui.Hosting (part of MAUI, not served here): the builder that
// MauiProgram.CreateMauiApp() calls, and the app whose Services hand the Application on.
namespace Microsoft.Maui.Hosting;

using Microsoft.Maui.Controls;

public sealed class MauiAppBuilder
{
	Func<Application> creaApp;

	public MauiAppBuilder UseMauiApp<TApp>() where TApp : Application, new()
	{
		creaApp = () => new TApp();
		return this;
	}

	public MauiApp Build() => new(creaApp);
}

public sealed class MauiApp : IServiceProvider
{
	readonly Lazy<Application> app;

	internal MauiApp(Func<Application> creaApp) => app = new(creaApp);

	public static MauiAppBuilder CreateBuilder() => new();

	/// <summary>
	/// Services resolves only the Application here, unlike MAUI's container.
	/// </summary>
	public IServiceProvider Services => this;

	// La plataforma pide la Application, creada una sola vez
	object IServiceProvider.GetService(Type serviceType) =>
		serviceType.IsAssignableFrom(typeof(Application)) ? app.Value : null;
}
