/*
 * Evaluates a text arithmetic expression over real and complex numbers, where complex values
 * travel as "modulus<angle" strings with the angle in degrees. The T_Op setter normalizes the raw
 * text: it strips spaces, rewrites each bare i as 1<90, inserts '*' before function names and
 * substitutes the pi and e constants. The result is stored in OpPar.inicial. Reading T_Op copies
 * that text into OpPar.completa and runs Calculo, which reduces the innermost parentheses first.
 * Every reduced piece goes through OperaPar: Funciones evaluates named functions, then Resuelve
 * handles each operator in turn, and FormateaSal normalizes the result. Each step rebuilds the
 * string and recurses on it. ConvierteRectangular stands apart and turns a polar string into "re +
 * imi" text.
 */
using System;
using System.Diagnostics.Metrics;
using System.Globalization;
using System.Numerics;

namespace Complejos_Calculadora
{
    public class ClassOperaComplex
    {
        /// <summary>
        /// Multiplying by this factor converts degrees to radians for the Math trig calls, and
        /// dividing by it converts Math's radian results back to degrees, so every angle held in
        /// the strings is in degrees.
        /// </summary>
        private const double ConvGADRAD = Math.PI / 180;

        /// <summary>
        /// Working record for one reduction step: comienzo is the index just before the left
        /// operand (the '(' in Calculo), pos_operador the operator or function letter, and fin the
        /// index just after the right operand. antes and despues keep the text outside that span,
        /// so the step's result can be spliced back between them.
        /// </summary>
        private struct ST_operacion
        {
            public int comienzo;
            public int pos_operador;
            public int fin;
            public int largo_operacion;
            public string inicial;
            public string operacion;
            public string antes;
            public string despues;
            public string completa;
        };

        /// <summary>
        /// Length of OpPar.completa and the loop bound in Calculo, so it must be reset whenever
        /// completa is replaced.
        /// </summary>
        int largo;
        ST_operacion OpPar;

        /// <summary>
        /// Splits at the first '&lt;' and returns modulus times the cosine and sine of the degree
        /// angle as "re + imi"; for example "2&lt;0" gives "2 + 0i". Text without '&lt;' returns an
        /// error string.
        /// </summary>
        public string ConvierteRectangular(string polar)
        {
            bool bcorrecto = false;

            double ModuloPolar = 0, AnguloPolar = 0;
            int i = 0;

            for (i = 0; i < polar.Length; i++)
            {
                if (polar.Substring(i, 1) == "<")
                {
                    bcorrecto = (double.TryParse(polar.Substring(0, i), out ModuloPolar) && double.TryParse(polar.Substring(i + 1, polar.Length - i - 1), out AnguloPolar));
                    break;
                }
            }

            // The loop only ends with i equal to the length when it never met '<'.
            if (i == polar.Length)
            {
                return "Error en conversión complejo";
            }

            string sretornar = sdecimal(ModuloPolar * Math.Cos(ConvGADRAD * AnguloPolar)) + " + " + sdecimal(ModuloPolar * Math.Sin(ConvGADRAD * AnguloPolar)) + "i";

            return sretornar;
        }

        public string T_Op
        {
            // Every read evaluates again from the text the setter saved, so the setter must have
            // run first; the value returned is whatever Calculo leaves in OpPar.completa.
            get
            {
                OpPar.completa = OpPar.inicial;
                largo = OpPar.inicial.Length;

                Calculo();

                return OpPar.completa;
            }
            set
            {
                // A bare i after the start, an operator or '(' gets a 1 in front, so it later
                // becomes 1<90, a unit value at 90 degrees; for example "3+i" becomes "3+1i" and
                // then "3+1<90".
                OpPar.inicial = value.Replace(" ", "");

                if (OpPar.inicial.StartsWith("i")) OpPar.inicial = "+1" + OpPar.inicial;

                OpPar.inicial = OpPar.inicial.Replace("-i", "-1i");
                OpPar.inicial = OpPar.inicial.Replace("-I", "-1I");
                OpPar.inicial = OpPar.inicial.Replace("+i", "+1i");
                OpPar.inicial = OpPar.inicial.Replace("+I", "+1I");
                OpPar.inicial = OpPar.inicial.Replace("*i", "*1i");
                OpPar.inicial = OpPar.inicial.Replace("*I", "*1I");
                OpPar.inicial = OpPar.inicial.Replace("/i", "/1i");
                OpPar.inicial = OpPar.inicial.Replace("/I", "/1I");
                OpPar.inicial = OpPar.inicial.Replace("^i", "^1i");
                OpPar.inicial = OpPar.inicial.Replace("^I", "^1I");
                OpPar.inicial = OpPar.inicial.Replace("(i", "(1i");
                OpPar.inicial = OpPar.inicial.Replace("(I", "(1I");
                // Natural log is given the three-letter name lgn because Funciones always reads a
                // function name as three characters.
                OpPar.inicial = OpPar.inicial.Replace("ln", "lgn");
                OpPar.inicial = OpPar.inicial.Replace("Ln", "lgn");
                OpPar.inicial = OpPar.inicial.Replace("LN", "lgn");
                // pi and sin are hidden as pk and fs so their letter i survives the replacement of
                // i by <90 below; sin is restored right after it.
                OpPar.inicial = OpPar.inicial.Replace("pi", "pk");
                OpPar.inicial = OpPar.inicial.Replace("sin", "fs");

                // This check must run while i is still a letter: after the replacement, "i3" would
                // read as "<903", an angle of 903 degrees. On a match the whole expression is
                // replaced by the error text.
                OpPar.inicial = DetectaNumerosDespuesI(OpPar.inicial);

                OpPar.inicial = OpPar.inicial.Replace("I", "<90");
                OpPar.inicial = OpPar.inicial.Replace("i", "<90");

                OpPar.inicial = OpPar.inicial.Replace("fs", "sin");

                // Runs after i is gone, so the only letters left are function names and constants;
                // for example "2pk" becomes "2*pk" and then "2*3.14159...".
                OpPar.inicial = PonMultiplicacionAntesFuncion(OpPar.inicial);

                // The constants are written with the current culture's decimal separator because
                // every double.TryParse below reads with that culture. Every lowercase e is
                // replaced, while an uppercase E, as in scientific notation, is left as it is.
                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                {
                    OpPar.inicial = OpPar.inicial.Replace("pk", "3,141592653589793238");
                    OpPar.inicial = OpPar.inicial.Replace("e", "2,718281828459045");
                }
                else
                {
                    OpPar.inicial = OpPar.inicial.Replace("pk", "3.141592653589793238");
                    OpPar.inicial = OpPar.inicial.Replace("e", "2.718281828459045");
                }

                
            }
        }

        /// <summary>
        /// Keeps reducing the innermost bracket pair to a value and splicing it back until no
        /// brackets remain, then evaluates the rest. For example, "(2+3)*4" has comienzo 0 and fin
        /// 4, so "2+3" becomes "5" and the recursion evaluates "5*4" to "20".
        /// </summary>
        void Calculo()
        {
            char[] caracteres = new char[largo];

            caracteres = OpPar.completa.ToCharArray();

            for (int cont = 0; cont < largo; cont++)
            {
                // Each '(' overwrites comienzo, so at the first ')' it holds the nearest opening
                // bracket, and that pair encloses no other brackets.
                if (caracteres[cont] == '(')
                {
                    OpPar.comienzo = cont;
                }
                if (caracteres[cont] == ')')
                {
                    OpPar.fin = cont;
                    OpPar.antes = OpPar.completa.Substring(0, OpPar.comienzo);
                    OpPar.despues = OpPar.completa.Substring(cont + 1, largo - cont - 1);
                    // Counts only the characters strictly between the brackets; the copy loop
                    // reads indices comienzo+1 to fin-1.
                    OpPar.largo_operacion = OpPar.fin - OpPar.comienzo - 1;
                    char[] op = new char[OpPar.largo_operacion];

                    int a = 0;
                    for (int cont2 = OpPar.comienzo; cont2 < OpPar.fin - 1; cont2++)
                    {
                        op[a] = caracteres[cont2 + 1];

                        a++;
                    }

                    OpPar.operacion = new string(op);

                    OpPar.operacion = OperaPar(OpPar.operacion);

                    // The brackets themselves are dropped from the rebuilt string.
                    OpPar.completa = OpPar.antes + OpPar.operacion + OpPar.despues;

                    caracteres = OpPar.completa.ToCharArray();

                    largo = OpPar.completa.Length;

                    // The recursion handles the next pair on the rebuilt string. break ends this
                    // scan because its array and indices still describe the old string.
                    Calculo();

                    break;
                }
            }

            // Once no brackets are left, the whole string is evaluated. Each enclosing frame, on
            // return, evaluates its already reduced string again.
            OpPar.completa = OperaPar(OpPar.completa);

            caracteres = OpPar.completa.ToCharArray();

            largo = OpPar.completa.Length;
        }

        /// <summary>
        /// Evaluates functions first, then one pass per operator in the fixed order ^, /, *, -, +,
        /// so subtraction is reduced before addition. Each pass handles every occurrence of its
        /// operator from left to right; for example "2+3*4" becomes "2+12" and then "14".
        /// </summary>
        string OperaPar(string cad)
        {
            string aretornar = cad;

            aretornar = Funciones(aretornar, 0);

            //Pone los caracteres por orden de precedencia
            if (aretornar.Contains("^"))
                aretornar = Resuelve(aretornar, '^', 0);

            if (aretornar.Contains("/"))
                aretornar = Resuelve(aretornar, '/', 0);

            if (aretornar.Contains("*"))
                aretornar = Resuelve(aretornar, '*', 0);

            if (aretornar.Contains("-"))
                aretornar = Resuelve(aretornar, '-', 0);

            if (aretornar.Contains("+"))
                aretornar = Resuelve(aretornar, '+', 0);


            return FormateaSal(aretornar);
        }

        /// <summary>
        /// Finds the first tipo operator after ini, takes the number before it (back to the
        /// previous operator) and the number after it (up to the next operator or the end), and
        /// replaces the three parts with the result. For example, "8-2-1" with '-' gives operands
        /// "8" and "2", becomes "6-1" and then "5".
        /// </summary>
        string Resuelve(string cad, int tipo, int ini)
        {
            //Recibe una cadena con dos operandos y el operador entremedias y resuelve la operación
            ST_operacion opr = new ST_operacion();

            char[] caracteres = new char[cad.Length];

            opr.completa = cad;
            caracteres = opr.completa.ToCharArray();

            // The scan starts at ini+1, so a sign at the very start of an operand, as in "-3+2",
            // is never taken as an operator and stays part of "-3".
            opr.comienzo = ini - 1;

            string aretornar = cad;
            string operando;        //String auxiliares para las dos cantidades a las que aplicar la operación
            string operando2;

            double dop;                 //Cadenas convertidas a double reales
            double dop2;
            double dresultado = 0;      //Resultado de la operación

            for (int cont = ini + 1; cont < opr.completa.Length; cont++)
            {
                // An 'E' comes from scientific notation such as "5.0E-3" written by sdecimal; the
                // extra cont++ skips its exponent sign so it is not read as a minus.
                if (caracteres[cont] != 'E')
                {
                    // A sign right after '<' belongs to the angle, as in "2<-90".
                    if (EsOperador(caracteres[cont]) && caracteres[cont - 1] != '<')
                    {
                        if (caracteres[cont] == tipo)
                        {
                            opr.pos_operador = cont;
                            if (opr.fin == 0)      //Solo la primera vez se busca el final
                            {
                                // A minus right after the operator is the sign of the right
                                // operand, as in "4*-2".
                                if (cont < opr.completa.Length - 1 && caracteres[cont + 1] == '-') cont++;

                                for (int cont2 = cont + 1; cont2 < opr.completa.Length; cont2++)
                                {
                                    if (caracteres[cont2] != 'E')
                                    {
                                        if ((EsOperador(caracteres[cont2]) && caracteres[cont2 - 1] != '<')
                                            || cont2 == opr.completa.Length - 1)
                                        {
                                            opr.fin = cont2;
                                            if (cont2 == opr.completa.Length - 1)
                                                opr.fin = cont2 + 1;

                                            // antes keeps the text up to and including the
                                            // character before the left operand, and despues the
                                            // text from the operator that ends the right operand.
                                            opr.antes = opr.completa.Substring(0, opr.comienzo + 1);
                                            opr.despues = opr.completa.Substring(opr.fin, opr.completa.Length - opr.fin);

                                            operando = opr.completa.Substring(opr.comienzo + 1, opr.pos_operador - opr.comienzo - 1);
                                            operando2 = opr.completa.Substring(opr.pos_operador + 1, opr.fin - opr.pos_operador - 1);

                                            //Aquí operar, en funcion del tipo y distinguir si son cantidades reales o complejos
                                            if (double.TryParse(operando, out dop) && double.TryParse(operando2, out dop2))
                                            {
                                                switch (tipo)
                                                {
                                                    case '^':
                                                        dresultado = Math.Pow(dop, dop2);
                                                        break;
                                                    case '/':
                                                        dresultado = dop / dop2;
                                                        break;
                                                    case '*':
                                                        dresultado = dop * dop2;
                                                        break;
                                                    case '+':
                                                        dresultado = dop + dop2;
                                                        break;
                                                    case '-':
                                                        dresultado = dop - dop2;
                                                        break;
                                                    default:
                                                        dresultado = 0;
                                                        break;
                                                }

                                                aretornar = sdecimal(dresultado);
                                            }
                                            else
                                            {
                                                aretornar = OperaComplejos(operando, operando2, tipo);
                                            }

                                            // The search restarts just past the first character of
                                            // the result, with the same left boundary, so repeated
                                            // operators of this type are reduced left to right.
                                            aretornar = Resuelve(opr.antes + aretornar + opr.despues, tipo, opr.comienzo + 1);

                                            return aretornar;
                                        }
                                    }
                                    else
                                    {
                                        cont2++;
                                    }
                                }
                            }
                        }

                        // Until the wanted operator is met, any other operator moves the left
                        // boundary onto itself, so the left operand is only the number after the
                        // last operator. The cont++ then skips a sign that follows that operator.
                        if (opr.pos_operador == 0) opr.comienzo = cont;

                        cont++;
                    }
                }
                else
                {
                    cont++;
                }
            }

            return aretornar;
        }

        /// <summary>
        /// Finds the next three-letter function name, reads the number after it, replaces name and
        /// argument with the computed value and recurses. For example, "sqr16+1" reads "16",
        /// becomes "4+1" and then is scanned again.
        /// </summary>
        string Funciones(string cad, int ini)
        {
            string funcion;
            double valor = 0;
            double resultado;
            bool menos = false;
            bool complejo = false;

            ST_operacion opr = new ST_operacion();

            char[] caracteres = new char[cad.Length];

            opr.completa = cad;
            caracteres = opr.completa.ToCharArray();

            opr.comienzo = ini - 1;

            string aretornar = cad;

            for (int cont = ini + 1; cont < opr.completa.Length; cont++)
            {
                if (caracteres[cont] != 'E')
                {
                    if (EsOperador(caracteres[cont]) || EsCaracter(caracteres[cont]))
                    {
                        // The letter found is normally the second one of a name, because its first
                        // letter sits at ini or right after an operator, and the scan skips both.
                        // So the name starts at cont-1 and its argument at cont+2. After '-' or
                        // '<' the name starts at cont and the argument at cont+3.
                        if (EsCaracter(caracteres[cont]))
                        {
                            opr.pos_operador = cont;

                            // A leading minus is left out of antes, which ends at the operator
                            // before it, and is applied later by negating the result.
                            if (caracteres[cont - 1] == '-')
                            {
                                funcion = opr.completa.Substring(cont, 3);
                                menos = true;
                                complejo = true;
                            }
                            else if (caracteres[cont - 1] == '<')
                            {
                                // After '<' the function gives the angle; comienzo moves to the
                                // '<' so the modulus and '<' stay in antes, and "2<cos60" becomes
                                // "2<0.5".
                                funcion = opr.completa.Substring(cont, 3);
                                complejo = true;
                                opr.comienzo = cont - 1;
                            }
                            else 
                                funcion = opr.completa.Substring(cont - 1, 3);


                            // The argument ends at the next operator, at '<', or at the end of the
                            // string. In the normal case, requiring cont2 > cont+2 keeps a sign
                            // right after the name, as in "sin-30", inside the argument.
                            for (int cont2 = cont + 2; cont2 < opr.completa.Length; cont2++)
                            {
                                if ((caracteres[cont2 - 1] != 'E') && 
                                    ((EsOperador(caracteres[cont2]) || caracteres[cont2] == '<') && cont2 > cont + 2)
                                    || cont2 == opr.completa.Length - 1)
                                {
                                    opr.fin = cont2;
                                    if (cont2 == opr.completa.Length - 1)
                                        opr.fin = cont2 + 1;
                                    opr.antes = opr.completa.Substring(0, opr.comienzo + 1);
                                    opr.despues = opr.completa.Substring(opr.fin, opr.completa.Length - opr.fin);

                                    bool res;

                                    if (complejo)
                                    {
                                        res = double.TryParse(opr.completa.Substring(opr.pos_operador + 3, opr.fin - opr.pos_operador - 3), out valor);
                                    }
                                    else
                                        res = double.TryParse(opr.completa.Substring(opr.pos_operador + 2, opr.fin - opr.pos_operador - 2), out valor);

                                    // sin, cos and tan take degrees, asn, acs and atn return
                                    // degrees, log is base 10 and lgn is natural. The rejected
                                    // cases (negative input to sqr, log and lgn, or input above 1
                                    // to asn and acs) return error text. Any other name also
                                    // returns error text.
                                    if (res)
                                    {
                                        if (funcion == "sqr" || funcion == "SQR" || funcion == "Sqr")
                                        {
                                            if (valor < 0)
                                                return "Error en función sqr";

                                            resultado = Math.Sqrt(valor);
                                        }
                                        else if (funcion == "sin" || funcion == "SIN" || funcion == "Sin") resultado = Math.Sin(ConvGADRAD * valor);
                                        else if (funcion == "log" || funcion == "Log" || funcion == "LOG")
                                        {
                                            if (valor < 0)
                                                return "Error en función log";

                                            resultado = Math.Log(valor) / Math.Log(10);
                                        }
                                        else if (funcion == "lgn" || funcion == "Lgn" || funcion == "LGN")
                                        {
                                            if (valor < 0)
                                                return "Error en función ln";

                                            resultado = Math.Log(valor);
                                        }
                                        else if (funcion == "Cos" || funcion == "COS" || funcion == "cos") resultado = Math.Cos(ConvGADRAD * valor);
                                        else if (funcion == "asn" || funcion == "ASN" || funcion == "Asn")
                                        {
                                            if (valor <= 1)
                                                resultado = Math.Asin(valor) / ConvGADRAD;
                                            else
                                                return "Error en función asn";
                                        }
                                        else if (funcion == "Acs" || funcion == "ACS" || funcion == "acs")
                                        {
                                            if (valor <= 1)
                                                resultado = Math.Acos(valor) / ConvGADRAD;
                                            else
                                                return "Error en función acs";
                                        }
                                        else if (funcion == "tan" || funcion == "TAN" || funcion == "Tan") resultado = Math.Tan(ConvGADRAD * valor);
                                        else if (funcion == "atn" || funcion == "ATN" || funcion == "Atn") resultado = Math.Atan(valor) / ConvGADRAD;
                                        else
                                        {
                                            return "Error en función atn";
                                        }
                                    }
                                    else
                                    {
                                        // An argument holding '<' is a complex value, which these
                                        // functions do not take.
                                        if (opr.completa.Substring(opr.pos_operador + 2, opr.fin - opr.pos_operador - 2).Contains("<"))
                                            return "Error complejo, 3i vs i3, (cos30)i vs cos30i";
                                        return "Error en función";
                                    }

                                    if (menos) resultado = -resultado;

                                    aretornar = sdecimal(resultado);

                                    aretornar = Funciones(opr.antes + aretornar + opr.despues, opr.comienzo + 1);

                                    return aretornar;
                                }
                            }
                        }

                        // Same boundary rule as in Resuelve: before a name is found, each operator
                        // becomes the new left boundary, and the character after it is skipped.
                        if (opr.pos_operador == 0) opr.comienzo = cont;

                        cont++;
                    }
                }
                else
                {
                    cont++;
                }
            }

            return aretornar;
        }

        /// <summary>
        /// Reads each operand as "modulus&lt;angle", or as a plain real with angle 0, and combines
        /// them in polar form. For example, "1&lt;0" + "1&lt;90" gives real 1 and imaginary 1, so
        /// the result is "1.4142136&lt;45".
        /// </summary>
        string OperaComplejos(string Op1, string Op2, int Op)
        {
            string sret;

            double modulo1 = 0, modulo2 = 1, angulo1 = 0, angulo2 = 0;
            double SumaReal = 0;

            bool bcorrecto = false;

            // This rewrites the stored input that the T_Op getter copies on its next read.
            this.OpPar.inicial = this.OpPar.inicial.Replace("I", "<90");

            if (Op1.Contains("<"))
            {
                for (int i = 0; i < Op1.Length; i++)
                {
                    if (Op1.Substring(i, 1) == "<")
                    {
                        bcorrecto = (double.TryParse(Op1.Substring(0, i), out modulo1) && double.TryParse(Op1.Substring(i + 1, Op1.Length - i - 1), out angulo1));
                        break;
                    }

                }
            }
            else
            {
                bcorrecto = double.TryParse(Op1, out modulo1);
                angulo1 = 0;
            }

            if (!bcorrecto)
            {
                return "Error en complejo";
            }

            if (Op2.Contains("<"))
            {
                for (int i = 0; i < Op2.Length; i++)
                {
                    if (Op2.Substring(i, 1) == "<")
                    {
                        bcorrecto = (double.TryParse(Op2.Substring(0, i), out modulo2) && double.TryParse(Op2.Substring(i + 1, Op2.Length - i - 1), out angulo2));
                        break;
                    }

                }
            }
            else
            {
                bcorrecto = double.TryParse(Op2, out modulo2);
                angulo2 = 0;
            }

            if (!bcorrecto)
            {
                return "Error en complejo";
            }

            // Multiplication and division work on the polar parts directly: the moduli multiply or
            // divide and the angles add or subtract, so 2<30 * 3<60 gives 6<90.
            if (Op == '/')
            {
                modulo1 /= modulo2;
                angulo1 -= angulo2;
            }
            else if (Op == '*')
            {
                modulo1 *= modulo2;
                angulo1 += angulo2;
            }
            else if (Op == '+')
            {
                // Addition and subtraction need rectangular parts. angulo1 briefly holds the
                // imaginary total, and Atan2 turns it back into an angle in degrees between -180
                // and 180.
                SumaReal = (modulo1 * Math.Cos(ConvGADRAD * angulo1) + modulo2 * Math.Cos(ConvGADRAD * angulo2));
                angulo1 = (modulo1 * Math.Sin(ConvGADRAD * angulo1) + modulo2 * Math.Sin(ConvGADRAD * angulo2));
                modulo1 = Math.Sqrt(SumaReal * SumaReal + angulo1 * angulo1);
                angulo1 = Math.Atan2(angulo1, SumaReal) / ConvGADRAD;
            }
            else if (Op == '-')
            {
                SumaReal = modulo1 * Math.Cos(ConvGADRAD * angulo1) - modulo2 * Math.Cos(ConvGADRAD * angulo2);
                angulo1 = modulo1 * Math.Sin(ConvGADRAD * angulo1) - modulo2 * Math.Sin(ConvGADRAD * angulo2);
                modulo1 = Math.Sqrt(SumaReal * SumaReal + angulo1 * angulo1);
                angulo1 = Math.Atan2(angulo1, SumaReal) / ConvGADRAD;
            }
            else
            {
                // '^' and any other operator have no polar rule here and give error text.
                return "Error Operación compleja no permitida";
            }

            sret = sdecimal(modulo1) + "<" + sdecimal(angulo1);

            return sret;
        }


        /// <summary>
        /// Only ASCII digits count, plus both decimal separators, so either culture's format is
        /// recognized.
        /// </summary>
        bool EsNumero(char x)
        {
            if ((x > 47 && x < 58) || x == ',' || x == '.')
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only ASCII letters A–Z and a–z count; '&lt;', digits and operators do not.
        /// </summary>
        bool EsCaracter(char x)
        {
            if ((x > 64 && x < 91) || (x > 96 && x < 123))
            {
                return true;
            }
            return false;
        }
        bool EsOperador(char x)
        {
            if (x == '^' || x == '*' || x == '+' || x == '-' || x == '/')
            {
                return true;
            }
            return false;
        }
        bool EsOperando(string x)
        {
            double ret;

            return double.TryParse(x, out ret);
        }

        /// <summary>
        /// Picks a format by magnitude to keep about eight significant digits. For example,
        /// 3.14159265 falls in F7 and gives "3.1415927", and 0.05 falls in F9 and gives "0.05".
        /// Values below 0.01 or from 100000 up use scientific notation, such as 0.005 as "5.0E-3"
        /// and 123456 as "1.23456E+5".
        /// </summary>
        string sdecimal(double dresultado)
        {
            string sret;

            // Values this close to zero format as "0.00", which the trimming below turns into "0".
            if (dresultado > -1e-300 && dresultado < 1e-300)
            {
                sret = "F2";
            }
            else if (dresultado > -0.01 && dresultado < 0.01)
            {
                sret = "0.0######E+0";
            }
            else if (dresultado > -0.1 && dresultado < 0.1)
            {
                sret = "F9";
            }
            else if
                (dresultado > -1 && dresultado < 1)
            {
                sret = "F8";
            }
            else if (dresultado > -10 && dresultado < 10)
            {
                sret = "F7";
            }
            else if (dresultado > -100 && dresultado < 100)
            {
                sret = "F6";
            }
            else if (dresultado > -1000 && dresultado < 1000)
            {
                sret = "F5";
            }
            else if (dresultado > -10000 && dresultado < 10000)
            {
                sret = "F4";
            }
            else if (dresultado > -100000 && dresultado < 100000)
            {
                sret = "F3";
            }
            else
            {
                sret = "0.0######E+0";
            }

            // Trimming zeros and then whichever decimal separator is present removes the padding
            // of fixed formats, so 45 in F6 goes from "45.000000" to "45". Scientific output is
            // not trimmed.
            if (sret.StartsWith("F"))
                return dresultado.ToString(sret).TrimEnd('0').TrimEnd(',').TrimEnd('.');
            else
                return dresultado.ToString(sret);
        }

        /// <summary>
        /// Passes error text through unchanged, formats a real number, or brings a polar angle into
        /// the range -90 to 90 by flipping the sign of the modulus or adding or removing a full
        /// turn.
        /// </summary>
        string FormateaSal(string scad)
        {
            double valor = 0;
            double angulo = 0;

            bool correcto = false;

            if (scad.Contains("Error")) return scad;

            if (scad.Contains("<"))
            {
                for (int i = 0; i < scad.Length; i++)
                {
                    if (scad.Substring(i, 1) == "<")
                    {
                        correcto = (double.TryParse(scad.Substring(0, i), out valor) && double.TryParse(scad.Substring(i + 1, scad.Length - i - 1), out angulo));
                        break;
                    }

                }
                if (!correcto)
                {
                    return "Error en complejo";
                }

                // The remainder keeps the angle's sign, so -400 becomes -40.
                if (angulo >= 360 || angulo <= -360)
                    angulo %= 360;


                // Crossing 180 degrees is shown as a negative modulus: "2<180" becomes "-2<0",
                // while "1<300" only loses a full turn and becomes "1<-60".
                if (angulo < -90 && angulo >= -270)
                {
                    return sdecimal(-valor) + "<" + sdecimal(angulo + 180);
                }
                else if (angulo > 90 && angulo <= 270)
                {
                    return sdecimal(-valor) + "<" + sdecimal(angulo - 180);
                }
                else if (angulo <= 360 && angulo > 270)
                {
                    return sdecimal(valor) + "<" + sdecimal(angulo - 360);
                }
                else if (angulo >= -360 && angulo < -270)
                {
                    return sdecimal(valor) + "<" + sdecimal(360 + angulo);
                }

                return sdecimal(valor) + "<" + sdecimal(angulo);
            }
            else
            {
                correcto = double.TryParse(scad, out valor);

                if (!correcto)
                {
                    return "Error numero no válido";
                }
                return sdecimal(valor);
            }

        }

        /// <summary>
        /// Inserts '*' between a number and a following letter, so a number in front of a function
        /// or constant is multiplied. 'E' is excluded so "1.5E+3" stays one number. The loop bound
        /// reads the growing string, and i++ steps over the inserted '*'.
        /// </summary>
        string PonMultiplicacionAntesFuncion(string Operacion)
        {
            //Para que i99 se convierta en 1i99, y lo detecte
            string devuelve = Operacion;
            char[] caracteres = Operacion.ToCharArray();

            for (int i = 1; i < devuelve.Length; i++)
            {
                if (EsNumero(caracteres[i - 1]) && EsCaracter(caracteres[i]) && caracteres[i] != 'E')
                {
                    devuelve = devuelve.Insert(i, "*");
                    caracteres = devuelve.ToCharArray();
                    i++;
                    
                }
            }
            return devuelve;
        }

        string DetectaNumerosDespuesI(string Operacion)
        {
            //Chequea si un número (complejo) va después de la i, y devuelve error
            //Al poner numeros en i se sustituyen por <90

            char[] caracteres = Operacion.ToCharArray();

            // Only a lowercase i directly followed by a digit or separator is matched.
            for (int i = 1; i < Operacion.Length; i++)
            {
                if (caracteres[i - 1] == 'i' && EsNumero(caracteres[i]))
                {
                    return "Error i sin operador después.";
                }
            }

            return Operacion;
        }
    }
}
