#pragma warning disable 1591

namespace Complejos_Calculadora {
	
	
	/// <summary>
	///  Recurso de aceptación de tipo designer, generado automáticamente.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Android.Resource.Designer", "10.0.0.0")]
	[global::System.Diagnostics.DebuggerDisplayAttribute("namespace=Complejos_Calculadora")]
	public partial class Resource : global::_Microsoft.Android.Resource.Designer.ResourceConstant {
		public Resource() {
		}
	}
}
#pragma warning restore 1591
