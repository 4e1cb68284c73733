// Stand-in for the part of MAUI's build that turns a .xaml with x:Class into the other half of
// its partial class: a field for each x:Name, typed by its element, and InitializeComponent(),
// which loads the XAML at run time and fills the fields.
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;

namespace XamlGenerator;

[Generator]
public sealed class XamlGenerator : IIncrementalGenerator
{
	const string Controles = "global::Microsoft.Maui.Controls.";
	static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";

	public void Initialize(IncrementalGeneratorInitializationContext context)
	{
		var xamls = context.AdditionalTextsProvider
			.Where(f => f.Path.EndsWith(".xaml"))
			.Select((f, ct) => f.GetText(ct)?.ToString());
		context.RegisterSourceOutput(xamls, Genera);
	}

	static void Genera(SourceProductionContext context, string texto)
	{
		var raiz = XDocument.Parse(texto).Root;
		var clase = (string)raiz.Attribute(X + "Class");
		if (clase == null)
			return;
		int punto = clase.LastIndexOf('.');
		var nombrados = raiz.DescendantsAndSelf().Where(e => e.Attribute(X + "Name") != null)
			.Select(e => (Tipo: Controles + e.Name.LocalName, Nombre: (string)e.Attribute(X + "Name"))).ToList();

		var sb = new StringBuilder();
		sb.AppendLine($"namespace {clase.Substring(0, punto)};");
		sb.AppendLine($"partial class {clase.Substring(punto + 1)}");
		sb.AppendLine("{");
		foreach (var (tipo, nombre) in nombrados)
			sb.AppendLine($"\tprivate {tipo} {nombre};");
		sb.AppendLine("\tprivate void InitializeComponent()");
		sb.AppendLine("\t{");
		sb.AppendLine($"\t\tglobal::Microsoft.Maui.Controls.Xaml.Extensions.LoadFromXaml(this, typeof({clase.Substring(punto + 1)}));");
		foreach (var (tipo, nombre) in nombrados)
			sb.AppendLine($"\t\t{nombre} = {Controles}NameScopeExtensions.FindByName<{tipo}>(this, \"{nombre}\");");
		sb.AppendLine("\t}");
		sb.AppendLine("}");
		context.AddSource(clase + ".xaml.g.cs", sb.ToString());
	}
}
