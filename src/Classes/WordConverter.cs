/*
 * Converts an integer of up to nine digits into uppercase English words, grouped in the Indian way
 * as thousand, lakh and crore. GetNumericWord counts the digits and dispatches to the matching
 * helper. Each helper splits off its leading group by integer division and remainder, spells that
 * group with the word tables, and passes the rest to a smaller helper. Every helper catches
 * exceptions and returns an empty string.
 */
using System;
using System.Linq;
using System.Globalization;

namespace ChequePrinter.Classes
{
    public class WordConverter
    {
        /// <summary>
        /// Indexed by digit minus one, so index 0 is "ONE" and index 8 is "NINE".
        /// </summary>
        private string[] lStrOneDigArray = new string[9] { "ONE", "TWO", "THREE", "FOUR", "FIVE", "SIX", "SEVEN", "EIGHT", "NINE" };
        /// <summary>
        /// Indexed by the units digit of a number from 10 to 19, so 13 maps to index 3, "THIRTEEN".
        /// </summary>
        private string[] lStrTwoOneArray = new string[10] { "TEN", "ELEVEN", "TWELVE", "THIRTEEN", "FOURTEEN", "FIFTEEN", "SIXTEEN", "SEVENTEEN", "EIGHTEEN", "NINETEEN" };
        /// <summary>
        /// Indexed by the tens digit minus two, so 20 maps to index 0 and 90 to index 7.
        /// </summary>
        private string[] lStrTwoDigArray = new string[8] { "TWENTY", "THIRTY", "FORTY", "FIFTY", "SIXTY", "SEVENTY", "EIGHTY", "NINETY" };

        public WordConverter()
        {

        }

        /// <summary>
        /// Expects 1 to 9. Any other value indexes outside the table, and the catch returns an
        /// empty string.
        /// </summary>
        private string OneDigit(int lIntValue)
        {
            try
            {
                return lStrOneDigArray[lIntValue - 1];
            }
            catch
            {
                return "";
            }
        }

        private string TwoDigit(int lIntValue)
        {
            try
            {
                if (lIntValue == 0)
                    return "";
                int lIntVal1 = lIntValue / 10;
                int lIntVal2 = lIntValue % 10;
                // Examples: 7 gives tens 0 and "SEVEN"; 15 gives tens 1 and table index 5,
                // "FIFTEEN"; 40 gives "FORTY"; 47 gives "FORTY SEVEN".
                if (lIntVal1 == 0)
                    return lStrOneDigArray[lIntVal2 - 1];
                else if (lIntVal1 == 1)
                    return lStrTwoOneArray[lIntVal2];
                else if (lIntVal2 == 0)
                    return lStrTwoDigArray[lIntVal1 - 2];
                else
                    return lStrTwoDigArray[lIntVal1 - 2] + " " + lStrOneDigArray[lIntVal2 - 1];
            }
            catch
            {
                return "";
            }
        }

        private string ThreeDigit(int lIntValue)
        {
            try
            {
                if (lIntValue == 0)
                {
                    return "";
                }
                int lIntVal1 = lIntValue / 100;
                int lIntVal2 = lIntValue % 100;
                // For 305, the hundreds digit is 3 and the remainder 5, giving "THREE HUNDRED
                // FIVE". For 500 the remainder spells as empty, so the result ends with a space.
                if (lIntVal1 == 0)
                    return TwoDigit(lIntVal2);
                else
                    return lStrOneDigArray[lIntVal1 - 1] + " HUNDRED " + TwoDigit(lIntVal2);
            }
            catch
            {
                return "";
            }
        }

        private string FourDigit(int lIntValue)
        {
            try
            {
                if (lIntValue == 0)
                {
                    return "";
                }
                // The thousands digit spells only as a single digit here, so this suits values up
                // to 9999.
                int lIntVal1 = lIntValue / 1000;
                int lIntVal2 = lIntValue % 1000;
                if (lIntVal1 == 0)
                    return ThreeDigit(lIntVal2);
                else
                    return lStrOneDigArray[lIntVal1 - 1] + " THOUSAND " + ThreeDigit(lIntVal2);
            }
            catch
            {
                return "";
            }
        }

        private string FiveDigit(int lIntValue)
        {
            try
            {
                if (lIntValue == 0)
                {
                    return "";
                }
                // Thousands may reach 99 here, so TwoDigit spells them: 12000 gives "TWELVE
                // THOUSAND " followed by ThreeDigit(0).
                int lIntVal1 = lIntValue / 1000;
                int lIntVal2 = lIntValue % 1000;
                if (lIntVal1 == 0)
                    return ThreeDigit(lIntVal2);
                else
                    return TwoDigit(lIntVal1) + " THOUSAND " + ThreeDigit(lIntVal2);
            }
            catch
            {
                return "";
            }
        }

        private string SixDigit(int lIntValue)
        {
            try
            {
                if (lIntValue == 0)
                {
                    return "";
                }
                // One lakh is 100000, so the quotient is the single lakh digit and the remainder,
                // up to 99999, goes to FiveDigit.
                int lIntVal1 = lIntValue / 100000;
                int lIntVal2 = lIntValue % 100000;
                if (lIntVal1 == 0)
                    return FiveDigit(lIntVal2);
                else
                    return lStrOneDigArray[lIntVal1 - 1] + " LAKH " + FiveDigit(lIntVal2);
            }
            catch
            {
                return "";
            }
        }

        private string SevenDigit(int lIntValue)
        {
            try
            {
                if (lIntValue == 0)
                {
                    return "";
                }
                // Trace for 1234567: quotient 12 gives "TWELVE LAKH ", remainder 34567 gives
                // "THIRTY FOUR THOUSAND FIVE HUNDRED SIXTY SEVEN".
                int lIntVal1 = lIntValue / 100000;
                int lIntVal2 = lIntValue % 100000;
                if (lIntVal1 == 0)
                    return FiveDigit(lIntVal2);
                else
                    return TwoDigit(lIntVal1) + " LAKH " + FiveDigit(lIntVal2);
            }
            catch
            {
                return "";
            }
        }

        private string EightDigit(int lIntValue)
        {
            try
            {
                if (lIntValue == 0)
                {
                    return "";
                }
                // One crore is 10000000; the quotient is a single digit and the remainder goes to
                // SevenDigit.
                int lIntVal1 = lIntValue / 10000000;
                int lIntVal2 = lIntValue % 10000000;
                if (lIntVal1 == 0)
                    return SevenDigit(lIntVal2);
                else
                    return lStrOneDigArray[lIntVal1 - 1] + " CRORE " + SevenDigit(lIntVal2);
            }
            catch
            {
                return "";
            }
        }

        private string NineDigit(int lIntValue)
        {
            try
            {
                if (lIntValue == 0)
                {
                    return "";
                }
                // Allows up to 99 crore by spelling the quotient with TwoDigit.
                int lIntVal1 = lIntValue / 10000000;
                int lIntVal2 = lIntValue % 10000000;
                if (lIntVal1 == 0)
                    return SevenDigit(lIntVal2);
                else
                    return TwoDigit(lIntVal1) + " CRORE " + SevenDigit(lIntVal2);
            }
            catch
            {
                return "";
            }
        }


        public string GetNumericWord(int lIntValue)
        {
            string lStrRetValue = string.Empty;
            try
            {
                // Zero counts as zero digits, so no switch case matches and "ZERO" is what gets
                // returned.
                if (lIntValue == 0)
                    lStrRetValue = "ZERO";

                if (IsNumeric(lIntValue))
                {
                    int lINTDivider = lIntValue;
                    int lIntNumLen = 0;

                    // Counts digits by repeated division: 4500 becomes 450, 45, 4, 0, giving
                    // length 4. Division truncates toward zero, so a negative value counts the
                    // digits of its magnitude.
                    while (lINTDivider != 0)
                    {
                        lINTDivider = lINTDivider / 10;
                        lIntNumLen++;
                    }

                    // Ten-digit values such as 1000000000 are beyond the crore helpers and give an
                    // empty string.
                    if (lIntNumLen > 9)
                        return "";
                    switch (lIntNumLen)
                    {
                        case 1:
                            return OneDigit(lIntValue);
                        case 2:
                            return TwoDigit(lIntValue);
                        case 3:
                            return ThreeDigit(lIntValue);
                        case 4:
                            return FourDigit(lIntValue);
                        case 5:
                            return FiveDigit(lIntValue);
                        case 6:
                            return SixDigit(lIntValue);
                        case 7:
                            return SevenDigit(lIntValue);
                        case 8:
                            return EightDigit(lIntValue);
                        case 9:
                            return NineDigit(lIntValue);
                    }
                }
            }
            catch
            { }
            return lStrRetValue;
        }

        public string GetNumericWord(string number)
        {
            // int.Parse sits outside any try block, so text that is not an integer raises its
            // exception to the caller.
            return GetNumericWord(int.Parse(number));
        }

        /// <summary>
        /// Formats the value as text and reports whether it parses as a double under the invariant
        /// culture. The parsed number itself is discarded.
        /// </summary>
        private bool IsNumeric(object Expression)
        {
            return Double.TryParse(Convert.ToString(Expression),
                System.Globalization.NumberStyles.Any,
                NumberFormatInfo.InvariantInfo,
                out _);
        }

    }
}
