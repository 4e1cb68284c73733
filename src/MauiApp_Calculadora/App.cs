/*
 * Creates the application and makes a new MainPage its starting page.
 */
namespace MauiApp_Calculadora;

public partial class App : Application
{
	public App()
	{
		MainPage = new MainPage();
	}
}
