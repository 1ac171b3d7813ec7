// Shared by the plain service stand-ins (PlayFab, AdMob): a remote service's answers, delivered on the next frame
// (Engine.OnFrame) in the order they were given; Engine.OnReset drops the ones still waiting.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class LaterAnswers
{
    private readonly List<Action> answers = new List<Action>();

    public LaterAnswers()
    {
        Engine.OnFrame += Deliver;
        Engine.OnReset += answers.Clear;
    }

    public void Add(Action pAnswer)
    {
        answers.Add(pAnswer);
    }

    // Only the answers waiting when the frame began: one given while answering comes on the next frame.
    private void Deliver()
    {
        for (int tCount = answers.Count; tCount > 0 && answers.Count > 0; tCount--)
        {
            Action tAnswer = answers[0];
            answers.RemoveAt(0);
            tAnswer();
        }
    }
}
