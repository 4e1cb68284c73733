// Stand-in for Microsoft.Maui.Controls (not served here): only the controls and members that
// MauiApp_Calculadora and its MainPage.xaml use, under MAUI's names. Nothing is drawn.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls;

public class BindableObject : INotifyPropertyChanged
{
	public event PropertyChangedEventHandler PropertyChanged;

	// Como en MAUI: sólo un valor nuevo avisa con el nombre de la propiedad
	protected internal bool Set<T>(ref T campo, T valor, [CallerMemberName] string nombre = null)
	{
		if (EqualityComparer<T>.Default.Equals(campo, valor))
			return false;
		campo = valor;
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nombre));
		return true;
	}
}

public class Element : BindableObject
{
	internal Dictionary<string, object> nombres; // x:Name de la página cargada

	public Guid Id { get; } = Guid.NewGuid();
	public Element Parent { get; internal set; }

	public object FindByName(string name)
	{
		var e = this;
		while (e.nombres == null && e.Parent != null)
			e = e.Parent;
		return e.nombres?.GetValueOrDefault(name);
	}
}

public static class NameScopeExtensions
{
	public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name);
}

public class FocusEventArgs(VisualElement visualElement, bool isFocused) : EventArgs
{
	public VisualElement VisualElement { get; } = visualElement;
	public bool IsFocused { get; } = isFocused;
}

public class TextChangedEventArgs(string oldTextValue, string newTextValue) : EventArgs
{
	public string OldTextValue { get; } = oldTextValue;
	public string NewTextValue { get; } = newTextValue;
}

public class VisualElement : Element
{
	bool isVisible = true;
	double width = -1, height = -1;
	Color backgroundColor;

	public event EventHandler<FocusEventArgs> Focused;
	public event EventHandler SizeChanged;

	public bool IsVisible { get => isVisible; set => Set(ref isVisible, value); }
	public double Width { get => width; private set => Set(ref width, value); }
	public double Height { get => height; private set => Set(ref height, value); }
	public Color BackgroundColor { get => backgroundColor; set => Set(ref backgroundColor, value); }

	/// <summary>
	/// Raises Focused and returns true on every call; unlike MAUI, this stub has no IsFocused state
	/// and no Unfocused event.
	/// </summary>
	public bool Focus()
	{
		Focused?.Invoke(this, new FocusEventArgs(this, true));
		return true;
	}

	/// <summary>
	/// Only the width and height of bounds are kept, and SizeChanged fires only when one of them
	/// differs; unlike MAUI, the position is not stored because there are no X, Y or Bounds here.
	/// </summary>
	public void Layout(Rect bounds)
	{
		bool cambia = Width != bounds.Width | Height != bounds.Height;
		Width = bounds.Width;
		Height = bounds.Height;
		if (cambia)
			SizeChanged?.Invoke(this, EventArgs.Empty);
	}
}

public class View : VisualElement
{
	int row, column, rowSpan = 1, columnSpan = 1;

	internal int Row { get => row; set => Set(ref row, value); }
	internal int Column { get => column; set => Set(ref column, value); }
	internal int RowSpan { get => rowSpan; set => Set(ref rowSpan, value); }
	internal int ColumnSpan { get => columnSpan; set => Set(ref columnSpan, value); }
}

public class Page : VisualElement { }

public class ContentPage : Page
{
	View content;
	public View Content { get => content; set => Set(ref content, value); }
}

public abstract class Layout : View
{
	/// <summary>
	/// Adding a view here does not set its Parent, unlike MAUI; the XAML loader sets Parent itself
	/// before adding.
	/// </summary>
	public IList<View> Children { get; } = new List<View>();
}

public class AbsoluteLayout : Layout { }

public class RowDefinition { }

public class ColumnDefinition { }

public class Grid : Layout
{
	public IList<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
	public IList<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();

	public static void SetRow(BindableObject bindable, int value) => ((View)bindable).Row = value;
	public static void SetColumn(BindableObject bindable, int value) => ((View)bindable).Column = value;
	public static void SetRowSpan(BindableObject bindable, int value) => ((View)bindable).RowSpan = value;
	public static void SetColumnSpan(BindableObject bindable, int value) => ((View)bindable).ColumnSpan = value;
	public static int GetRow(BindableObject bindable) => ((View)bindable).Row;
	public static int GetColumn(BindableObject bindable) => ((View)bindable).Column;
}

public class Label : View
{
	string text;
	Color textColor;

	public string Text { get => text; set => Set(ref text, value); }
	public Color TextColor { get => textColor; set => Set(ref textColor, value); }
}

public class Button : View
{
	string text;
	Color textColor, borderColor;
	double fontSize;

	public event EventHandler Clicked;

	public string Text { get => text; set => Set(ref text, value); }
	public Color TextColor { get => textColor; set => Set(ref textColor, value); }
	public Color BorderColor { get => borderColor; set => Set(ref borderColor, value); }
	public double FontSize { get => fontSize; set => Set(ref fontSize, value); }

	/// <summary>
	/// Raises Clicked only; unlike MAUI's Button, there is no Command to run.
	/// </summary>
	public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
}

public class Editor : View
{
	string text;
	Color textColor;
	double fontSize;

	public event EventHandler<TextChangedEventArgs> TextChanged;

	public string Text
	{
		get => text;
		set
		{
			var antes = text;
			if (Set(ref text, value))
				TextChanged?.Invoke(this, new TextChangedEventArgs(antes, value));
		}
	}
	public Color TextColor { get => textColor; set => Set(ref textColor, value); }
	public double FontSize { get => fontSize; set => Set(ref fontSize, value); }
}

public class Application : Element
{
	public Page MainPage { get; set; }
}
