/*
 * Checks the value types under the game: BigMoney arithmetic, comparison, parsing and display,
 * MyTimer's saved timestamps, and PolyLine's point at a share of its length. Money builds a
 * BigMoney from text. GetString gives the exact value back, while GetNumberString gives the
 * rounded display form. MyTimer keeps its start in PlayerPrefs under its name, so its test gets
 * its own data folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BaseTypesTests
{
    static BigMoney Money(string pValue)
    {
        BigMoney tMoney = new BigMoney();
        tMoney.CreateFromString(pValue);
        return tMoney;
    }

    [Fact]
    public void BigMoneyArithmetic()
    {
        BigMoney tMoney = Money("100");
        tMoney.Add(Money("30.25"));
        Assert.Equal("130.25", tMoney.GetString());
        tMoney.Sub(Money("0.25"));
        Assert.Equal("130", tMoney.GetString());

        // The round trip through 1/60 is compared in display form, not as the exact string.
        tMoney.Multiply(1d / 60d);
        tMoney.Multiply(60);
        Assert.Equal("130", tMoney.GetNumberString());

        tMoney.CreateFromString("1.5");
        tMoney.Multiply(1.25f);
        Assert.Equal("1.875", tMoney.GetString());

        // Precision past a double: 1e40 times 1e10 is 1e50, and adding 1 keeps the last digit,
        // giving 1, then 49 zeros, then 1.
        tMoney.CreateFromString("1e40");
        tMoney.Multiply(1e10);
        tMoney.Add(Money("1"));
        Assert.Equal("1" + new string('0', 49) + "1", tMoney.GetString());
    }

    [Fact]
    public void BigMoneyComparison()
    {
        Assert.True(Money("10.5").IsGreater(Money("10")));
        Assert.False(Money("10").IsGreater(Money("10")));
        Assert.True(Money("10").IsGreaterOrEqual(Money("10")));
        Assert.False(Money("9.99").IsGreaterOrEqual(Money("10")));
        // 999e57 is 0.999e60, so the comparison is decided across exponents.
        Assert.True(Money("1e60").IsGreater(Money("999e57")));
        Assert.False(Money("0").IsGreaterOrEqual(Money("1e-6")));
    }

    [Fact]
    public void BigMoneyParsingRoundTrip()
    {
        foreach (string tValue in new[] { "0", "12.5", "0.000001", "123456789012345678901234567890" })
        {
            Assert.Equal(tValue, Money(tValue).GetString());
        }
        // Exponent text is written out in full: 1.5E+40 prints as 15 followed by 39 zeros.
        Assert.Equal("15" + new string('0', 39), Money("1.5E+40").GetString());

        BigMoney tCopy = Money(Money("4711.75").GetString());
        Assert.Equal("4711.75", tCopy.GetString());
        // Letters after the digits fail parsing with a FormatException.
        Assert.Throws<FormatException>(() => Money("12abc"));
    }

    /// <summary>
    /// The short form keeps three figures with a unit (K, M, B, T, then two-letter units from aa at
    /// 1e15); the long form shows more digits. Past the last unit, as at 1e2050, both fall back to
    /// e notation.
    /// </summary>
    [Theory]
    [InlineData("999", "999", "999")]
    [InlineData("4.5", "4.50", "4.50")]
    [InlineData("1234", "1.23K", "1,234")]
    [InlineData("123456.7", "123K", "123,456.70")]
    [InlineData("12345678", "12.3M", "12.345M")]
    [InlineData("1e9", "1.00B", "1.000B")]
    [InlineData("7.5e14", "750T", "750.000T")]
    [InlineData("1.5e15", "1.50aa", "1.500aa")]
    [InlineData("2e18", "2.00ab", "2.000ab")]
    [InlineData("3e93", "3.00ba", "3.000ba")]
    [InlineData("1e2050", "1.00e2050", "1.000e2050")]
    public void BigMoneyDisplayAcrossUnits(string pValue, string pShort, string pLong)
    {
        Assert.Equal(pShort, Money(pValue).GetNumberString());
        Assert.Equal(pLong, Money(pValue).GetNumberString(false));
    }

    [Fact]
    public void MyTimerRunsRunsOutAndIsDeleted()
    {
        Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "basetypes_" + Guid.NewGuid().ToString("N"));
        Engine.Reset();

        MyTimer tTimer = new MyTimer();
        // Init sets the PlayerPrefs key and a duration of 10 minutes, as the loaded case shows;
        // nothing is loaded until SetTime or CalculateTime runs.
        tTimer.Init("research", 10);
        Assert.False(tTimer.IsLoaded);
        Assert.False(tTimer.IsLoadedAndRunning);

        tTimer.SetTime();
        Assert.True(tTimer.IsLoadedAndRunning);
        Assert.InRange(tTimer._timeLeft, 9.9, 10);

        // SetTime(true) adds a further duration to the time left, so 10 becomes 20.
        tTimer.SetTime(true);
        Assert.InRange(tTimer._timeLeft, 19.9, 20);

        MyTimer tLoaded = new MyTimer();
        tLoaded.Init("research", 10);
        // A start saved 12 minutes ago, past the 10-minute duration: the timer loads but is not
        // running, and its time left is 0.
        PlayerPrefs.SetString("research", DateTime.Now.AddMinutes(-12).ToBinary().ToString());
        tLoaded.CalculateTime();
        Assert.True(tLoaded.IsLoaded);
        Assert.False(tLoaded.IsRunning);
        Assert.InRange(tLoaded._timeSince, 11.9, 12.1);
        Assert.Equal(0, tLoaded._timeLeft);

        // Both timers share the key "research", so deleting through the second leaves the first
        // neither loaded nor running.
        tLoaded.Delete();
        Assert.False(tTimer.IsLoaded);
        Assert.False(tTimer.IsRunning);
    }

    [Fact]
    public void PolyLinePointPartWayAlongSeveralLegs()
    {
        // Legs of 3, 4 and 3 give a length of 10. Half is 5, which is 2 up the second leg at
        // (3,2); 0.9 is 9, which is 2 into the last leg at (1,4).
        PolyLine tLine = new PolyLine();
        tLine._points = new[] { new Vector3(0, 0, 0), new Vector3(3, 0, 0), new Vector3(3, 4, 0), new Vector3(0, 4, 0) };

        Vector3 tPoint = tLine.GetPointOnPathPercent(0.5f);
        Assert.Equal(3f, tPoint.x, 3);
        Assert.Equal(2f, tPoint.y, 3);

        tPoint = tLine.GetPointOnPathPercent(0.9f);
        Assert.Equal(1f, tPoint.x, 3);
        Assert.Equal(4f, tPoint.y, 3);

        Assert.Equal(0f, tLine.GetPointOnPathPercent(0).x);
        Assert.Equal(0f, tLine.GetPointOnPathPercent(1).x, 3);
    }
}
