// The game's own tutorial pages: shows texts one page at a time, then calls back.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager>
{
    public GameObject tutorialPanel;
    public TextMeshProUGUI tutorialText;

    /// <summary>
    /// One queued request: its pages, and the callback that runs after its last page.
    /// </summary>
    private class Tutorial
    {
        public string[] texts;
        public Action callBack;
    }

    /// <summary>
    /// Requests wait in order while one is shown; _page indexes the shown request's texts.
    /// </summary>
    private Queue<Tutorial> _tutorials = new Queue<Tutorial>();
    private Tutorial _current;
    private int _page;

    public override void Awake()
    {
        base.Awake();
        // The panel is hidden at start unless a tutorial was queued before Awake.
        if (_current == null)
        {
            tutorialPanel.SetActive(false);
        }
    }

    public void MakeTutorial(string[] pTexts, Action pCallBack)
    {
        Tutorial tTutorial = new Tutorial();
        // Null texts become an empty array, so ShowPage runs the callback straight away.
        tTutorial.texts = pTexts ?? new string[0];
        tTutorial.callBack = pCallBack;
        _tutorials.Enqueue(tTutorial);

        if (_current == null)
        {
            ShowNextTutorial();
        }
    }

    // Handler of the panel's next button.
    public void TutorialNext()
    {
        // Clicks while nothing is shown are ignored.
        if (_current == null)
        {
            return;
        }

        _page++;
        ShowPage();
    }

    private void ShowNextTutorial()
    {
        if (_tutorials.Count == 0)
        {
            _current = null;
            tutorialPanel.SetActive(false);
            return;
        }

        _current = _tutorials.Dequeue();
        _page = 0;
        ShowPage();
    }

    private void ShowPage()
    {
        if (_page < _current.texts.Length)
        {
            tutorialText.text = _current.texts[_page];
            tutorialPanel.SetActive(true);
            return;
        }

        // The callback is taken before ShowNextTutorial replaces _current. The next request is
        // shown or the panel hidden first, and only then does the callback run.
        Action tCallBack = _current.callBack;
        ShowNextTutorial();

        if (tCallBack != null)
        {
            tCallBack();
        }
    }
}
