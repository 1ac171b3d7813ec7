// The start: the player's commands (one a line), run against the live scene; each returns what it prints.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Parses one command line, dispatches on its first word and returns the text to print. Click, Drag
/// and Show drive the live scene through Engine, and they describe objects by paths built from
/// NameOf.
/// </summary>
public static class Commands
{
    /// <summary>
    /// RunCommand returns this for any unknown first word, so a mistyped command shows the list.
    /// </summary>
    public const string Help = "commands: wait S | click NAME [N] | key escape | drag DY | focus off|on | show [NAME] | quit";

    // Whether the stand-ins' lines (ads, store, push notices, share, sounds, the game's log) print during a
    // player's action (click, key, focus); they stay quiet while time runs (wait, drag). Debug.Quiet is restored.
    public static bool LoudActions = true;

    /// <summary>
    /// The previous Debug.Quiet is saved first and restored in finally, so neither a Loud() call
    /// inside a command nor an exception thrown by it leaves the log switched on for the commands
    /// that follow.
    /// </summary>
    public static string Run(string pLine)
    {
        bool tQuiet = Debug.Quiet;
        try
        {
            return RunCommand(pLine);
        }
        finally
        {
            Debug.Quiet = tQuiet;
        }
    }

    /// <summary>
    /// Unmutes the log for the current command only, and only when LoudActions is set; Run puts the
    /// saved value back afterwards. Click, key, focus and quit call it; wait, drag and show do not.
    /// </summary>
    static void Loud()
    {
        if (LoudActions)
        {
            Debug.Quiet = false;
        }
    }

    static string RunCommand(string pLine)
    {
        // Null input becomes empty. Splitting on spaces and tabs with RemoveEmptyEntries turns "
        // click   Shop 2 " into ["click","Shop","2"], and a blank line yields no words, so it
        // prints nothing.
        string[] tWords = (pLine ?? "").Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (tWords.Length == 0)
        {
            return "";
        }
        // Only the second word is read as the argument; further words are ignored, except the
        // index that click takes.
        string tArgument = tWords.Length > 1 ? tWords[1] : null;
        float tNumber;
        // The verb is matched without regard to case, but arguments keep their case: names are
        // compared exactly, and focus needs a lowercase "off" or "on".
        switch (tWords[0].ToLowerInvariant())
        {
            case "wait":
                // Invariant culture makes "0.5" parse the same in every locale. Negative values
                // are rejected and zero is accepted; the reply echoes the argument as typed, not
                // the parsed number.
                if (tArgument == null || !float.TryParse(tArgument, NumberStyles.Float, CultureInfo.InvariantCulture, out tNumber) || tNumber < 0)
                {
                    return "usage: wait S (seconds of game time)";
                }
                Engine.Run(tNumber);
                return "waited " + tArgument + " s";
            case "click":
                if (tArgument == null)
                {
                    return "usage: click NAME [N]";
                }
                // N counts from 1 and defaults to the first match, so "click Close 2" picks the
                // second matching button in scene order.
                int tIndex = 1;
                if (tWords.Length > 2 && (!int.TryParse(tWords[2], out tIndex) || tIndex < 1))
                {
                    return "usage: click NAME [N] (N from 1)";
                }
                // Loud is called only after the arguments are checked, so a usage error leaves the
                // log quiet.
                Loud();
                return Click(tArgument, tIndex);
            case "key":
                if (tArgument == null || tArgument.ToLowerInvariant() != "escape")
                {
                    return "usage: key escape";
                }
                Loud();
                // A single Engine.Frame follows, so the scene runs once with the key pressed
                // before the reply is returned.
                Engine.PressKey(KeyCode.Escape);
                Engine.Frame();
                return "pressed escape";
            case "drag":
                // Negative and zero offsets are accepted; the sign gives the direction.
                if (tArgument == null || !float.TryParse(tArgument, NumberStyles.Float, CultureInfo.InvariantCulture, out tNumber))
                {
                    return "usage: drag DY (pixels)";
                }
                return Drag(tNumber);
            case "focus":
                if (tArgument != "off" && tArgument != "on")
                {
                    return "usage: focus off|on";
                }
                Loud();
                // Any other value, including "On" or a missing argument, has already returned the
                // usage text above.
                Engine.SetFocus(tArgument == "on");
                Engine.Frame();
                return "focus " + tArgument;
            case "show":
                return Show(tArgument);
            case "quit":
                Loud();
                Application.Quit();
                return "bye";
            default:
                return Help;
        }
    }

    static string Click(string pName, int pIndex)
    {
        // Candidates are the active, interactable, uncovered buttons in Engine.LiveObjects order,
        // filtered by name. Skip(pIndex - 1) picks the Nth, and FirstOrDefault gives null when
        // fewer match: three "Close" buttons with N=4 give "no button Close 4".
        Button tButton = FindButtons(null).Where(pButton => Matches(pButton.gameObject, pName)).Skip(pIndex - 1).FirstOrDefault();
        if (tButton == null)
        {
            return "no button " + pName + (pIndex > 1 ? " " + pIndex : "");
        }
        // The path is read before the click, because the handler may deactivate or destroy the
        // button's object.
        string tPath = PathOf(tButton.gameObject);
        // Invoke calls the listeners directly without a pointer event; FindButtons has already
        // applied the interactable and cover checks.
        tButton.onClick.Invoke();
        Engine.Frame();
        return "clicked " + tPath;
    }

    static string Drag(float pDeltaY)
    {
        // Passing false skips inactive objects, so only an active GuiManager can be dragged;
        // without one, or without a main camera, nothing is sent.
        GuiManager tGui = UnityEngine.Object.FindObjectOfType<GuiManager>(false);
        if (tGui == null || Camera.main == null)
        {
            return "nothing to drag here";
        }
        float tBefore = Camera.main.transform.localPosition.y;
        const int tSteps = 5;
        // The drag starts at the screen centre and moves only vertically, split into five equal
        // steps with a frame before each. DY=-500 on a 1920-pixel screen gives 960, 860, 760, 660,
        // 560, 460.
        float tY = Screen.height / 2f;
        tGui.OnBeginDrag(new PointerEventData { position = new Vector2(Screen.width / 2f, tY) });
        for (int i = 1; i <= tSteps; i++)
        {
            Engine.Frame();
            tY += pDeltaY / tSteps;
            tGui.OnDrag(new PointerEventData { position = new Vector2(Screen.width / 2f, tY) });
        }
        Engine.Frame();
        tGui.OnEndDrag(new PointerEventData { position = new Vector2(Screen.width / 2f, tY) });
        // The camera is read again only after one more second of game time, so the reported y
        // includes what happens after the release.
        Engine.Run(1f);
        return string.Format(CultureInfo.InvariantCulture, "dragged {0}: camera y {1:0.##} -> {2:0.##}", pDeltaY, tBefore, Camera.main.transform.localPosition.y);
    }

    static string Show(string pName)
    {
        List<GameObject> tRoots = new List<GameObject>();
        // Only objects active through their whole parent chain take part.
        List<GameObject> tLive = Engine.LiveObjects.Where(IsActive).ToList();
        // With no name, every active scene root is a root. With a name, every active object that
        // matches becomes a root, which can be several.
        if (pName == null)
        {
            tRoots.AddRange(tLive.Where(pObject => pObject.transform.parent == null));
        }
        else
        {
            tRoots.AddRange(tLive.Where(pObject => Matches(pObject, pName)));
            if (tRoots.Count == 0)
            {
                return "nothing active named " + pName;
            }
        }

        StringBuilder tOut = new StringBuilder();
        List<string> tButtons = new List<string>();
        // An object that appears twice in the live list is printed once.
        HashSet<GameObject> tSeen = new HashSet<GameObject>();
        foreach (GameObject tObject in tLive)
        {
            // An object counts when it, or any of its ancestors, is one of the roots; output
            // follows the live list's order.
            if (!tRoots.Any(pRoot => IsUnder(tObject, pRoot)) || !tSeen.Add(tObject))
            {
                continue;
            }
            string tText = TextOf(tObject);
            if (!string.IsNullOrEmpty(tText))
            {
                tOut.Append(PathOf(tObject)).Append(": ").Append(tText).Append('\n');
            }
            Button tButton = tObject.GetComponent<Button>();
            // This is the same filter FindButtons uses, so every listed name can be clicked.
            if (tButton != null && tButton.interactable && !Covered(tObject))
            {
                tButtons.Add(NameOf(tObject));
            }
        }
        // Equal names collapse in first-seen order: three "Buy" buttons give "Buy x3", reachable
        // as "click Buy 1" to "click Buy 3".
        List<string> tNames = new List<string>();
        foreach (string tButtonName in tButtons.Distinct())
        {
            int tCount = tButtons.Count(pItem => pItem == tButtonName);
            tNames.Add(tCount > 1 ? tButtonName + " x" + tCount : tButtonName);
        }
        // The buttons line is always appended, even when no button qualifies.
        tOut.Append("buttons: ").Append(string.Join(", ", tNames));
        return tOut.ToString();
    }

    // Every active-in-hierarchy, interactable Button under pRoot (the whole scene if null), in scene order.
    static IEnumerable<Button> FindButtons(GameObject pRoot)
    {
        foreach (GameObject tObject in Engine.LiveObjects)
        {
            if (!IsActive(tObject) || (pRoot != null && !IsUnder(tObject, pRoot)))
            {
                continue;
            }
            Button tButton = tObject.GetComponent<Button>();
            if (tButton != null && tButton.interactable && !Covered(tObject))
            {
                yield return tButton;
            }
        }
    }

    // Whether an active cover (a lock or a disabled state drawn on top) lies over the object: Unity's raycast stops there.
    static bool Covered(GameObject pObject)
    {
        // Walks up from the object, checking each level's other siblings for an active
        // RaycastCover. Siblings of the topmost object are never checked, because the loop stops
        // once a transform has no parent.
        for (Transform tTransform = pObject.transform; tTransform.parent != null; tTransform = tTransform.parent)
        {
            foreach (Transform tSibling in tTransform.parent)
            {
                if (tSibling != tTransform && tSibling.gameObject.activeSelf && tSibling.GetComponent<RaycastCover>() != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    static string TextOf(GameObject pObject)
    {
        // TMP text is tried before the legacy Text; an object with neither returns null, and Show
        // then skips it.
        TMP_Text tTmp = pObject.GetComponent<TMP_Text>();
        if (tTmp != null)
        {
            return Plain(tTmp.text);
        }
        Text tText = pObject.GetComponent<Text>();
        return tText != null ? Plain(tText.text) : null;
    }

    // The text as the screen shows it: the cash and mega coin icons as $ and MC, line breaks as " / ", other tags dropped.
    static string Plain(string pText)
    {
        if (pText == null)
        {
            return null;
        }
        // Order matters: sprites and <br> are replaced before the generic tag strip, which would
        // otherwise delete them. "<sprite=0>1.5K<br><b>x2</b>" becomes "$1.5K / x2".
        string tText = pText.Replace("<sprite=0>", "$").Replace("<sprite=1>", "MC ").Replace("<br>", "\n");
        tText = Regex.Replace(tText, "<[^>]*>", "");
        // A break and the whitespace around it, including several breaks in a row, collapse into
        // one " / ".
        tText = Regex.Replace(tText, @"\s*\n\s*", " / ");
        return tText.Trim();
    }

    static bool IsActive(GameObject pObject)
    {
        // False when the object or any ancestor has activeSelf off.
        for (Transform tTransform = pObject.transform; tTransform != null; tTransform = tTransform.parent)
        {
            if (!tTransform.gameObject.activeSelf)
            {
                return false;
            }
        }
        return true;
    }

    static bool IsUnder(GameObject pObject, GameObject pRoot)
    {
        // Also true when pObject is pRoot itself.
        for (Transform tTransform = pObject.transform; tTransform != null; tTransform = tTransform.parent)
        {
            if (tTransform.gameObject == pRoot)
            {
                return true;
            }
        }
        return false;
    }

    // NAME is an object's name or the end of its path ("PopUpShop/Close"); a copy's "(Clone)" does not count.
    static bool Matches(GameObject pObject, string pName)
    {
        string tPath = PathOf(pObject);
        // The comparisons are exact and case-sensitive. The "/" prefix keeps "Close" from matching
        // "ButtonClose", while "PopUpShop/Close" matches "Canvas/PopUpShop/Close".
        return NameOf(pObject) == pName || tPath == pName || tPath.EndsWith("/" + pName, StringComparison.Ordinal);
    }

    static string NameOf(GameObject pObject)
    {
        // Removes every "(Clone)" in the name, so a copy of a copy loses both.
        return pObject.name.Replace("(Clone)", "");
    }

    static string PathOf(GameObject pObject)
    {
        string tPath = NameOf(pObject);
        // Each ancestor's name is also stripped of "(Clone)" as the path grows toward the root.
        for (Transform tParent = pObject.transform.parent; tParent != null; tParent = tParent.parent)
        {
            tPath = NameOf(tParent.gameObject) + "/" + tPath;
        }
        return tPath;
    }
}
