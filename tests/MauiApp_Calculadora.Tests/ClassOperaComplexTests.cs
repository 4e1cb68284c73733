/*
 * Checks the complex-number evaluator through its T_Op property: each test writes an expression
 * into it and expects to read back the result or an error text. Results are compared as strings,
 * so the culture is fixed to keep '.' as the decimal mark. The tests cover operator precedence,
 * parentheses, functions in degrees, constants, polar complex results and each error text.
 */
using System.Globalization;
using Complejos_Calculadora;
using Xunit;

namespace MauiApp_Calculadora.Tests;

public class ClassOperaComplexTests
{
	readonly ClassOperaComplex calc = new();

	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts in the invariant culture.
	/// </summary>
	public ClassOperaComplexTests() => CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

	string Eval(string expr)
	{
		calc.T_Op = expr;
		return calc.T_Op;
	}

	[Fact]
	public void PowerThenDivisionAndProductThenSums()
	{
		Assert.Equal("14", Eval("2 + 3 * 4"));
		Assert.Equal("4", Eval("10-2*3"));
		Assert.Equal("18", Eval("2*3^2"));
		Assert.Equal("-10", Eval("5*-2"));
		// 1E+3 is read as one number in scientific notation, 1000, not as 1E plus 3.
		Assert.Equal("2000", Eval("1E+3*2"));
	}

	[Fact]
	public void ParenthesesAreSolvedFirstInnermostOut()
	{
		Assert.Equal("20", Eval("(2+3)*4"));
		Assert.Equal("6", Eval("((1+1)*(2+1))"));
	}

	[Fact]
	public void FunctionsWorkInDegreesAndConstantsAreReplaced()
	{
		Assert.Equal("4", Eval("sqr16"));
		Assert.Equal("0.5", Eval("sin30"));
		Assert.Equal("0.5", Eval("cos60"));
		Assert.Equal("1", Eval("tan45"));
		Assert.Equal("90", Eval("asn1"));
		Assert.Equal("90", Eval("acs0"));
		Assert.Equal("45", Eval("atn1"));
		Assert.Equal("2", Eval("log100"));
		Assert.Equal("1", Eval("ln e"));
		Assert.Equal("3.1415927", Eval("pi"));
		Assert.Equal("1", Eval("2sin30")); // número pegado a la función: multiplica
	}

	[Fact]
	public void ComplexNumbersInPolarForm()
	{
		// Complex results print as magnitude<angle in degrees: 3+4i has magnitude sqrt(9+16)=5 and
		// angle atan(4/3)≈53.130102.
		Assert.Equal("5<53.130102", Eval("3+4i"));
		Assert.Equal("1<90", Eval("i"));
		Assert.Equal("25<0", Eval("(3+4i)*(3-4i)"));
		// Division divides the magnitudes, 10/2=5, and subtracts the angles, 90-30=60.
		Assert.Equal("5<60", Eval("10<90/2<30"));
		// Once the imaginary parts cancel, the result still prints in polar form, with angle 0.
		Assert.Equal("3<0", Eval("3+4i-4i"));
		Assert.Equal("3 + 4i", calc.ConvierteRectangular("5<53.130102"));
		// Text without '<' cannot be read as polar, so the conversion returns its error text.
		Assert.Equal("Error en conversión complejo", calc.ConvierteRectangular("5"));
	}

	[Fact]
	public void MistakesGiveTheirErrorText()
	{
		Assert.Equal("Error en función sqr", Eval("sqr-4"));
		Assert.Equal("Error en función log", Eval("log-1"));
		Assert.Equal("Error en función ln", Eval("ln-1"));
		Assert.Equal("Error en función asn", Eval("asn2"));
		Assert.Equal("Error en función acs", Eval("acs2"));
		Assert.Equal("Error numero no válido", Eval("2+"));
	}
}
