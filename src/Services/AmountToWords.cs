/*
 * Spells a decimal amount out in upper-case words as pesos and cents, ending in ONLY. ToPesos
 * splits the rounded absolute value into whole pesos and two-digit cents. Convert names the pesos
 * group by group of three digits with a scale word, and Below1000 spells each group and the cents.
 */
namespace ChequePrinter.Services;

public static class AmountToWords
{
    private static readonly string[] Ones =
        { "", "ONE", "TWO", "THREE", "FOUR", "FIVE", "SIX", "SEVEN", "EIGHT", "NINE",
          "TEN", "ELEVEN", "TWELVE", "THIRTEEN", "FOURTEEN", "FIFTEEN", "SIXTEEN",
          "SEVENTEEN", "EIGHTEEN", "NINETEEN" };
    private static readonly string[] Tens =
        { "", "", "TWENTY", "THIRTY", "FORTY", "FIFTY", "SIXTY", "SEVENTY", "EIGHTY", "NINETY" };
    private static readonly string[] Scales =
        { "", "THOUSAND", "MILLION", "BILLION", "TRILLION" };

    public static string ToPesos(decimal amount)
    {
        // Rounding to two places first makes the cents below an exact whole number, and the sign
        // is dropped; 1234.567 becomes 1234.57, giving ONE THOUSAND TWO HUNDRED THIRTY-FOUR PESOS
        // AND FIFTY-SEVEN CENTS ONLY.
        amount = Math.Round(Math.Abs(amount), 2, MidpointRounding.AwayFromZero);
        long pesos = (long)Math.Truncate(amount);
        int cents = (int)((amount - pesos) * 100);

        string centsPart = cents == 0 ? ""
            : Below1000(cents) + (cents == 1 ? " CENT" : " CENTS");

        if (pesos == 0)
            return cents == 0 ? "ZERO PESOS ONLY" : centsPart + " ONLY";

        string result = Convert(pesos) + (pesos == 1 ? " PESO" : " PESOS");
        return cents == 0 ? result + " ONLY" : result + " AND " + centsPart + " ONLY";
    }

    private static string Convert(long n)
    {
        var parts = new List<string>();
        int scale = 0;
        while (n > 0)
        {
            // Groups are taken from the low end and inserted at the front, and zero groups are
            // skipped, so 1000005 gives ONE MILLION FIVE.
            int chunk = (int)(n % 1000);
            if (chunk > 0)
            {
                string w = Below1000(chunk);
                if (scale > 0) w += " " + Scales[scale];
                parts.Insert(0, w);
            }
            n /= 1000;
            scale++;
        }
        return string.Join(" ", parts);
    }

    private static string Below1000(int n)
    {
        var parts = new List<string>();
        if (n >= 100) { parts.Add(Ones[n / 100] + " HUNDRED"); n %= 100; }
        if (n >= 20)
            parts.Add(Tens[n / 10] + (n % 10 > 0 ? "-" + Ones[n % 10] : ""));
        else if (n > 0)
            parts.Add(Ones[n]);
        return string.Join(" ", parts);
    }
}
