/*
 * Serializable containers for tuning values: the ad provider choice with idle cash and time-warp
 * settings, coin pack amounts, coin and timing parameters, and two string lists of keys and
 * values. They hold only fields and defaults, with no logic for loading or checking them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

//PlayFab Request Headers
using PlayFab;
using PlayFab.ClientModels;

using LitJson;



/// <summary>
/// IntroManager passes adProvider to AdsManager.SetProvider, which clamps it into range and swaps 0
/// for a randomly picked provider.
/// </summary>
[Serializable]
public class BuyMoreTitleData
{
    /// <summary>
    /// 0-None
    /// 1-Unity
    /// 2-Admob
    /// </summary>
    public int adProvider = 2;

    public float idleMoneyFraction = 0.002f;
    public int idleCashMultiplier = 2;
    public int timeWarpDuration = 10;
    public int timeWarpSpeed = 2;
}

[Serializable]
public class ShopTitleData
{
    /// <summary>
    /// IntroManager copies these into the coin packs only when there are at least six entries.
    /// </summary>
    public int[] coinPackAmount;
}
//PLAYFAB CUSTOM CLASSES

[Serializable]
public class CustomData
{
    public int maxCoins;
    public int startCoins;
    public int coinsAdd;
    public int megaUpgradeWait;
    public int startCoinsBonus;
    public List<float> startTimeWanted;
    public List<float> addTimeWanted;
    public int coinCostFloorStart;
    public float coinCostFloorExp;
    public int adCoinWait;
}

[Serializable]
public class FakeTitleData
{
    public List<string> key;
    public List<string> value;
}
