// Stand-in for MAUI's XAML loader (Microsoft.Maui.Controls.Xaml): reads the page's embedded
// .xaml, makes its elements, sets the attributes the code reads, registers x:Name and wires
// events to the page's handlers by name. Attributes of look alone are skipped.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls.Xaml;

public static class Extensions
{
	static readonly XName XName = XName.Get("Name", "http://schemas.microsoft.com/winfx/2009/xaml");

	// Tamaños con nombre de MAUI (Android)
	static readonly Dictionary<string, double> tamaños = new() { ["Default"] = 14, ["Medium"] = 17, ["Large"] = 22, ["Title"] = 24 };

	public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
	{
		var ensamblado = callingType.Assembly;
		var recurso = ensamblado.GetManifestResourceNames().First(n => n.EndsWith(callingType.Name + ".xaml"));
		using var flujo = ensamblado.GetManifestResourceStream(recurso);
		var raiz = (Element)(object)view;
		raiz.nombres = new();
		Llena(raiz, XElement.Load(flujo), raiz);
		return view;
	}

	static object Crea(XElement e, Element raiz)
	{
		// Tag names are looked up only in this controls namespace, so xmlns prefixes that MAUI
		// maps to other namespaces are not honoured.
		var obj = Activator.CreateInstance(typeof(Element).Assembly.GetType(typeof(Element).Namespace + "." + e.Name.LocalName, true));
		Llena(obj, e, raiz);
		return obj;
	}

	static void Llena(object obj, XElement e, Element raiz)
	{
		foreach (var a in e.Attributes())
		{
			if (a.Name == XName)
				raiz.nombres[a.Value] = obj;
			else if (a.Name.Namespace == XNamespace.None)
				Asigna(obj, a.Name.LocalName, a.Value, raiz);
		}
		foreach (var hijo in e.Elements())
		{
			var nombre = hijo.Name.LocalName;
			if (nombre.Contains('.')) // <Grid.RowDefinitions>
			{
				var lista = (IList)obj.GetType().GetProperty(nombre[(nombre.IndexOf('.') + 1)..]).GetValue(obj);
				foreach (var d in hijo.Elements())
					lista.Add(Crea(d, raiz));
				continue;
			}
			var vista = (View)Crea(hijo, raiz);
			vista.Parent = (Element)obj;
			if (obj is ContentPage pagina)
				pagina.Content = vista;
			else
				((Layout)obj).Children.Add(vista);
		}
	}

	static void Asigna(object obj, string nombre, string valor, Element raiz)
	{
		if (nombre.Contains('.')) // propiedad adjunta: Grid.Row="1"
		{
			var partes = nombre.Split('.');
			var metodo = typeof(Element).Assembly.GetType(typeof(Element).Namespace + "." + partes[0])?.GetMethod("Set" + partes[1]);
			metodo?.Invoke(null, [obj, int.Parse(valor, CultureInfo.InvariantCulture)]);
			return;
		}
		var evento = obj.GetType().GetEvent(nombre);
		if (evento != null)
		{
			var manejador = raiz.GetType().GetMethod(valor, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			evento.AddEventHandler(obj, Delegate.CreateDelegate(evento.EventHandlerType, raiz, manejador));
			return;
		}
		var propiedad = obj.GetType().GetProperty(nombre);
		if (propiedad?.GetSetMethod() == null)
			return;
		// Only string, double and Color properties are converted here; unlike MAUI's XAML, which
		// converts values such as bool, any other type is left at its default.
		var tipo = propiedad.PropertyType;
		if (tipo == typeof(string))
			propiedad.SetValue(obj, valor);
		else if (tipo == typeof(double))
			propiedad.SetValue(obj, tamaños.TryGetValue(valor, out var t) ? t : double.Parse(valor, CultureInfo.InvariantCulture));
		else if (tipo == typeof(Color))
			propiedad.SetValue(obj, Color.Parse(valor));
	}
}
