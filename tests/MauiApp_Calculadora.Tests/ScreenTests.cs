/*
 * Drives the whole app through a Phone: each test taps keys by their text or x:Name, then checks
 * the screen text, the text of a named control or whether it is visible. Taps starts a fresh phone
 * for each sequence, Text reads a Button or Editor by name, and Visible reads IsVisible. The tests
 * cover the complex calculator with its history and editing keys, the menu of three modes,
 * protection curves, base change and turning the phone.
 */
using System.Globalization;
using Device;
using Microsoft.Maui.Controls;
using Xunit;

namespace MauiApp_Calculadora.Tests;

// Un test por trabajo de la pantalla, tocando botones como en el teléfono
public class ScreenTests
{
	public ScreenTests() => CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

	/// <summary>
	/// Each tap's returned screen is ignored, so a tap with no button on screen does not fail here;
	/// only the later assertions catch it.
	/// </summary>
	internal static Phone Taps(params string[] lines)
	{
		var phone = new Phone();
		foreach (var line in lines)
			phone.Do(line);
		return phone;
	}

	/// <summary>
	/// Any element that is neither a Button nor an Editor gives null.
	/// </summary>
	internal static string Text(Phone phone, string name) => phone.Page.FindByName(name) switch
	{
		Button button => button.Text,
		Editor editor => editor.Text,
		_ => null
	};

	/// <summary>
	/// Reads only the element's own IsVisible, not whether a parent hides it.
	/// </summary>
	static bool Visible(Phone phone, string name) => phone.Page.FindByName<VisualElement>(name).IsVisible;

	[Fact]
	public void ComplexCalculatorEvaluatesEachLine()
	{
		var screen = Taps("3", "+", "4", "i", "=", "√", "-", "4", "=").Screen();

		// StartsWith is used because the screen also lists the keypad rows; a complex result is
		// followed by its rectangular form in parentheses, and √ reaches the evaluator as sqr.
		Assert.StartsWith("3+4i = 5<53.130102  (3 + 4i)\n√ - 4 = Error en función sqr\n", screen);
	}

	[Fact]
	public void HistoryAppendsEarlierResults()
	{
		// ∧ recalls results from the newest back, replacing only the typed line: first 6, then 3
		// on the next tap.
		var phone = Taps("1", "+", "2", "=", "2", "*", "3", "=", "∧");
		Assert.Equal("1+2 = 3\n2 * 3 = 6\n6", Text(phone, "Cuadro"));

		phone.Do("∧");
		Assert.Equal("1+2 = 3\n2 * 3 = 6\n3", Text(phone, "Cuadro"));

		// con el historial lleno se descarta el más antiguo, sin perder los últimos
		phone.Do("C");
		// After 100 results, C then ∧ still gives 8 and the next ∧ gives 7, so the newest entries
		// are kept.
		for (int i = 0; i < 99; i++) { phone.Do("7"); phone.Do("="); }
		foreach (var line in new[] { "8", "=", "C", "∧" })
			phone.Do(line);
		Assert.Equal("8", Text(phone, "Cuadro"));
		phone.Do("∧");
		Assert.Equal("7", Text(phone, "Cuadro"));
	}

	[Fact]
	public void EditingKeysDeleteInEveryMode()
	{
		// CW deletes the last word: "3" leaves "12 + ", then the operator goes and "12" stays.
		var phone = Taps("1", "2", "+", "3", "CW");
		Assert.Equal("12 + ", Text(phone, "Cuadro"));
		phone.Do("CW");
		Assert.Equal("12", Text(phone, "Cuadro"));
		// CL clears only the line being typed and keeps the evaluated "12 = 12" line, while C then
		// empties everything.
		phone.Do("="); phone.Do("4"); phone.Do("CL");
		Assert.Equal("12 = 12\n", Text(phone, "Cuadro"));
		phone.Do("C");
		Assert.Equal("", Text(phone, "Cuadro"));

		// The protection screen opens with the fault-current box focused, so the digits and CW act
		// on P_cFalta.
		foreach (var line in new[] { "->", "Protecciones Curvas", "1", "2", "CW" })
			phone.Do(line);
		Assert.Equal("1", Text(phone, "P_cFalta"));
		phone.Do("CL");
		Assert.Equal("", Text(phone, "P_cFalta"));

		// In base change CW also converts again, so "42" becoming "4" leaves hex 4.
		foreach (var line in new[] { "->", "Cambio de Base", "P_cDec", "4", "2", "CW" })
			phone.Do(line);
		Assert.Equal("4", Text(phone, "P_cHex"));
		phone.Do("C");
		Assert.Equal(("", ""), (Text(phone, "P_cDec"), Text(phone, "P_cHex")));
	}

	[Fact]
	public void MenuSwitchesBetweenTheThreeModes()
	{
		var phone = Taps("->");
		// Each menu button sits on its own grid row, so the screen lists one per line.
		Assert.Contains("[Calculadora Complejos]\n[Protecciones Curvas]\n[Cambio de Base]\n", phone.Screen());
		Assert.False(Visible(phone, "Cuadro"));

		phone.Do("Protecciones Curvas");
		Assert.True(Visible(phone, "portrait_Protecciones"));
		Assert.False(Visible(phone, "portrait_Menu"));
		Assert.Equal("", Text(phone, "P_cFalta")); // el cursor queda en la corriente de falta

		phone.Do("->"); phone.Do("Cambio de Base");
		Assert.True(Visible(phone, "portrait_Programacion"));

		phone.Do("->"); phone.Do("Calculadora Complejos");
		Assert.True(Visible(phone, "Cuadro"));
		Assert.False(Visible(phone, "portrait_Programacion"));
	}

	[Fact]
	public void ProtectionCurvesFillTimeFromDialAndDialFromTime()
	{
		// Fault 100 over nominal 10 is a ratio of 10: normal inverse at dial 0.1 gives
		// 2.9706×0.1≈0.2971, and a very inverse time of 0.75 needs dial 0.75/1.5=0.5.
		var phone = Taps("->", "Protecciones Curvas", "1", "0", "0", "P_cNominal", "1", "0",
			"P_cNI", "0", ".", "1", "P_cTMuyI", "0", ".", "7", "5", "=");
		Assert.Equal("0.2971", Text(phone, "P_cTNI"));
		Assert.Equal("0.5000", Text(phone, "P_cMuyI"));

		foreach (var line in new[] { "P_cNominal", "C", "2", "0", "0", "=" })
			phone.Do(line);
		// A nominal of 200 is above the fault of 100, so the error is written into the nominal
		// box.
		Assert.Equal("Error IFalta<IAjust", Text(phone, "P_cNominal"));
	}

	[Fact]
	public void BaseChangeConvertsAsDigitsAreTapped()
	{
		var phone = Taps("->", "Cambio de Base", "P_cDec", "2", "5", "5");
		// 255 is FF in hex and 1111 1111 in binary.
		Assert.Equal(("FF", "1111 1111"), (Text(phone, "P_cHex"), Text(phone, "P_cBin")));

		foreach (var line in new[] { "P_cHex", "P_Borrar_T", "A", "F" })
			phone.Do(line);
		Assert.Equal(("175", "1010 1111"), (Text(phone, "P_cDec"), Text(phone, "P_cBin")));
		// Seven more 1s make nine hex digits, 36 bits, so the decimal and binary boxes are
		// emptied.
		for (int i = 0; i < 7; i++)
			phone.Do("1");
		Assert.Equal(("", ""), (Text(phone, "P_cDec"), Text(phone, "P_cBin")));

		foreach (var line in new[] { "P_cBin", "1", "1", "0", "1" })
			phone.Do(line);
		Assert.Equal(("13", "D"), (Text(phone, "P_cDec"), Text(phone, "P_cHex")));

		// 4294967295 is 2^32-1, the largest value that fits in 32 bits.
		foreach (var line in new[] { "P_cDec", "C", "4", "2", "9", "4", "9", "6", "7", "2", "9", "5" })
			phone.Do(line);
		Assert.Equal(("FFFFFFFF", "1111 1111 1111 1111 1111 1111 1111 1111"), (Text(phone, "P_cHex"), Text(phone, "P_cBin")));
		phone.Do("0"); // más de 32 bits
		Assert.Equal(("", ""), (Text(phone, "P_cHex"), Text(phone, "P_cBin")));
	}

	[Fact]
	public void TurningThePhoneSwapsKeypadsAndMovesProtectionRows()
	{
		// A turn swaps width and height, so the 400x800 page is laid out at 800x400.
		var phone = Taps("->", "Protecciones Curvas", "rotate");
		var grid = phone.Page.FindByName<Grid>("portrait_Protecciones");
		Assert.True(Visible(phone, "landscape"));
		Assert.False(Visible(phone, "portrait"));
		// In landscape the P_cNI and P_cTNI rows move up one, the grid drops to 3 rows and L_NI is
		// hidden; turning back restores rows 2 and 3 and 4 rows.
		Assert.Equal((1, 2, 3), (Grid.GetRow((Button)phone.Page.FindByName("P_cNI")), Grid.GetRow((Button)phone.Page.FindByName("P_cTNI")), grid.RowDefinitions.Count));
		Assert.False(Visible(phone, "L_NI"));

		phone.Do("rotate");
		Assert.True(Visible(phone, "portrait"));
		Assert.Equal((2, 3, 4), (Grid.GetRow((Button)phone.Page.FindByName("P_cNI")), Grid.GetRow((Button)phone.Page.FindByName("P_cTNI")), grid.RowDefinitions.Count));
		Assert.True(Visible(phone, "L_NI"));

		foreach (var line in new[] { "->", "Cambio de Base", "P_cHex", "rotate" })
			phone.Do(line);
		Assert.Equal("F", Text(phone, "P_ExpL")); // teclado hexadecimal apaisado
	}
}
