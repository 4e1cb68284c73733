/*
 * Code-behind logic for a calculator page with a protection-relay mode, a programmer mode and a
 * hex keypad. In protection mode, each of four curves has a dial field and a time field. Whichever
 * of the pair holds a number is used to fill in the other. The landscape or portrait layout
 * decides which grid rows those fields use. In programmer mode, `iProg` names the field the user
 * is editing, and `ProgRecalcula` rewrites the other two number-base fields from it.
 * `CambiaTecladoHex` relabels the keys of both keyboards so hex digits can be typed.
 */
using System.ComponentModel;
using System.Globalization;
using Microsoft.Maui.Graphics;


namespace MauiApp_Calculadora;

public partial class MainPage : ContentPage
{
   #region "Modo Protecciones"
   /// <summary>
   /// Resets all ten protection-mode entries to the unselected style, then gives `kk` the selected
   /// style. `kk` is styled last so it still ends up highlighted when it is one of the ten.
   /// </summary>
   private void CambiaFondos(ref Button kk)
    {
        P_cFalta.BackgroundColor = Color.FromArgb("#3559B8");
        P_cFalta.TextColor = Colors.White;
        P_cFalta.BorderColor = Colors.AliceBlue;

        P_cNominal.BackgroundColor = Color.FromArgb("#3559B8");
        P_cNominal.TextColor = Colors.White;
        P_cNominal.BorderColor = Colors.AliceBlue;
       
        P_cNI.BackgroundColor = Color.FromArgb("#3559B8");
        P_cNI.TextColor = Colors.White;
        P_cNI.BorderColor = Colors.AliceBlue;

        P_cMuyI.BackgroundColor = Color.FromArgb("#3559B8");
        P_cMuyI.TextColor = Colors.White;
        P_cMuyI.BorderColor = Colors.AliceBlue;

        P_cExtrI.BackgroundColor = Color.FromArgb("#3559B8");
        P_cExtrI.TextColor = Colors.White;
        P_cExtrI.BorderColor = Colors.AliceBlue;

        P_cLongI.BackgroundColor = Color.FromArgb("#3559B8");
        P_cLongI.TextColor = Colors.White;
        P_cLongI.BorderColor = Colors.AliceBlue;

        P_cTNI.BackgroundColor = Color.FromArgb("#3559B8");
        P_cTNI.TextColor = Colors.White;
        P_cTNI.BorderColor = Colors.AliceBlue;

       P_cTMuyI.BackgroundColor = Color.FromArgb("#3559B8");
        P_cTMuyI.TextColor = Colors.White;
        P_cTMuyI.BorderColor = Colors.AliceBlue;

        P_cTExtrI.BackgroundColor = Color.FromArgb("#3559B8");
        P_cTExtrI.TextColor = Colors.White;
        P_cTExtrI.BorderColor = Colors.AliceBlue;

       P_cTLongI.BackgroundColor = Color.FromArgb("#3559B8");
        P_cTLongI.TextColor = Colors.White;
        P_cTLongI.BorderColor = Colors.AliceBlue;

       kk.BackgroundColor = Colors.White;
       kk.TextColor = Colors.Black;
       kk.BorderColor = Colors.White;
    }

   /// <summary>
   /// Does the same for the three number-base entries of programmer mode. Restyling `kk` last
   /// leaves exactly one of them highlighted.
   /// </summary>
   private void CambiaFondosPrg(ref Button kk)
    {
        P_cDec.BackgroundColor = Color.FromArgb("#3559B8");
        P_cDec.TextColor = Colors.White;
        P_cDec.BorderColor = Colors.AliceBlue;

        P_cHex.BackgroundColor = Color.FromArgb("#3559B8");
        P_cHex.TextColor = Colors.White;
        P_cHex.BorderColor = Colors.AliceBlue;

        P_cBin.BackgroundColor = Color.FromArgb("#3559B8");
        P_cBin.TextColor = Colors.White;
        P_cBin.BorderColor = Colors.AliceBlue;

       kk.BackgroundColor = Colors.White;
       kk.TextColor = Colors.Black;
       kk.BorderColor = Colors.White;
    }

   private void CalculaTiemposIndices()
   {
      if (IsNumeric(P_cNI.Text))
      {
         P_cTNI.Text = Calculado.ValorTiempo(1, Convert.ToDouble(P_cFalta.Text), Convert.ToDouble(P_cNominal.Text), Convert.ToDouble(P_cNI.Text)).ToString("F4");
      }
      else if (IsNumeric(P_cTNI.Text))
      {
         P_cNI.Text = Calculado.ValorDial(1, Convert.ToDouble(P_cFalta.Text), Convert.ToDouble(P_cNominal.Text), Convert.ToDouble(P_cTNI.Text)).ToString("F4");
      }
      
      if (IsNumeric(P_cMuyI.Text))
      {
         P_cTMuyI.Text = Calculado.ValorTiempo(2, Convert.ToDouble(P_cFalta.Text), Convert.ToDouble(P_cNominal.Text), Convert.ToDouble(P_cMuyI.Text)).ToString("F4");
      }
      else if (IsNumeric(P_cTMuyI.Text))
      {
        P_cMuyI.Text = Calculado.ValorDial(2, Convert.ToDouble(P_cFalta.Text), Convert.ToDouble(P_cNominal.Text), Convert.ToDouble(P_cTMuyI.Text)).ToString("F4");
      }
      
      if (IsNumeric(P_cExtrI.Text))
      {
        P_cTExtrI.Text = Calculado.ValorTiempo(3, Convert.ToDouble(P_cFalta.Text), Convert.ToDouble(P_cNominal.Text), Convert.ToDouble(P_cExtrI.Text)).ToString("F4");
      }
        else if (IsNumeric(P_cTExtrI.Text))
        {
         P_cExtrI.Text = Calculado.ValorDial(3, Convert.ToDouble(P_cFalta.Text), Convert.ToDouble(P_cNominal.Text), Convert.ToDouble(P_cTExtrI.Text)).ToString("F4");
        }
      
      if (IsNumeric(P_cLongI.Text))
      {
        P_cTLongI.Text = Calculado.ValorTiempo(4, Convert.ToDouble(P_cFalta.Text), Convert.ToDouble(P_cNominal.Text), Convert.ToDouble(P_cLongI.Text)).ToString("F4");
      }
      else if (IsNumeric(P_cTLongI.Text))
      {
         // This result is written with three decimals, while the other seven results use four.
         P_cLongI.Text = Calculado.ValorDial(4, Convert.ToDouble(P_cFalta.Text), Convert.ToDouble(P_cNominal.Text), Convert.ToDouble(P_cTLongI.Text)).ToString("F3");
      }
   }

   /// <summary>
   /// Only acts when `bProt` is set, and picks the layout by comparing the page width to its
   /// height.
   /// </summary>
   private void CambiaFormato()
    {

      if (bProt)
      {
        // In landscape, dial fields use row 1 and time fields row 2, and their labels are hidden.
        // The fourth row definition is then unneeded.
        if (this.Width > this.Height)
        {
            Grid.SetRow(P_cNI, 1);
            Grid.SetRow(P_cMuyI, 1);
            Grid.SetRow(P_cExtrI, 1);
            Grid.SetRow(P_cLongI, 1);
            Grid.SetRow(P_cTNI, 2);
            Grid.SetRow(P_cTMuyI, 2);
            Grid.SetRow(P_cTExtrI, 2);
            Grid.SetRow(P_cTLongI, 2);
            L_NI.IsVisible = false;
            L_MuyI.IsVisible = false;
            L_ExtrI.IsVisible = false;
            L_LongI.IsVisible = false;
            // Checking the row count first means repeated layout passes remove the row at most
            // once.
            if (portrait_Protecciones.RowDefinitions.Count == 4)
            {
                    portrait_Protecciones.RowDefinitions.RemoveAt(3);
            }

        }
        else
        {
            RowDefinition rowDefinition = new RowDefinition();
            // Adds the fourth row only when it is missing, so rows 2 and 3 exist before the fields
            // are moved onto them. Repeated calls never stack extra rows.
            if (portrait_Protecciones.RowDefinitions.Count == 3)
            {
                portrait_Protecciones.RowDefinitions.Add(rowDefinition);
            }
            
            Grid.SetRow(P_cNI, 2);
            Grid.SetRow(P_cMuyI, 2);
            Grid.SetRow(P_cExtrI, 2);
            Grid.SetRow(P_cLongI, 2);
            Grid.SetRow(P_cTNI, 3);
            Grid.SetRow(P_cTMuyI, 3);
            Grid.SetRow(P_cTExtrI, 3);
            Grid.SetRow(P_cTLongI, 3);
            L_NI.IsVisible = true;
            L_MuyI.IsVisible = true;
            L_ExtrI.IsVisible = true;
            L_LongI.IsVisible = true;
        }
       }
    }
#endregion
   /// <summary>
   /// With `bSi` true, the operator keys on both keyboards show the hex digits A to F. The keys
   /// with the L suffix belong to the second keyboard. With `bSi` false, the original symbols come
   /// back.
   /// </summary>
   private void CambiaTecladoHex(bool bSi)
        {
            if (bSi)
            {
                P_div.Text="A"; 
                P_rai.FontSize=P_div.FontSize; 
                P_rai.Text="B"; 
                P_mul.Text="C"; 
                P_elv.Text="D";
                P_men.Text="E";
                // F goes on the E+ key in landscape and on the log key in portrait. The key that
                // is left alone keeps its usual label.
                if (this.Width > this.Height)
                {
                    P_Exp.Text = "F";
                    P_ExpL.Text = "F";
                }
                else
                {
                    P_log.Text = "F";
                    P_logL.Text = "F";
                }
                P_divL.Text="A"; 
                P_raiL.FontSize=P_div.FontSize; 
                P_raiL.Text="B"; 
                P_mulL.Text="C"; 
                P_elvL.Text="D";
                P_menL.Text="E"; 
            }
            else
            {
                P_div.Text="/"; 
                // The root key returns to the font size of the back key, undoing the size it was
                // given to match the letter keys.
                P_rai.FontSize=P_Atras.FontSize; 
                P_rai.Text="√"; 
                P_mul.Text="*"; 
                P_elv.Text="^"; 
                P_men.Text="-"; 
                P_log.Text="log";
                P_Exp.Text="E+";
                P_divL.Text="/"; 
                P_raiL.FontSize=P_Atras.FontSize; 
                P_raiL.Text="√"; 
                P_mulL.Text="*"; 
                P_elvL.Text="^"; 
                P_menL.Text="-"; 
                P_logL.Text="log";
                P_ExpL.Text="E+"; 
            }

        }
   #region "Programador"
   /// <summary>
   /// Runs on property changes and ignores every property except `Text`. `iProg` says which field
   /// is the source: 1 for decimal, 2 for hex, 3 for binary. The source field is read and the other
   /// two are overwritten. Input that is empty or out of range blanks both targets.
   /// </summary>
   private void ProgRecalcula(object sender, EventArgs args)
    {
        PropertyChangedEventArgs eventArgs = (PropertyChangedEventArgs)args;
        if (eventArgs.PropertyName != "Text")
            return;
        string programada;
        int iconta, espacios, global;
        //Decimal
        if (iProg == 1)
        {
            if (IsNumeric(P_cDec.Text) && P_cDec.Text.Length>0)
            {
                // Limits the value to what fits in 32 unsigned bits, since hex and binary are
                // produced through `UInt32`.
                if (Convert.ToDouble(P_cDec.Text) <= uint.MaxValue)
                {
                    P_cHex.Text = Convert.ToUInt32(P_cDec.Text).ToString("X");
                    // Organiza el número en bloques de 4 bits
                    programada = Convert.ToString(Convert.ToUInt32(P_cDec.Text), 2);
                    espacios = 1;
                    global = 0;
                    // Inserts a space every four binary digits, counting from the right. After an
                    // insertion `espacios` restarts, so the next check comes three steps later,
                    // and subtracting `global` puts that space four digits further left. For
                    // example, 4660 becomes hex 1234 and binary 1001000110100. Spaces are inserted
                    // at indexes 9, 5 and 1, which gives "1 0010 0011 0100".
                    for (iconta = programada.Length-1; iconta >0; iconta--)
                    {
                        if (espacios == 4 && iconta>global)
                        {
                            programada=programada.Insert(iconta-global, " ");
                            global = global+1;
                            espacios = 1;
                        }
                        espacios = espacios + 1;
                    }
                    P_cBin.Text = programada;
                }
                else // más de 32 bits: como en hexadecimal, se vacían los otros dos
                {
                    P_cHex.Text = "";
                    P_cBin.Text = "";
                }
            }
            else    
            {
                P_cHex.Text = "";
                P_cBin.Text="";
            } 
         return;
        }
        //Hexadecimal
        if (iProg == 2)
        {
            // Allows between one and eight hex digits, which is at most 32 bits. The binary text
            // is then built from the decimal text that was just written.
            if (P_cHex.Text.Length < 9 && P_cHex.Text.Length > 0)
            {
                P_cDec.Text = UInt32.Parse(P_cHex.Text, System.Globalization.NumberStyles.HexNumber).ToString();
                // Organiza el número en bloques de 4 bits
                programada = Convert.ToString(Convert.ToUInt32(P_cDec.Text), 2);
                espacios = 1;
                global = 0;
                // Uses the same four-digit grouping as the decimal branch.
                for (iconta = programada.Length-1; iconta >0; iconta--)
                {
                    if (espacios == 4 && iconta > global)
                    {
                        programada=programada.Insert(iconta-global, " ");
                        global = global+1;
                        espacios = 1;
                    }
                    espacios = espacios + 1;
                }
                P_cBin.Text = programada;
            }
            else    
            {
                P_cDec.Text = "";
                P_cBin.Text="";
            }
            return;
            
        }
        //Binario
        if (iProg == 3)
        {
            int iSal;
            char[] vNum;
            uint lSal = 0;
            // Removes the grouping spaces before counting digits. Between one and 32 bits are
            // accepted.
            vNum = P_cBin.Text.Replace(" ","").ToCharArray();
            if (vNum.Length < 33 && vNum.Length != 0)
            {
                for (iSal = 0; iSal < vNum.Length; iSal++)
                {
                    // Adds each digit multiplied by the power of two for its position from the
                    // right. For example, "1 0100" becomes "10100", which gives 16 + 4 = 20, and
                    // the hex field then shows 14.
                    lSal = lSal + Convert.ToUInt32(vNum[iSal].ToString())*(uint)Math.Pow(2,vNum.Length - iSal - 1);
                }
                P_cDec.Text = lSal.ToString();
                P_cHex.Text = Convert.ToUInt32(P_cDec.Text).ToString("X");
            }
            else    
            {
                P_cDec.Text = "";
                P_cHex.Text="";
            }
        }
   }
    #endregion
    #region "AnalisisOp"
   /// <summary>
   /// Returns false for an empty string, which `ProgRecalcula` uses to blank the fields. Any other
   /// text counts as numeric exactly when `double.TryParse` accepts it in the current culture.
   /// </summary>
   private static bool IsNumeric(string valor)
        {
         if (valor == "")
            return false;
         else if (double.TryParse(valor, out _))
            return true;
         else  
            return false;
        }
   #endregion
   #region "Misceláneas"
	bool EsOperador(string x)
	{
		// Recognises only the five binary operators: add, subtract, multiply, divide and power.
		if (x=="+"||x=="-"||x=="*"||x=="/"||x=="^")
			return true;
		else
			return false;
	}
	bool EsNumero(char x)
	{
		// Character codes 48 to 57 are the digits 0 to 9. Both comma and point are accepted as the
		// decimal separator.
		if ((x>47 && x<58)||x==','||x=='.')
			return true;
		else
			return false;
	}
   #endregion
}
