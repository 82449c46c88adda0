/*
 * Tests the two amount-to-words converters: AmountToWords writes peso amounts with hyphenated
 * tens, and WordConverter writes whole numbers in lakh/crore groups with unhyphenated tens.
 */
using ChequePrinter.Classes;
using ChequePrinter.Services;
using static ChequePrinter.Tests.Harness;

namespace ChequePrinter.Tests;

public class WordsTests
{
    [Fact]
    public void TypedAmountShowsItsWordsUnderTheInputs()
    {
        FreshSettings();
        using var f = Window();
        Get<NumericUpDown>(f, "numAmount").Value = 1234.50m;
        Assert.Equal("ONE THOUSAND TWO HUNDRED THIRTY-FOUR PESOS AND FIFTY CENTS ONLY", Get<Label>(f, "lblWords").Text);
    }

    [Fact]
    public void PesoWordsRoundCentsDropTheSignAndSkipEmptyParts()
    {
        // The fraction .505 rounds up to 51 cents.
        Assert.Equal("ONE THOUSAND TWO HUNDRED THIRTY-FOUR PESOS AND FIFTY-ONE CENTS ONLY", AmountToWords.ToPesos(1234.505m));
        Assert.Equal("ZERO PESOS ONLY", AmountToWords.ToPesos(0m));
        Assert.Equal("ONE CENT ONLY", AmountToWords.ToPesos(0.01m));
        // A negative amount is written without its sign.
        Assert.Equal("ONE PESO ONLY", AmountToWords.ToPesos(-1m));
        // The empty thousands group is skipped, so 2,000,005 reads "TWO MILLION FIVE".
        Assert.Equal("TWO MILLION FIVE PESOS ONLY", AmountToWords.ToPesos(2_000_005m));
        Assert.Equal("NINETEEN BILLION ONE HUNDRED TWELVE PESOS AND TEN CENTS ONLY", AmountToWords.ToPesos(19_000_000_112.10m));
    }

    [Fact]
    public void NumericWordGroupsByLakhAndCrore()
    {
        // 12345678 groups as 1,23,45,678: one crore, 23 lakh, 45 thousand, 678.
        Assert.Equal("ONE CRORE TWENTY THREE LAKH FORTY FIVE THOUSAND SIX HUNDRED SEVENTY EIGHT", new WordConverter().GetNumericWord(12345678));
    }

    [Fact]
    public void NumericWordCoversEveryLengthZeroAndTheNinetiesAndStopsAtTenDigits()
    {
        var w = new WordConverter();
        Assert.Equal("ZERO", w.GetNumericWord(0));
        Assert.Equal("SEVEN", w.GetNumericWord("7"));
        Assert.Equal("NINETEEN", w.GetNumericWord(19));
        Assert.Equal("NINE HUNDRED NINETY NINE", w.GetNumericWord(999));
        Assert.Equal("FIVE THOUSAND FIVE", w.GetNumericWord(5005));
        Assert.Equal("NINE LAKH NINETY THOUSAND ONE", w.GetNumericWord(990001));
        Assert.Equal("NINETY NINE CRORE TEN LAKH TWELVE", w.GetNumericWord(991000012));
        // A ten-digit number is past the crore range and yields an empty string, not an exception.
        Assert.Equal("", w.GetNumericWord(1000000000));
        // A string with a non-digit character throws FormatException.
        Assert.Throws<FormatException>(() => w.GetNumericWord("12a"));
    }
}
