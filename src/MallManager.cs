/*
 * Sets up the current mall on Awake: the 1-based currentMall picks its MallContent entry (mall 1
 * uses index 0), whose content manager, value libraries and pool prefabs are instantiated and
 * whose mall object is activated. PreparePlayFabVariables runs after those instantiations.
 */
using System;
using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// Prefab and scene references for one mall, indexed by mall number minus one.
/// </summary>
[Serializable]
public class MallContent
{
    public Transform contentManager;
    public Transform valueLibraries;
    public Transform mall;
    public Transform pool;
}

public class MallManager : Singleton<MallManager>
{
    public MallContent[] mallContent;

    void Awake()
    {
        Instantiate(mallContent[SingletonPermanent<GameManager>.Instance.currentMall-1].contentManager);
        Instantiate(mallContent[SingletonPermanent<GameManager>.Instance.currentMall-1].valueLibraries);
        Instantiate(mallContent[SingletonPermanent<GameManager>.Instance.currentMall-1].pool);        
        mallContent[SingletonPermanent<GameManager>.Instance.currentMall-1].mall.gameObject.SetActive(true);

        PreparePlayFabVariables();
    }

    void PreparePlayFabVariables()
    {
        // Without a PlayFabManager the value library keeps its own settings; otherwise the mall
        // library's coin, floor-cost and wait values are overwritten with the remote custom data.
        if (SingletonPermanent<PlayFabManager>.instance != null)
        {
            Singleton<ValueLibrary>.Instance.mallLibrary.freeMegaCoinsStart = SingletonPermanent<PlayFabManager>.Instance.customData.startCoins;
            Singleton<ValueLibrary>.Instance.mallLibrary.freeMegaCoinsStartBonus = SingletonPermanent<PlayFabManager>.Instance.customData.startCoinsBonus;
            Singleton<ValueLibrary>.Instance.mallLibrary.freeMegaCoinsAdd = SingletonPermanent<PlayFabManager>.Instance.customData.coinsAdd;
            Singleton<ValueLibrary>.Instance.mallLibrary.freeMegaCoinsMax = SingletonPermanent<PlayFabManager>.Instance.customData.maxCoins;
            Singleton<ValueLibrary>.Instance.mallLibrary.floorCoinCostStart = SingletonPermanent<PlayFabManager>.Instance.customData.coinCostFloorStart;
            Singleton<ValueLibrary>.Instance.mallLibrary.floorCoinCostExp = SingletonPermanent<PlayFabManager>.Instance.customData.coinCostFloorExp;        
            Singleton<ValueLibrary>.Instance.mallLibrary.megaUpgradeWait = SingletonPermanent<PlayFabManager>.Instance.customData.megaUpgradeWait;        
            Singleton<ValueLibrary>.Instance.mallLibrary.waitTimeMegaCoinsVideo = SingletonPermanent<PlayFabManager>.Instance.customData.adCoinWait;

            // The mall here comes from the saved "CurrentMall" key, defaulting to 1, and indexes
            // the per-mall time-wanted arrays the same 1-based way.
            int tMall = PlayerPrefs.GetInt("CurrentMall", 1);
            Singleton<ValueLibrary>.Instance.SetTimeWanted(SingletonPermanent<PlayFabManager>.Instance.customData.startTimeWanted[tMall - 1], SingletonPermanent<PlayFabManager>.Instance.customData.addTimeWanted[tMall - 1]);

            // Recalculated last so floor values reflect the overwritten parameters.
            Singleton<ValueLibrary>.Instance.CalculateAllFloors(false);
        }
    }
}
