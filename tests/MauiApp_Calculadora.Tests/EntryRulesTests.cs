/*
 * Taps keys on a fresh phone and reads the Cuadro editor to check how MainPage spaces operators,
 * inserts products and signs, and writes the decimal key. The last test reads the binary box
 * instead.
 */
using System.Globalization;
using Xunit;
using static MauiApp_Calculadora.Tests.ScreenTests;

namespace MauiApp_Calculadora.Tests;

// Reglas de MainPage al escribir en el cuadro y al agrupar el binario
public class EntryRulesTests
{
	public EntryRulesTests() => CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

	/// <summary>
	/// Each call starts a new phone, so an assertion sees only its own taps.
	/// </summary>
	static string Line(params string[] taps) => Text(Taps(taps), "Cuadro");

	[Fact]
	public void OperatorsAreSpacedOnceTheLineHoldsTwoCharacters()
	{
		// With one character on the line the operator is added unspaced, while after "12" it is
		// surrounded by spaces.
		Assert.Equal("1+", Line("1", "+"));
		Assert.Equal("12 + 3", Line("1", "2", "+", "3"));
	}

	[Fact]
	public void MinusAfterAnOperatorOrAngleIsTheSign()
	{
		Assert.Equal("12 * -3", Line("1", "2", "*", "-", "3"));
		Assert.Equal("5<-30", Line("5", "<", "-", "3", "0"));
	}

	[Fact]
	public void FunctionAfterANumberGetsAProduct()
	{
		Assert.Equal("12 * sin", Line("1", "2", "sin"));
		Assert.Equal("(sin", Line("(", "sin"));
	}

	[Fact]
	public void DecimalKeyFollowsTheCulture()
	{
		// Set after the constructor, so only this test uses a comma, for the decimal key and for
		// the printed result alike.
		CultureInfo.CurrentCulture = new CultureInfo("es-ES");

		Assert.Equal("1,5 * π = 4,712389\n", Line("1", ".", "5", "*", "π", "="));
	}

	[Fact]
	public void BinaryIsGroupedByFourFromTheRight()
	{
		var phone = Taps("->", "Cambio de Base", "P_cDec", "8");
		Assert.Equal("1000", Text(phone, "P_cBin"));

		phone.Do("C"); phone.Do("1"); phone.Do("6");
		// 16 is 10000 in binary, and grouping from the right leaves the leading 1 alone.
		Assert.Equal("1 0000", Text(phone, "P_cBin"));
	}
}
