// The game's own money type: an amount of any size, kept to a millionth of a unit.
using System;
using System.Globalization;
using System.Numerics;
using System.Text;
using UnityEngine;

[Serializable]
public class BigMoney
{
    const int Decimals = 6;
    /// <summary>
    /// One unit is Scale (1,000,000) in Amount: 12.5 is held as 12,500,000, so anything past six
    /// decimals is lost.
    /// </summary>
    static readonly BigInteger Scale = BigInteger.Pow(10, Decimals);
    static readonly string[] Units = { "", "K", "M", "B", "T" };

    // The amount as a plain decimal number, e.g. "1234.5" (the form GetString gives and saves hold).
    [SerializeField] private string _value = "0";

    /// <summary>
    /// The cache compares string references, not contents. Any new _value string (from loading or
    /// from the setter) is parsed once. A fresh object has _parsedFrom null, so its first read
    /// parses "0".
    /// </summary>
    [NonSerialized] private string _parsedFrom;
    [NonSerialized] private BigInteger _parsed;

    // The amount in millionths of a unit.
    private BigInteger Amount
    {
        get
        {
            if (!ReferenceEquals(_parsedFrom, _value))
            {
                _parsed = Parse(_value);
                _parsedFrom = _value;
            }
            return _parsed;
        }
        set
        {
            // The saved text and the cache are set together, so the next read skips Parse.
            _value = Format(value);
            _parsed = value;
            _parsedFrom = _value;
        }
    }

    // Takes a plain decimal number ("12", "12.5", "-3", "1.5E+40"); also used to copy another BigMoney's GetString().
    public void CreateFromString(string pValue)
    {
        // Parse throws FormatException on bad text before anything is assigned, so the old amount
        // stays.
        Amount = Parse(pValue);
    }

    public string GetString()
    {
        return Format(Amount);
    }

    public void Add(BigMoney pValue)
    {
        // A null argument changes nothing; Sub does the same.
        if (pValue != null)
        {
            Amount = Amount + pValue.Amount;
        }
    }

    public void Sub(BigMoney pValue)
    {
        if (pValue != null)
        {
            Amount = Amount - pValue.Amount;
        }
    }

    // Scales by the exact value of pFactor, rounded to the nearest millionth; a factor that is not a number changes nothing.
    public void Multiply(double pFactor)
    {
        if (double.IsNaN(pFactor) || double.IsInfinity(pFactor))
        {
            return;
        }

        // The double is split into integer mantissa x 2^(exponent - 1075). For 1.5 that is 3 x
        // 2^51 x 2^-52.
        long tBits = BitConverter.DoubleToInt64Bits(pFactor);
        int tExponent = (int)((tBits >> 52) & 0x7FF);
        long tMantissa = tBits & 0xFFFFFFFFFFFFFL;

        if (tExponent == 0)
        {
            // Subnormal factors (exponent field 0) have no hidden leading bit and use exponent 1.
            tExponent = 1;
        }
        else
        {
            tMantissa |= 1L << 52;
        }
        tExponent -= 1075;

        // The work is done on the magnitude and the sign is put back at the end, so halves round
        // away from zero either way.
        BigInteger tProduct = BigInteger.Abs(Amount) * tMantissa;
        bool tNegative = (Amount.Sign < 0) != (pFactor < 0);

        if (tExponent >= 0)
        {
            tProduct <<= tExponent;
        }
        else
        {
            // Half of the dropped bits is added before the shift. For example, 1 millionth x 0.5
            // gives 1, not 0.
            tProduct = (tProduct + (BigInteger.One << (-tExponent - 1))) >> -tExponent;
        }

        Amount = tNegative ? -tProduct : tProduct;
    }

    public bool IsGreater(BigMoney pValue)
    {
        return Amount > GetAmount(pValue);
    }

    public bool IsGreaterOrEqual(BigMoney pValue)
    {
        return Amount >= GetAmount(pValue);
    }

    // Display text; below 1000 both forms give the amount, with cents when it has some: "999", "4.50".
    // pShort (top bar, floor buttons): 3 significant digits with a unit, "1.23K", "12.5M", "123B", "4.56aa".
    // Otherwise (pop-ups): exact up to a million, "12,345", then 3 decimals with the unit, "1.234M", "12.345T", "1.500ab".
    // Units: K, M, B, T, then aa, ab ... az, ba ... zz; beyond those a power of ten ("1.23e2046").
    public string GetNumberString(bool pShort = true)
    {
        // Rounds to cents, half up on the magnitude: Scale / 100 is 10,000 millionths a cent. For
        // example, 4.495 gives 450 cents, shown as "4.50".
        BigInteger tCents = BigInteger.Divide(BigInteger.Abs(Amount) + Scale / 200, Scale / 100);
        // An amount that rounds to 0.00 shows no "-".
        string tSign = Amount.Sign < 0 && !tCents.IsZero ? "-" : "";
        BigInteger tWhole = tCents / 100;

        if (tWhole < 1000 || (!pShort && tWhole < 1000000))
        {
            string tText = tWhole.ToString("N0", CultureInfo.InvariantCulture);

            if (!(tCents % 100).IsZero)
            {
                tText += "." + ((int)(tCents % 100)).ToString("00", CultureInfo.InvariantCulture);
            }
            return tSign + tText;
        }

        string tDigits = tWhole.ToString(CultureInfo.InvariantCulture);
        // The unit index comes from groups of three digits. For 12,345,678 (8 digits): group 2 is
        // "M" and 2 leading digits give "12.3M", or "12.345M" in the long form. Later digits are
        // cut, not rounded.
        int tGroup = (tDigits.Length - 1) / 3;
        int tLead = tDigits.Length - tGroup * 3;
        string tUnit = GetUnit(tGroup);

        if (tUnit == null)
        {
            // Past the last two-letter unit, one leading digit is kept and the exponent is the
            // digit count less one.
            tLead = 1;
            tUnit = "e" + (tDigits.Length - 1);
        }

        string tFraction = tDigits.Substring(tLead, pShort ? 3 - tLead : 3);

        return tSign + tDigits.Substring(0, tLead) + (tFraction.Length > 0 ? "." + tFraction : "") + tUnit;
    }

    static string GetUnit(int pGroup)
    {
        if (pGroup < Units.Length)
        {
            return Units[pGroup];
        }

        // Group 5 is "aa" and group 31 is "ba". There are 676 two-letter units, so group 681 and
        // up gets null.
        int tIndex = pGroup - Units.Length;

        if (tIndex >= 26 * 26)
        {
            return null;
        }
        return new string(new char[] { (char)('a' + tIndex / 26), (char)('a' + tIndex % 26) });
    }

    static BigInteger GetAmount(BigMoney pValue)
    {
        // A null argument compares as zero.
        return pValue == null ? BigInteger.Zero : pValue.Amount;
    }

    static BigInteger Parse(string pValue)
    {
        // Null, empty or blank text is zero and does not throw.
        if (string.IsNullOrWhiteSpace(pValue))
        {
            return BigInteger.Zero;
        }

        string tText = pValue.Trim();
        bool tNegative = tText.StartsWith("-");
        if (tNegative || tText.StartsWith("+"))
        {
            tText = tText.Substring(1);
        }

        int tExponent = 0;
        // A non-integer exponent throws, as do an empty mantissa and any character other than a
        // digit (a second point or a sign inside, for example).
        int tE = tText.IndexOfAny(new char[] { 'e', 'E' });
        if (tE >= 0)
        {
            if (!int.TryParse(tText.Substring(tE + 1), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out tExponent))
            {
                throw new FormatException("BigMoney: not a number: " + pValue);
            }
            tText = tText.Substring(0, tE);
        }

        int tPoint = tText.IndexOf('.');
        if (tPoint >= 0)
        {
            // The point moves the exponent down by the number of decimals. "12.5" becomes 125 with
            // exponent -1.
            tExponent -= tText.Length - tPoint - 1;
            tText = tText.Remove(tPoint, 1);
        }

        if (tText.Length == 0)
        {
            throw new FormatException("BigMoney: not a number: " + pValue);
        }
        foreach (char c in tText)
        {
            if (c < '0' || c > '9')
            {
                throw new FormatException("BigMoney: not a number: " + pValue);
            }
        }

        BigInteger tAmount = BigInteger.Parse(tText, CultureInfo.InvariantCulture);
        tExponent += Decimals;

        if (tExponent >= 0)
        {
            tAmount *= BigInteger.Pow(10, tExponent);
        }
        else
        {
            // Digits past the sixth decimal are cut toward zero: "1.2345678" gives 1,234,567.
            tAmount /= BigInteger.Pow(10, -tExponent);
        }

        return tNegative ? -tAmount : tAmount;
    }

    static string Format(BigInteger pAmount)
    {
        BigInteger tFraction;
        BigInteger tWhole = BigInteger.DivRem(BigInteger.Abs(pAmount), Scale, out tFraction);
        StringBuilder tText = new StringBuilder();

        if (pAmount.Sign < 0)
        {
            tText.Append('-');
        }
        tText.Append(tWhole.ToString(CultureInfo.InvariantCulture));

        if (!tFraction.IsZero)
        {
            // The fraction is padded to six digits and trailing zeros are dropped: 50,000
            // millionths gives "0.05". Whole amounts get no point.
            tText.Append('.').Append(tFraction.ToString(CultureInfo.InvariantCulture).PadLeft(Decimals, '0').TrimEnd('0'));
        }
        return tText.ToString();
    }
}
