/*
 * Drives a calculator page with three modes: a complex-number calculator typed into the Cuadro
 * editor, a relay protection-curve form, and a number-base converter. Size changes swap the
 * portrait and landscape layouts, and the menu buttons set the mode flags and show one panel.
 * Every keypad press goes through OnButtonClicked, which sends it to CubreDatos, CubreProt or
 * CubreProg depending on the active mode and the field last picked by OnProtClick or OnProgClick.
 * When the editor text ends in "=", OnEditorTextChanged hands the last line to kkC.T_Op and writes
 * back the value it reads from there. It also stores that value in a fixed history that the ∧ and
 * ∨ keys browse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Maui.Controls;
using System.Globalization; // para NumberFormatInfo
using Complejos_Calculadora;

namespace MauiApp_Calculadora;

public partial class MainPage : ContentPage
{
	/// <summary>
	/// History of results from OnEditorTextChanged. Slot 0 is never written because the counter is
	/// raised before each store, so at most 99 results live in slots 1 to 99.
	/// </summary>
	readonly string[] resultados = new string[100];

	/// <summary>
	/// Index of the newest stored result. Because slot 0 is unused, it is also the number of
	/// results held.
	/// </summary>
	int cantResultados = 0;
	/// <summary>
	/// Cursor into resultados for the ∧ and ∨ keys. Each ordinary key and each evaluation resets it
	/// to cantResultados, the newest entry.
	/// </summary>
	int rueda = 0;

	/// <summary>
	/// Editor text captured when browsing starts, so each further ∧ or ∨ replaces the recalled
	/// result instead of appending another one.
	/// </summary>
	string cuadroText_ant = "";
	/// <summary>
	/// iProt picks which of the ten protection buttons receives keypad input (1 to 10), and iProg
	/// picks decimal, hexadecimal or binary (1 to 3). While either is still 0, keys in that mode
	/// reach no field.
	/// </summary>
	int iProt, iProg;
	/// <summary>
	/// Read once in the constructor from the current culture. A "." key is turned into "," when
	/// this is ",".
	/// </summary>
	readonly string SeparadorDecimal;

	/// <summary>
	/// Static, so every MainPage instance shares the same kkC and its T_Op value.
	/// </summary>
	static readonly ClassOperaComplex kkC = new();
	readonly Class_Cur_Prot Calculado = new();
	/// <summary>
	/// True while the user is browsing history. It decides whether ∧ and ∨ capture the current text
	/// or overwrite the last recalled result.
	/// </summary>
	bool enrueda = false;

	/// <summary>
	/// OnButtonMenuClicked sets exactly one of these flags, and the constructor starts in complex
	/// mode.
	/// </summary>
	bool bCompl, bProt, bProg = false;

	public MainPage()
	{
		InitializeComponent();
		Cuadro.Text = ""; // Deja vacío el cuadro de la calculadora
		// Detectar cambio de orientación
		SizeChanged += (sender, args) =>
		{
			// Landscape shows when width exceeds height and portrait shows otherwise, e.g. 800x400
			// gives landscape. In hexadecimal mode the hex keyboard is reapplied after each size
			// change.
			portrait.IsVisible = !(landscape.IsVisible = Width > Height);
			CambiaFormato();
            if (bProg && iProg == 2) // Si es programación en hexadecimal
                CambiaTecladoHex(true);
        };

		bCompl = true;
		portrait_Protecciones.IsVisible = false;
		portrait_Programacion.IsVisible = false;
		portrait_Menu.IsVisible = false;
		var culture = CultureInfo.CurrentCulture;
		NumberFormatInfo nfi = culture.NumberFormat;
		// Culture-dependent separator, e.g. "," under a Spanish culture, which CubreDatos and
		// CubreProt honour.
		SeparadorDecimal = nfi.NumberDecimalSeparator;
	}
	void OnButtonClicked(object sender, EventArgs args)
	{
		// Shared handler for keypad buttons. "->" first restores the normal keyboard and then
		// shows the menu; every other key goes to the handler of the active mode.
		Button kk = (Button)sender;
		if (kk.Text == "->")
        {
            // Volver al teclado normal antes de mostrar el menú
            CambiaTecladoHex(false);
            portrait_Menu.IsVisible = true;
            Cuadro.IsVisible = false;
            portrait_Protecciones.IsVisible = false;
        }
		else
		{
			if (bCompl)
                CubreDatos(ref Cuadro, kk);
            else if (bProt)
            {
                // Routes the key to the protection field chosen in OnProtClick; values outside 1
                // to 10 discard it.
                if (iProt == 1)
                    CubreProt(ref P_cFalta, kk);
                else if (iProt == 2)
                    CubreProt(ref P_cNominal, kk);
                else if (iProt == 3)
                    CubreProt(ref P_cNI, kk);
                else if (iProt == 4)
                    CubreProt(ref P_cMuyI, kk);
                else if (iProt == 5)
                    CubreProt(ref P_cExtrI, kk);
                else if (iProt == 6)
                    CubreProt(ref P_cLongI, kk);
                else if (iProt == 7)
                    CubreProt(ref P_cTNI, kk);
                else if (iProt == 8)
                    CubreProt(ref P_cTMuyI, kk);
                else if (iProt == 9)
                    CubreProt(ref P_cTExtrI, kk);
                else if (iProt == 10)
                    CubreProt(ref P_cTLongI, kk);
            }
            else if (bProg)
            {
                // Routes the key to the base field chosen in OnProgClick.
                if (iProg == 1)
                    CubreProg(ref P_cDec, kk);
                else if (iProg == 2)
                    CubreProg(ref P_cHex, kk);
                else if (iProg == 3)
                    CubreProg(ref P_cBin, kk);
            }
        }
	}
	/// <summary>
	/// The button text must match these labels exactly, or nothing changes.
	/// </summary>
	void OnButtonMenuClicked(object sender, EventArgs args)
	{
        Button kk = (Button)sender;
        if (kk.Text == "Calculadora Complejos")
        {
            bCompl = true;
            bProt = false;
            bProg = false;
            Cuadro.IsVisible = true;
            portrait_Protecciones.IsVisible = false;
            portrait_Programacion.IsVisible = false;
            portrait_Menu.IsVisible = false;
        }
        else if (kk.Text == "Protecciones Curvas")
        {
            bCompl = false;
            bProt = true;
            bProg = false;

            Cuadro.IsVisible = false;
            portrait_Protecciones.IsVisible = true;
            portrait_Programacion.IsVisible = false;
            portrait_Menu.IsVisible = false;
            CambiaFormato();
            P_cFalta.Focus(); // Pone el cursor en el cuadro de corriente de falta
        }
        else if (kk.Text == "Cambio de Base")
        {
            bCompl = false;
            bProt = false;
            bProg = true;

            Cuadro.IsVisible = false;
            portrait_Protecciones.IsVisible = false;
            portrait_Programacion.IsVisible = true;
            portrait_Menu.IsVisible = false;
            // Si estamos en programación en hexadecimal, cambiar el teclado
            if (iProg == 2)
                CambiaTecladoHex(true);
        }
    }
    /// <summary>
    /// Buttons are told apart by Id. A placeholder label is cleared only when the text still equals
    /// it, so a value already typed survives a reselect. CambiaFondos then marks the chosen field.
    /// </summary>
    void OnProtClick(object sender, EventArgs args)
    {
        Button kk = (Button)sender;
        if (kk.Id == P_cFalta.Id)
        {
            iProt = 1;
            if (P_cFalta.Text == "Corriente de Falta")
                P_cFalta.Text = "";
            CambiaFondos(ref P_cFalta);
        }
        else if (kk.Id == P_cNominal.Id)
        {
            iProt = 2;
            if (P_cNominal.Text == "Corriente ajustada")
                P_cNominal.Text = "";
            CambiaFondos(ref P_cNominal);
        }
        else if (kk.Id == P_cNI.Id)
        {
            iProt = 3;
            if (P_cNI.Text == "Dial NI")
                P_cNI.Text = "";
            CambiaFondos(ref P_cNI);
        }
        else if (kk.Id == P_cMuyI.Id)
        {
            iProt = 4;
            if (P_cMuyI.Text == "Dial MuyI")
                P_cMuyI.Text = "";
            CambiaFondos(ref P_cMuyI);
        }
        else if (kk.Id == P_cExtrI.Id)
        {
            iProt = 5;
            if (P_cExtrI.Text == "Dial ExtrI")
                P_cExtrI.Text = "";
            CambiaFondos(ref P_cExtrI);
        }
        else if (kk.Id == P_cLongI.Id)
        {
            iProt = 6;
            if (P_cLongI.Text == "Dial LngI")
                P_cLongI.Text = "";
            CambiaFondos(ref P_cLongI);
        }
        else if (kk.Id == P_cTNI.Id)
        {
            iProt = 7;
            if (P_cTNI.Text == "Tiempo Actuación")
                P_cTNI.Text = "";
            CambiaFondos(ref P_cTNI);
        }
        else if (kk.Id == P_cTMuyI.Id)
        {
            iProt = 8;
            if (P_cTMuyI.Text == "Tiempo Actuación")
                P_cTMuyI.Text = "";
            CambiaFondos(ref P_cTMuyI);
        }
        else if (kk.Id == P_cTExtrI.Id)
        {
            iProt = 9;
            if (P_cTExtrI.Text == "Tiempo Actuación")
                P_cTExtrI.Text = "";
            CambiaFondos(ref P_cTExtrI);
        }
        else if (kk.Id == P_cTLongI.Id)
        {
            iProt = 10;
            if (P_cTLongI.Text == "Tiempo Actuación")
                P_cTLongI.Text = "";
            CambiaFondos(ref P_cTLongI);
        }
    }
    /// <summary>
    /// Same selection scheme for the base fields. Hexadecimal also switches to the hex keyboard,
    /// and decimal and binary switch back.
    /// </summary>
    void OnProgClick(object sender, EventArgs args)
    {
        Button kk = (Button)sender;
        if (kk.Id == P_cDec.Id)
        {
            iProg = 1;
            if (P_cDec.Text == "Decimal")
                P_cDec.Text = "";
            CambiaFondosPrg(ref P_cDec);
            CambiaTecladoHex(false);
        }
        else if (kk.Id == P_cHex.Id)
        {
            iProg = 2;
            if (P_cHex.Text == "Hexadecimal")
                P_cHex.Text = "";
            CambiaFondosPrg(ref P_cHex);
            CambiaTecladoHex(true);
        }
        else if (kk.Id == P_cBin.Id)
        {
            iProg = 3;
            if (P_cBin.Text == "Binario")
                P_cBin.Text = "";
            CambiaFondosPrg(ref P_cBin);
            CambiaTecladoHex(false);
        }
    }
    /// <summary>
    /// Applies one keypad press to the complex-calculator editor: clear, history browsing, word
    /// delete, line delete, or inserting text with automatic spacing.
    /// </summary>
    void CubreDatos(ref Editor CuadroEditor, Button kk)
    {
        string Textsalida = "";
        string txtEditor = "";

        // Trim writes back to the button's own Text, so the label itself loses any padding.
        kk.Text = kk.Text.Trim();
        if (kk.Text == "C")
        {
            CuadroEditor.Text = ""; // limpia
            enrueda = false;
        }
        else if (kk.Text == "∧")
        {
            // rueda never goes below 0, so this always runs. It shows an entry and then steps
            // back. With cantResultados 3, the first ∧ appends resultados[3] and leaves rueda at
            // 2. At 0 it stays put, and the null in slot 0 adds nothing to the text.
            if (rueda >= 0)
            {
                if (enrueda == false)
                {
                    cuadroText_ant = CuadroEditor.Text;
                    CuadroEditor.Text += resultados[rueda];
                }
                else
                    CuadroEditor.Text = cuadroText_ant + resultados[rueda];
                if (rueda > 0)
                    rueda--;
                enrueda = true;
            }
        }
        else if (kk.Text == "∨")
        {
            // ∨ steps forward before showing and stops at the newest entry. After ∧ showed [3] and
            // left rueda at 2, ∨ moves to 3 and shows [3] again.
            if (rueda < cantResultados)
            {
                rueda++;
                if (enrueda == false)
                {
                    cuadroText_ant = CuadroEditor.Text;
                    CuadroEditor.Text += resultados[rueda];
                }
                else
                    CuadroEditor.Text = cuadroText_ant + resultados[rueda];
                enrueda = true;
            }
        }
        else if (kk.Text == "CW")
        {
            Textsalida = CuadroEditor.Text;
            // No character equals both "\n" and "\r", so this runs for any non-empty text.
            if (Textsalida != "" && Textsalida != null && (Textsalida.Substring(Textsalida.Length - 1) != "\n"
                || Textsalida.Substring(Textsalida.Length - 1) != "\r"))
            {
                Textsalida = Textsalida.TrimEnd();
                // Trailing operators go with their padding, e.g. "3 + " trims to "3 +" and then
                // becomes "3". A single remaining character clears the editor.
                if (Textsalida.Length > 1)
                {
                    // Si el ultimo caracter es un operador + - / *, borrarlo y el espacio anterior
                    if (EsOperador(Textsalida.Substring(Textsalida.Length - 1)))
                    {
                        Textsalida = Textsalida.Remove(Textsalida.Length - 1);
                        if (Textsalida.Substring(Textsalida.Length - 1) != "\n" || Textsalida.Substring(Textsalida.Length - 1) != "\r") // si no es retorno de carro o nueva linea
                        {
                            Textsalida = Textsalida.TrimEnd();
                        }
                    }
                    else
                    {
						// A trailing character that IsNumeric accepts loses just one character,
						// e.g. "12" becomes "1".
						if (IsNumeric(Textsalida.Substring(Textsalida.Length - 1)) && (Textsalida.Substring(Textsalida.Length - 1) != "\n" || Textsalida.Substring(Textsalida.Length - 1) != "\r"))
						{
							Textsalida = Textsalida.Remove(Textsalida.Length - 1);
						}
						else
                        {
							// Otherwise characters are dropped until IsNumeric accepts the last
							// one or one character remains, e.g. "2 * sin" becomes "2".
							while (Textsalida.Length > 1 && (Textsalida.Substring(Textsalida.Length - 1) != "\n" || Textsalida.Substring(Textsalida.Length - 1) != "\r") && !IsNumeric(Textsalida.Substring(Textsalida.Length - 1)))
							{
								Textsalida = Textsalida.Remove(Textsalida.Length - 1);
							}
						}
                    }
                    // Si el ultimo caracter es "=" o "E" borrarlo
                    if (Textsalida.Substring(Textsalida.Length - 1) == "=" || Textsalida.Substring(Textsalida.Length - 1) == "E")
                        Textsalida = Textsalida.Remove(Textsalida.Length - 1);
                }
                else
                    Textsalida = "";
                CuadroEditor.Text = Textsalida;
            }
        }
        else if (kk.Text == "CL") // borrar la ultima linea
        {
            // Removes the last character and then keeps removing until the character before the
            // cursor is '\n'. "a\nbc" becomes "a\n", and a finished "2 = 2\n" line disappears
            // completely.
            if (CuadroEditor.Text != null)
            {
                char[] caracteres = CuadroEditor.Text.ToCharArray();
                int largo = CuadroEditor.Text.Length - 1;
                if (largo >= 0)
                {
                    Textsalida = CuadroEditor.Text;
                    Textsalida = Textsalida.Remove(Textsalida.Length - 1);
                    for (; largo > 0; largo--)
                    {
                        if (caracteres[largo - 1] == '\n')
                            break;
                        Textsalida = Textsalida.Remove(Textsalida.Length - 1);
                    }
                    CuadroEditor.Text = Textsalida;
                }
            }
        }
        else
        {
            // Any ordinary key ends history browsing and points the cursor back at the newest
            // result.
            enrueda = false;
            rueda = cantResultados;
            // This overwrites the button's own Text, so the key reads "," on every later press
            // too.
            if (kk.Text == "." && SeparadorDecimal == ",")
                kk.Text = ",";
            if (CuadroEditor.Text != null)
            {
                Textsalida = CuadroEditor.Text;
                txtEditor = kk.Text;
                // Spacing rules apply only once the text has two or more characters, e.g. "2"
                // followed by "+" gives "2+". A "-" typed after an operator and its space stays
                // bare for a negative number, e.g. "5 * -". "+" or "-" after "<" also stays bare.
                // Other operators get a space on each side.
                if (Textsalida.Length > 1)
                {
                    if (Textsalida.Substring(Textsalida.Length - 1) != "\n" || Textsalida.Substring(Textsalida.Length - 1) != "\r") // si no es retorno de carro o nueva linea
                    {
                        // No agregar espacios en bloque si estoy ingresando un número negativo
                        // o si el caracter anterior es "<" y estoy ingresando un "-" o un "+"
                        // En cualquier otro caso agrego espacios en bloque
                        if (EsOperador(Textsalida.Substring(Textsalida.Length - 2,1)) && kk.Text == "-" && Textsalida.Substring(Textsalida.Length - 1,1) == " ")
                        {
                            // La penúltima es un operador y lo que estoy ingresando es un "-"
                            // y la última es un espacio
                            // Agrego el "-" sin blancos
                        }
                        else if (Textsalida.Substring(Textsalida.Length - 1, 1) == "<" && (kk.Text == "-" || kk.Text == "+"))
                        {
                            
                        }
                        else if (EsOperador(kk.Text))
                        {
                            // Si metí un operador
                            txtEditor = " " + kk.Text + " ";
                        }
                        else
                        {
							// Texto a ingresar no es operador
                            if (EsNumero(Textsalida.Substring(Textsalida.Length - 1, 1).ToCharArray()[0]))
                            {
                                // Caracter anterior es parte de un número
                                // Agregar " * " antes de la función
                                if (kk.Text == "√" || kk.Text == "e" || kk.Text == "log" ||
                                    kk.Text == "ln" || kk.Text == "π" || kk.Text == "sin" ||
                                    kk.Text == "cos" || kk.Text == "tan" || kk.Text == "asn" ||
                            kk.Text == "acs" || kk.Text == "atn")
                                {
                                    // A function or constant typed right after a character
                                    // EsNumero accepts gets an implicit multiply, e.g. "23"
                                    // followed by "sin" gives "23 * sin".
                                    txtEditor = " * " + kk.Text;
                                }
                            }
						}
					}
                }
            }
            // An ordinary key is appended either unchanged or as the padded form chosen above.
            CuadroEditor.Text = Textsalida + txtEditor;
        }
    }
    /// <summary>
    /// Applies one keypad press to the selected protection field. Only digits and separators can be
    /// typed, and "=" checks both currents before CalculaTiemposIndices runs.
    /// </summary>
    void CubreProt(ref Button CuadroEditor, Button kk)
    {
        string Textsalida = "";

        if (kk.Text == "C")
        {
            CuadroEditor.Text = ""; // limpia
        }
        else if (kk.Text == "CW")
        {
            Textsalida = CuadroEditor.Text;
            // For any non-empty text this removes one character, then one more if that exposes a
            // trailing "=".
            if (Textsalida != "" && (Textsalida.Substring(Textsalida.Length - 1) != "\n"
                || Textsalida.Substring(Textsalida.Length - 1) != "\r"))
            {
                Textsalida = Textsalida.Remove(Textsalida.Length - 1);
                // Si el ultimo caracter es "=" borrarlo
                if (Textsalida.Length > 1 && Textsalida.Substring(Textsalida.Length - 1) == "=")
                    Textsalida = Textsalida.Remove(Textsalida.Length - 1);
                CuadroEditor.Text = Textsalida;
            }
        }
        else if (kk.Text == "CL") // borrar la ultima linea
        {
            // Same line delete as in CubreDatos, except that '\r' also stops it.
            char[] caracteres = CuadroEditor.Text.ToCharArray();
            int largo = CuadroEditor.Text.Length - 1;
            if (largo >= 0)
            {
                Textsalida = CuadroEditor.Text;
                Textsalida = Textsalida.Remove(Textsalida.Length - 1);
                for (; largo > 0; largo--)
                {
                    if (caracteres[largo - 1] == '\n' || caracteres[largo - 1] == '\r')
                        break;
                    Textsalida = Textsalida.Remove(Textsalida.Length - 1);
                }
                CuadroEditor.Text = Textsalida;
            }
        }
        else if (kk.Text == "=") // Hacer el cálculo
        {
            // Both currents must pass IsNumeric, so a field still showing its placeholder or an
            // error blocks the calculation.
            if (IsNumeric(P_cNominal.Text) == true && IsNumeric(P_cFalta.Text) == true)
            {
                if (Convert.ToDouble(P_cFalta.Text) <= Convert.ToDouble(P_cNominal.Text))
                {
                    // The message replaces the setting value, so "=" stays blocked until that
                    // field is cleared and typed again.
                    P_cNominal.Text = "Error IFalta<IAjust";
                    return;
                }
                CalculaTiemposIndices();
            }
        }
        else
        {
            if (kk.Text == "." && SeparadorDecimal == ",")
                kk.Text = ",";
            if (CuadroEditor.Text != null)
                Textsalida = CuadroEditor.Text;
            char[] caracteres;
            caracteres = kk.Text.ToCharArray();
            int caracter = caracteres[0];
            // Codes 48 to 57 are '0' to '9', 46 is '.' and 44 is ','. Any other key is ignored.
            if ((caracter > 47 && caracter < 58) || caracter == 46 || caracter == 44) // si es un número de 0 a 9 o "." o ","
            {
                CuadroEditor.Text = Textsalida + kk.Text;
            }
        }
    }
    /// <summary>
    /// Applies one keypad press to the selected base field, filtering characters by the active
    /// base. "=" hands the field to ProgRecalcula.
    /// </summary>
    void CubreProg(ref Button CuadroEditor, Button kk)
    {
        string Textsalida = "";

        if (kk.Text == "C")
        {
            // A "C" from any other button skips this and reaches the final branch. Its code 67
            // falls in the 'A' to 'F' range, so in decimal or hexadecimal mode it is appended as a
            // digit.
            if (kk.Id == P_Borrar_T.Id || kk.Id == P_Borrar_TL.Id)
            {
                CuadroEditor.Text = ""; // limpia
                return;
            }
        }
        if (kk.Text == "CW")
        {
            Textsalida = CuadroEditor.Text;
            if (Textsalida != "" && (Textsalida.Substring(Textsalida.Length - 1) != "\n"
                || Textsalida.Substring(Textsalida.Length - 1) != "\r"))
            {
                Textsalida = Textsalida.Remove(Textsalida.Length - 1);
                // Si el ultimo caracter es "=" borrarlo
                if (Textsalida.Length > 1 && Textsalida.Substring(Textsalida.Length - 1) == "=")
                    Textsalida = Textsalida.Remove(Textsalida.Length - 1);
                CuadroEditor.Text = Textsalida;
            }
        }
        else if (kk.Text == "CL") // borrar la ultima linea
        {
            char[] caracteres = CuadroEditor.Text.ToCharArray();
            int largo = CuadroEditor.Text.Length - 1;
            if (largo >= 0)
            {
                Textsalida = CuadroEditor.Text;
                Textsalida = Textsalida.Remove(Textsalida.Length - 1);
                for (; largo > 0; largo--)
                {
                    if (caracteres[largo - 1] == '\n' || caracteres[largo - 1] == '\r')
                        break;
                    Textsalida = Textsalida.Remove(Textsalida.Length - 1);
                }
                CuadroEditor.Text = Textsalida;
            }
        }
        else if (kk.Text == "E+" || kk.Text == "E-")
        {
            CuadroEditor.Text = CuadroEditor.Text;
        }
        else if (kk.Text == "=")
        {
            // ProgRecalcula receives the field as sender and "Text" as the changed property.
            ProgRecalcula(CuadroEditor, new PropertyChangedEventArgs("Text"));
        }
        else
        {
            if (CuadroEditor.Text != null)
                Textsalida = CuadroEditor.Text;
            int caracter;
            char[] caracteres;
            caracteres = kk.Text.ToCharArray();
            caracter = caracteres[0];
            // In decimal mode the same '0' to '9' and 'A' to 'F' keys are accepted as in
            // hexadecimal.
            if (iProg == 1)  // Si es decimal
            {
                if ((caracter > 47 && caracter < 58) || (caracter > 64 && caracter < 71)) // si es 0-9 o A-F
                {
                    CuadroEditor.Text = Textsalida + kk.Text;
                }
            }
            else if (iProg == 2) // si es hexadecimal A-F o 0-9
            {
                if ((caracter > 47 && caracter < 58) || (caracter > 64 && caracter < 71)) // si es 0-9 o A-F
                    CuadroEditor.Text = Textsalida + kk.Text;
            }
            else if (iProg == 3) // si es binario 
            {
                // Codes 48 and 49 are '0' and '1'.
                if (caracter == 48 || caracter == 49) // si es 0 o 1
                    CuadroEditor.Text = Textsalida + kk.Text;
            }
        }
    }

    /// <summary>
    /// Acts only when Cuadro's text ends in "=". It takes the last line as the expression, stores
    /// and shows the value read back from kkC.T_Op, and ends the line with a newline.
    /// </summary>
    void OnEditorTextChanged(object sender, EventArgs args)
	{
        if (Cuadro.Text.Length > 1 && Cuadro.Text.Substring(Cuadro.Text.Length - 1, 1) == "=")
		{
			string Textsalida;
			string txtEditor = Cuadro.Text;
			int i = txtEditor.Length;
			string strcaracter;

			// si es un salto de línea ('\n') me quedo sólo con lo que está después
			Textsalida = txtEditor;
			// Scans backwards for the last line break and keeps what follows it, e.g. "1 =
			// 1\n2+3=" yields "2+3=". Index 0 is never examined.
			for (; i > 1; i--)
			{
				strcaracter = txtEditor.Substring(i - 1, 1);
				if (strcaracter == '\n'.ToString() || strcaracter == '\r'.ToString())
				{
					Textsalida = txtEditor[i..];
					break;
				}
			}
			// La función raiz cuadrada se escribe sqr
			Textsalida = Textsalida.Replace("√", "sqr");
			Textsalida = Textsalida.Replace("π", "pi");
			kkC.T_Op = Textsalida.Replace("=", "");
			// When the history is full at 99, Array.Copy moves slots 2 to 99 onto 1 to 98,
			// dropping the oldest result. Slot 99 then takes the new one.
			if (cantResultados < resultados.Length - 1)
				cantResultados++;
			else // historial lleno: se descarta el resultado más antiguo
				Array.Copy(resultados, 2, resultados, 1, cantResultados - 1);
			rueda = cantResultados;
			// The value read back from T_Op after the assignment is what is stored and shown as
			// the result.
			Textsalida = kkC.T_Op;
			resultados[cantResultados] = Textsalida;
			// Escribir los resultados en el cuadro de texto
			if (Textsalida.Contains("<"))
				Textsalida = Textsalida + "  (" + kkC.ConvierteRectangular(Textsalida) + ")";
			// "3 + 4=" becomes "3 + 4 = " plus the result and a newline. Polar results containing
			// "<" also get their rectangular form in parentheses. The new text ends in a newline,
			// not "=", so it does not set off another evaluation.
			Cuadro.Text = txtEditor.TrimEnd('=') + " = " + Textsalida + "\n";
		}
	}
}
