// The game's own timer: a named real-time countdown in minutes, its start kept in PlayerPrefs.
using System;
using UnityEngine;

public class MyTimer
{
    /// <summary>
    /// All three values are in minutes.
    /// </summary>
    public double _timeLeft;
    public double _timeSince;
    public double _duration;

    private string _name;

    public bool IsLoaded
    {
        // A timer counts as loaded only while its PlayerPrefs key exists; Delete removes the key.
        get { return _name != null && PlayerPrefs.HasKey(_name); }
    }

    public bool IsRunning
    {
        get
        {
            // Every read recomputes from the clock.
            CalculateTime();
            return _timeLeft > 0;
        }
    }

    public bool IsLoadedAndRunning
    {
        get { return IsLoaded && IsRunning; }
    }

    public void Init(string pName, double pDurationMinutes)
    {
        _name = pName;
        _duration = pDurationMinutes;
        CalculateTime();
    }

    // Starts the timer now; pAdd: a timer still running keeps its time left and gets the whole duration on top (booster bought again).
    public void SetTime(bool pAdd = false)
    {
        DateTime tStart = DateTime.Now;

        if (pAdd && IsLoadedAndRunning)
        {
            // The start is moved into the future by the time left. With 10 of 30 minutes left, the
            // start is now + 10, giving 40 minutes left.
            tStart = tStart.AddMinutes(_timeLeft);
        }

        // The start is stored as the decimal text of DateTime.ToBinary, which keeps the local kind
        // for FromBinary.
        PlayerPrefs.SetString(_name, tStart.ToBinary().ToString());
        CalculateTime();
    }

    public void CalculateTime()
    {
        long tBinary;

        // A missing or unreadable key counts as stopped, with no time passed.
        if (!IsLoaded || !long.TryParse(PlayerPrefs.GetString(_name), out tBinary))
        {
            _timeSince = 0;
            _timeLeft = 0;
            return;
        }

        _timeSince = DateTime.Now.Subtract(DateTime.FromBinary(tBinary)).TotalMinutes;
        // _timeLeft never goes below 0. _timeSince is negative while an added start lies in the
        // future.
        _timeLeft = Math.Max(0, _duration - _timeSince);
    }

    public void Delete()
    {
        if (_name != null)
        {
            PlayerPrefs.DeleteKey(_name);
        }
        _timeSince = 0;
        _timeLeft = 0;
    }
}
