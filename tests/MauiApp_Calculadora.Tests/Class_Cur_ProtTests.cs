/*
 * Checks the relay-curve calculator: ValorTiempo gives a time for curve types 1 to 4, and
 * ValorDial and ValorAjuste solve the same curve back for the dial and the set value. Inputs out
 * of range give 0 rather than throwing.
 */
using Xunit;

namespace MauiApp_Calculadora.Tests;

public class Class_Cur_ProtTests
{
	readonly Class_Cur_Prot curvas = new();

	[Fact]
	public void ValorAjusteFindsTheSetCurrentThatGivesTheTime()
	{
		double tiempo = curvas.ValorTiempo(1, 100, 10, 0.1);

		// Round trip: the time for set value 10 and dial 0.1 must lead back to 10, to 9 decimals.
		Assert.Equal(10, curvas.ValorAjuste(1, 100, 0.1, tiempo), 9);
	}

	[Fact]
	public void FourIecCurves()
	{
		// With ratio 100/10=10 and dial 1: 0.14/(10^0.02-1)≈2.9706, 13.5/(10-1)=1.5,
		// 80/(10²-1)=80/99 and 120/(10-1)=120/9.
		Assert.Equal(2.9706, curvas.ValorTiempo(1, 100, 10, 1), 4);  // normal inversa
		Assert.Equal(1.5, curvas.ValorTiempo(2, 100, 10, 1), 9);     // muy inversa
		Assert.Equal(80 / 99d, curvas.ValorTiempo(3, 100, 10, 1), 9); // extremadamente inversa
		Assert.Equal(120 / 9d, curvas.ValorTiempo(4, 100, 10, 1), 9); // larga inversa
	}

	[Fact]
	public void ValorDialUndoesValorTiempo()
	{
		for (int tipo = 1; tipo <= 4; tipo++)
			Assert.Equal(0.3, curvas.ValorDial(tipo, 50, 10, curvas.ValorTiempo(tipo, 50, 10, 0.3)), 9);
	}

	[Fact]
	public void OutOfRangeInputsGiveZero()
	{
		// A ratio of 1 (10/10) or a zero dial gives 0 instead of a division by zero.
		Assert.Equal(0, curvas.ValorTiempo(1, 10, 10, 1));
		Assert.Equal(0, curvas.ValorTiempo(1, 100, 10, 0));
		Assert.Equal(0, curvas.ValorDial(2, 5, 10, 1));
		Assert.Equal(0, curvas.ValorDial(2, 100, 10, 0));
		Assert.Equal(0, curvas.ValorAjuste(3, 0, 1, 1));
		Assert.Equal(0, curvas.ValorAjuste(3, 100, 0, 1));
	}
}
