/*
 * Static helpers and extension methods: mapping 1-based product IDs to a segment and an index in
 * groups of four, turning whole lists of combo, product and transform objects on or off, updating
 * lists of entries that serve as dictionaries, formatting time values, and splitting
 * comma-separated strings. They keep no state of their own, and the list helpers change the list
 * passed in.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

public static class ToolCollection {

    /// <summary>
    /// Inverse of GetProductIDbyIndex: ID 7 in segment 1 gives 7 - 4 - 1 = 2. The method does not
    /// check that the ID belongs to the segment, so a mismatched pair gives an index outside 0 to
    /// 3.
    /// </summary>
    public static int GetProductIndexByID(int pSegment, int pID)
    {
        return pID - (pSegment * 4) - 1;
    }

    /// <summary>
    /// ID 7 gives (7-1)/4 = 1.5, which floors to segment 1, and IDs 1 to 4 give segment 0. Because
    /// of the floor, ID 0 gives -0.25, which floors to -1.
    /// </summary>
    public static int GetProductSegmentByID(int pID)
    {
        return Mathf.FloorToInt((pID-1) / 4f);
    }

    public static int GetProductIDbyIndex(int pSegment, int pIndex)
    {
        // Segment 1, index 2 gives 4 + 2 + 1 = 7, which round-trips with the two methods above.
        return (pSegment * 4) + pIndex + 1;
    }

    public static void SetCombosVisible(this PopUpProduct.SegmentItemStruct pSegment, bool pVisible)
    {
        for (int i = 0; i < pSegment.productItems.Count; i++)
        {
            for (int j = 0; j < pSegment.productItems[i].comboItems.Count; j++)
            {
                pSegment.productItems[i].comboItems[j].gameObject.SetActive(pVisible);
            }
        }
    }

    public static void SetComboVisible(this List<ComboItem> pComboItems, bool pVisible)
    {
        for (int i = 0; i < pComboItems.Count; i++)
        {
            pComboItems[i].gameObject.SetActive(pVisible);
        }
    }

    public static void SetComboHeadVisible(this List<ComboHeadLineItem> pComboItems, bool pVisible)
    {
        for (int i = 0; i < pComboItems.Count; i++)
        {
            pComboItems[i].gameObject.SetActive(pVisible);
        }
    }

    public static void SetProductVisible(this List<PopUpProduct.ProductItemStruct> pProductItems, bool pVisible)
    {
        for (int i = 0; i < pProductItems.Count; i++)
        {
            pProductItems[i].productItem.gameObject.SetActive(pVisible);
        }
    }

    public static void SetTransformVisible(this List<Transform> pTransforms, bool pVisible)
    {
        for (int i = 0; i < pTransforms.Count; i++)
        {
            pTransforms[i].gameObject.SetActive(pVisible);
        }
    }

    /// <summary>
    /// Only the first entry whose i matches is replaced with a copy holding the summed amount, and
    /// later duplicates stay as they are. If nothing matches, a new entry is appended. The ulong
    /// sum wraps on overflow in C#'s default unchecked context.
    /// </summary>
    public static void IncrementOrCreateEntry(this List<CustomerManager.CustomerProductEntry> pEntries, int pId, ulong pAmout)
    {
        for (int i = 0; i < pEntries.Count; i++)
        {
            if(pEntries[i].i == pId)
            {
                CustomerManager.CustomerProductEntry tCustomerProduct = new CustomerManager.CustomerProductEntry();
                tCustomerProduct.i = pEntries[i].i;
                tCustomerProduct.a = pEntries[i].a + pAmout;
                pEntries[i] = tCustomerProduct;
                return;
            }
        }

        CustomerManager.CustomerProductEntry tNewEntry = new CustomerManager.CustomerProductEntry();
        tNewEntry.i = pId;
        tNewEntry.a = pAmout;
        pEntries.Add(tNewEntry);
    }

    /// <summary>
    /// Appends without looking for an existing key, so one key can hold several values. That is why
    /// the lookups below match on the key and value together.
    /// </summary>
    public static void Add(this List<SaveGameManager.Mall.PseudoDictionaryEntry> dict, int pKey, int pValue)
    {
        SaveGameManager.Mall.PseudoDictionaryEntry tEntry = new SaveGameManager.Mall.PseudoDictionaryEntry();
        tEntry.key = pKey;
        tEntry.value = pValue;

        dict.Add(tEntry);
    }

    public static bool ContainsKeyValue(this List<SaveGameManager.Mall.PseudoDictionaryEntry> dict, int pKey, int pValue)
    {
        for (int i = 0; i < dict.Count; i++)
        {
            if (dict[i].key == pKey)
            {
                if (dict[i].value == pValue)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Removes every matching pair. The i-- after RemoveAt rechecks the slot the next element
    /// shifted into, so adjacent duplicates are not skipped.
    /// </summary>
    public static void RemoveKeyValue(this List<SaveGameManager.Mall.PseudoDictionaryEntry> dict, int pKey, int pValue)
    {
        for (int i = 0; i < dict.Count; i++)
        {
            if (dict[i].key == pKey)
            {
                if (dict[i].value == pValue)
                {
                    dict.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Steps are hundredths of a second. 372550 gives 1 hour, leaving 12550, then 2 minutes,
    /// leaving 550, then 5 seconds, leaving 50, so the result is "01:02:05:50h". Zero leading
    /// fields are dropped, so 550 gives "05:50s". The unit letter names the largest field shown.
    /// </summary>
    public static string StepsToTime(int pSteps, bool pIncludeUnit = true)
    {
        var tHours = Mathf.FloorToInt(pSteps / (100f * 60f * 60f));
        pSteps -= (tHours * 100 * 60 * 60);

        var tMinutes = Mathf.FloorToInt(pSteps / (100f * 60f));
        pSteps -= (tMinutes * 100 * 60);

        var tSeconds = Mathf.FloorToInt(pSteps / 100f);
        pSteps -= (tSeconds * 100);

        string tString = string.Empty;

        if (tHours > 0) tString += string.Format("{0:D2}:", tHours);

        if (tMinutes > 0 || tHours > 0) tString += string.Format("{0:D2}:", tMinutes);

        tString += string.Format("{0:D2}:", tSeconds);
        tString += string.Format("{0:D2}", pSteps);

        if (pIncludeUnit)
        {
            if (tHours > 0)
            {
                tString += "h";
            }
            else if (tMinutes > 0)
            {
                tString += "m";
            }
            else
            {
                tString += "s";
            }
        }

        return tString;
    }

    /// <summary>
    /// Zero parts are skipped when building text such as "1d 2h 3m 4s". The tests use Duration(),
    /// which is absolute, but the printed values are signed, so a negative span prints minus signs.
    /// With pSeconds false, seconds appear only when days, hours and minutes are all zero. A
    /// trailing space is trimmed, and an all-zero span gives "0s".
    /// </summary>
    public static string ToReadableString(this System.TimeSpan pSpan, bool pSeconds = true)
    {
        string formatted = string.Empty;
        if (pSeconds)
        {
            formatted = string.Format("{0}{1}{2}{3}",
                                pSpan.Duration().Days > 0 ? string.Format("{0:0}d ", pSpan.Days) : string.Empty,
                                pSpan.Duration().Hours > 0 ? string.Format("{0:0}h ", pSpan.Hours) : string.Empty,
                                pSpan.Duration().Minutes > 0 ? string.Format("{0:0}m ", pSpan.Minutes) : string.Empty,
                                pSpan.Duration().Seconds > 0 ? string.Format("{0:0}s", pSpan.Seconds) : string.Empty);
        }
        else
        {
            formatted = string.Format("{0}{1}{2}",
                                pSpan.Duration().Days > 0 ? string.Format("{0:0}d ", pSpan.Days) : string.Empty,
                                pSpan.Duration().Hours > 0 ? string.Format("{0:0}h ", pSpan.Hours) : string.Empty,
                                pSpan.Duration().Minutes > 0 ? string.Format("{0:0}m ", pSpan.Minutes) : string.Empty);
            if(string.IsNullOrEmpty(formatted))
            {
                formatted = string.Format("{0}",
                                    pSpan.Duration().Seconds > 0 ? string.Format("{0:0}s", pSpan.Seconds) : string.Empty);
            }

        }

        //remove space if last character is space
        if (formatted.EndsWith(" ")) formatted = formatted.Substring(0, formatted.Length - 1);

        if (string.IsNullOrEmpty(formatted)) formatted = "0s";

        return formatted;
    }

    public static string RemoveWhitespace(this string input)
    {
        return new string(input.ToCharArray()
            .Where(c => !System.Char.IsWhiteSpace(c))
            .ToArray());
    }

    public static string[] ConvertStringToArray(this string input)
    {
        return input.Split(',');
    }

    public static int[] ConvertStringToIntArray(this string input)
    {
        // int.Parse throws on any item that is not a number, including empty items from "1,,2" or
        // from an empty input string. It accepts spaces around each number.
        return input.Split(',').Select(int.Parse).ToArray();
    }
}
