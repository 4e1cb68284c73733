/*
 * Computes inverse-time curve values from the ratio of falta to ajuste, solving for tiempo, dial
 * index or ajuste; each method first loads its curve constants through FijaK into shared fields.
 */
using System;

public class Class_Cur_Prot
{
    private double kExp;
    private double kNum;
    public Class_Cur_Prot() { }
    public double ValorTiempo(int tipo, double falta, double ajuste, double indice)
    {
        FijaK(tipo);
        double x = 0;
        if (falta > ajuste && indice > 0)
        {
            // Example for tipo 2 with falta 10, ajuste 1 and indice 1: 13.5 / (10 - 1) = 1.5.
            x = indice * kNum / (Math.Pow(falta / ajuste, kExp) - 1);
        }
        return x;
    }
    public double ValorDial(int tipo, double falta, double ajuste, double tiempo)
    {
        FijaK(tipo);
        double x = 0;
        if (falta > ajuste && tiempo > 0)
        {
            x = tiempo * (Math.Pow(falta / ajuste, kExp) - 1) / kNum;
        }
        return x;
    }
    public double ValorAjuste(int tipo, double falta, double indice, double tiempo)
    {
        FijaK(tipo);
        double x = 0;
        if (falta > 0 && tiempo > 0 && indice > 0)
        {
            // Inverts ValorTiempo in log form: ajuste = falta / ((kNum*indice +
            // tiempo)/tiempo)^(1/kExp).
            x = Math.Pow(10, Math.Log10(falta) - Math.Log10((kNum * indice + tiempo) / tiempo) / kExp);
        }
        return x;
    }
    /// <summary>
    /// An unmatched tipo leaves kExp and kNum as set by the previous call.
    /// </summary>
    private void FijaK(int tipo)
    {
        if (tipo == 1)
        {
            kExp = 0.02;
            kNum = 0.14;
        }
        else if (tipo == 2)
        {
            kExp = 1.0;
            kNum = 13.5;
        }
        else if (tipo == 3)
        {
            kExp = 2.0;
            kNum = 80;
        }
        else if (tipo == 4)
        {
            kExp = 1.0;
            kNum = 120;
        }
    }
}
