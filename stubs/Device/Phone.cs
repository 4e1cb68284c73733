// Stand-in for the phone: starts the app as a MAUI platform does (MauiProgram.CreateMauiApp(),
// the App's MainPage laid out 400x800), taps buttons, turns the screen and reads it as text.
using System.Text;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Device;

public sealed class Phone
{
	public ContentPage Page { get; }

	public Phone()
	{
		var app = (Application)MauiApp_Calculadora.MauiProgram.CreateMauiApp().Services.GetService(typeof(Application));
		Page = (ContentPage)app.MainPage;
		Page.Layout(new Rect(0, 0, 400, 800));
	}

	// Una línea: `rotate`, o el x:Name o el texto de un botón en pantalla (el último: el teclado); devuelve la pantalla
	public string Do(string line)
	{
		if (line == "rotate")
			Page.Layout(new Rect(0, 0, Page.Height, Page.Width));
		else if (Page.FindByName(line) is Button named && OnScreen(named))
			named.SendClicked();
		else if (Elements().OfType<Button>().LastOrDefault(b => b.Text == line && OnScreen(b)) is Button button)
			button.SendClicked();
		else
			return "no button on screen: " + line + "\n" + Screen();
		return Screen();
	}

	public string Screen()
	{
		var screen = new StringBuilder();
		foreach (var editor in Elements().OfType<Editor>().Where(OnScreen))
			screen.AppendLine(editor.Text);
		foreach (var grid in Elements().OfType<Grid>().Where(OnScreen))
			for (int row = 0; row < grid.RowDefinitions.Count; row++)
			{
				var texts = grid.Children.Where(v => Grid.GetRow(v) == row && OnScreen(v)).OrderBy(Grid.GetColumn)
					.Select(v => v is Button b ? b.Text : v is Label l ? l.Text : null).Where(t => t != null);
				if (texts.Any())
					screen.AppendLine(string.Join(" ", texts.Select(t => "[" + t + "]")));
			}
		return screen.ToString();
	}

	static bool OnScreen(Element element) =>
		element == null || (element is not VisualElement v || v.IsVisible) && OnScreen(element.Parent);

	IEnumerable<Element> Elements()
	{
		var pending = new Stack<Element>([Page.Content]);
		while (pending.Count > 0)
		{
			var element = pending.Pop();
			yield return element;
			if (element is Layout layout)
				foreach (var child in layout.Children.Reverse())
					pending.Push(child);
		}
	}
}
