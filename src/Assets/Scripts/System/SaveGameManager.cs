/*
 * Saves and restores per-mall game state, settings and reward/booster timestamps in PlayerPrefs,
 * and estimates a per-floor snapshot from the loaded mall. Saving first copies live FloorManager
 * data into the Mall struct, then writes it as JSON under "Mall" plus GameManager's mall string;
 * loading reverses this and falls back to defaults when a key is absent. Timestamps are stored as
 * DateTime.ToBinary strings and read back with Convert.ToInt64 and DateTime.FromBinary, so each
 * Load* method should run before its Calculate* partner, which measures minutes elapsed and
 * minutes left against DateTime.Now. Prestige values are indexed by currentMall - 1.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System;

public class SaveGameManager : Singleton<SaveGameManager> {

    public BigMoney[] unlockMallCost;

    [Header ("NEW MALL")]
    public int mallAvailableAfterFloor = 6;

    public Mall mall;
    public GeneralSettings generalSettings;
    public UnlockedMalls unlockedMalls;
    /// <summary>
    /// Set outside this class; SaveGame subtracts it from the current time to get the session
    /// length.
    /// </summary>
    public DateTime gameStarted;
    public DateTime lastTime;
    /// <summary>
    /// Set by CalculateIdleTime: time since the last SaveGame for the current mall, or about zero
    /// if none was stored.
    /// </summary>
    public TimeSpan idleTime;
    /// <summary>
    /// Set by CalculateIdleBonusTime; it keeps its previous value when no booster was ever saved.
    /// </summary>
    public double idleBonusMinutes;
    public DateTime timeWarpTime;
    public DateTime megaCoinsTime;
    public DateTime megaCoinsTimeFree;
    public double minutesSinceTimeWarp;
    public double minutesSinceMegaCoins;
    public double minutesSinceMegaCoinsFree;
    /// <summary>
    /// The "left" values are computed by the Calculate* methods and go negative once the duration
    /// or wait has passed.
    /// </summary>
    public double timeWarpLeft;
    public double megaCoinsLeft;
    public double megaCoinsLeftFree;


    /// <summary>
    /// Rebuilt by CalculateFloors with one entry per mall floor, in the same order as
    /// mall.allFloors.
    /// </summary>
    public List<FakeFloor> allFakeFloors;

    public BoosterTime boosterTime;
    public MyTimer spinnerTimer;
    public MyTimer elevatorBurnTimer;
    /// <summary>
    /// Defaults to true; LoadSettings overwrites all three flags from PlayerPrefs.
    /// </summary>
    public bool soundEnabled = true;
    public bool musicEnabled = true;
    public bool notificationsEnabled = true;


    /// <summary>
    /// Creates new timers on every call. The spinner duration comes from the mall library, and a
    /// fixed 2 is passed for the elevator burn timer.
    /// </summary>
    public void InitTimers() {
        spinnerTimer = new MyTimer();
        spinnerTimer.Init("signSpinner", Singleton<ValueLibrary>.Instance.mallLibrary.signSpinnerDuration);

        elevatorBurnTimer = new MyTimer();
        elevatorBurnTimer.Init("elevatorBurn", 2);
    }


    /// <summary>
    /// Estimates each floor's state from the saved mall and FloorManager timings. FloorManager
    /// durations are divided by 100 throughout, and the stored interval values are multiplied back
    /// by 100. Floors are processed from index 0 upward because they share the elevator capacity
    /// and the customer interval.
    /// </summary>
    public void CalculateFloors() {

        allFakeFloors = new List<FakeFloor>();

        int floorCount = Singleton<SaveGameManager>.Instance.mall.allFloors.Count;

        // One ascent plus one descent per floor. Example: 5 floors, ascent 100, descent 80 gives
        // (500 + 400) / 100 = 9.
        float roundTrip = (floorCount * Singleton<FloorManager>.Instance.elevatorAscentDuration + floorCount * Singleton<FloorManager>.Instance.elevatorDescentDuration) / 100f;

        float customerInterval = Singleton<FloorManager>.Instance.newCustomerInterval / 100f;

        // The capacity starts at the elevator level and is used up floor by floor, so lower
        // indices claim it first.
        int totalElevatorCap = Singleton<SaveGameManager>.Instance.mall.elevatorLevel;

        for (int i = 0; i < Singleton<SaveGameManager>.Instance.mall.allFloors.Count; i++) {

            int stock = Singleton<SaveGameManager>.Instance.mall.allFloors[i].stockLevel;

            // The product index is shifted down by one before it is passed to GetCashierTime.
            int productNumber = ToolCollection.GetProductIDbyIndex(Singleton<SaveGameManager>.Instance.mall.allFloors[i].segmentID, Singleton<SaveGameManager>.Instance.mall.allFloors[i].productID) - 1;
            // This is the round trip minus the ascent to floor i + 1. Example: roundTrip 9, ascent
            // 100, i = 0 gives 9 - 1 = 8, which is about 0.89 of the trip.
            float timeToShelf = roundTrip - ((i + 1) * Singleton<FloorManager>.Instance.elevatorAscentDuration / 100f);
            float timeToShelfPercent = timeToShelf / roundTrip;

            float netCashDuration = Singleton<ValueLibrary>.Instance.GetCashierTime(Singleton<SaveGameManager>.Instance.mall.allFloors[i].cashierLevel, productNumber);
            float cashDuration = (netCashDuration + Singleton<FloorManager>.Instance.handOutProductTime + Singleton<FloorManager>.Instance.queueMoveTime) / 100f;

            // A cashier cycle lasts as long as the slower of serving one customer or waiting for
            // the next arrival.
            float cashierCycle = Mathf.Max(cashDuration, customerInterval);

            // This is the number of cashier cycles that fit into one elevator round trip.
            float stockResetCycle = roundTrip / cashierCycle;

            float stockDuration = cashierCycle * stock;

            // This is the time left in the trip after the stock sells out, never below zero.
            // Example: cycle 2 and stock 3 give a stockDuration of 6; with roundTrip 9,
            // timeToOrder is 3, the zone is 6 and the percent is about 0.67.
            float timeToOrder = Mathf.Max(roundTrip - stockDuration, 0);

            float missingProductZone = roundTrip - timeToOrder;

            float missingProductZonePercent = missingProductZone / roundTrip;

            float customerRestockCycle = roundTrip / customerInterval;

            float remainingCustomers = 0;

            // With noCapacity set, the elevator capacity is left out of the minimum, so it never
            // limits a floor.
            if (SingletonPermanent<GameManager>.Instance.noCapacity) {
                // The smallest of stock, cycles per trip and arrivals per trip. Example: stock 3,
                // 4.5 cycles and 9 arrivals (interval 1) give 3.
                remainingCustomers = Mathf.Min(new float[] { stock, stockResetCycle, customerRestockCycle });
            }
            else {
                remainingCustomers = Mathf.Min(new float[] { stock, stockResetCycle, customerRestockCycle, totalElevatorCap });
            }

            // This clamp keeps a negative operand from producing a negative count, which would
            // otherwise add back to the remaining capacity.
            if (remainingCustomers < 0) {
                remainingCustomers = 0;
            }

            // Only whole customers are deducted from the capacity, so the fractional part is not
            // deducted.
            totalElevatorCap -= Mathf.FloorToInt(remainingCustomers);

            float limitShelfTime = 1.5f;

            // This counts customers arriving while the remaining ones are served, minus those
            // served. Example: remaining 3, cashDuration 2 and interval 1 give 6 - 3 = 3, and then
            // limitCustomers = 3 - 1.5 = 1.5.
            float missingProductTimeCustomers = (remainingCustomers * cashDuration) / customerInterval - remainingCustomers;


            float limitCustomers = missingProductTimeCustomers - ((3 - limitShelfTime));// max angry customers

            float limitCustomersAbs = limitCustomers;

            // These are arrivals per trip beyond the served customers, never below zero. Example:
            // 9 - 3 = 6.
            float noProduktReachedCustomers = Mathf.Max(customerRestockCycle - remainingCustomers, 0);

            float angryNoProduct = 0;

            // Customers count as angry for lack of product only when more cycles fit into a trip
            // than there are items in stock. Example: 4.5 > 3, so the value is 6.
            if (stockResetCycle > stock) {
                angryNoProduct = noProduktReachedCustomers;
            }
            else {
                angryNoProduct = 0;
            }


            // When no customers are angry for lack of product, angryqueue takes the
            // unserved-arrival count instead of the queue estimate.
            if (angryNoProduct == 0) {
                limitCustomers = noProduktReachedCustomers;
            }

            float cusToElevator = (i + 2) * Singleton<FloorManager>.Instance.customerAscentDuration / 100f;

            float customersInElevator = Mathf.Min(noProduktReachedCustomers * (cusToElevator / roundTrip), noProduktReachedCustomers);

            // The result is clamped at zero; usedQueue then floors it and caps it at 3.
            float queueStartTime = Mathf.Max(Mathf.Min(limitCustomersAbs + 3, 3) - (roundTrip - remainingCustomers * cashDuration) / (Singleton<FloorManager>.Instance.queueMoveTime / 100f + Singleton<FloorManager>.Instance.angryCustomerTime), 0);
            float intakeCustomers = Mathf.Min(remainingCustomers * (Singleton<FloorManager>.Instance.customerAscentDuration / 100f) / roundTrip, remainingCustomers);
            int usedQueue = Mathf.Min(Mathf.FloorToInt(queueStartTime), 3);
            // From here on customerInterval holds this floor's cycle divided by its zone percent,
            // so each later floor uses that value instead of FloorManager's interval. Example: 2 /
            // 0.67 gives about 3.
            customerInterval = cashierCycle / missingProductZonePercent;

            FakeFloor newFakeFloor = new FakeFloor();

            newFakeFloor.minSizeStockCustomer = remainingCustomers;

            // Once the capacity is used up (zero or below after this floor's deduction), the shelf
            // is shown empty. Otherwise the stock is reduced by the customers expected before
            // delivery, rounded up.
            if (totalElevatorCap <= 0) {
                newFakeFloor.stockFill = 0;
            }
            else {
                newFakeFloor.stockFill = stock - Mathf.CeilToInt(remainingCustomers * timeToShelfPercent);
            }

            newFakeFloor.queueLength = usedQueue;
            newFakeFloor.angrycustomers = noProduktReachedCustomers;
            newFakeFloor.angryqueue = limitCustomers;
            newFakeFloor.angrynoproduct = angryNoProduct;
            newFakeFloor.realCashDuration = cashierCycle;
            newFakeFloor.netCashDuration = netCashDuration;
            newFakeFloor.stockLevel = Singleton<SaveGameManager>.Instance.mall.allFloors[i].stockLevel;
            newFakeFloor.cashierLevel = Singleton<SaveGameManager>.Instance.mall.allFloors[i].cashierLevel;
            // These values are converted back to FloorManager's undivided units and rounded.
            newFakeFloor.elevatorInterval = Mathf.RoundToInt(roundTrip * 100);
            newFakeFloor.timeSinceRestock = Mathf.RoundToInt(timeToShelf * 100);
            newFakeFloor.productLevel = Singleton<SaveGameManager>.Instance.mall.allFloors[i].productLevel;

            // Only the stored copies are clamped to the maximum levels; the calculation above used
            // the raw stock level.
            if (newFakeFloor.cashierLevel > Singleton<FloorManager>.Instance.maxCashierLevels) {
                newFakeFloor.cashierLevel = Singleton<FloorManager>.Instance.maxCashierLevels;
            }

            if (newFakeFloor.stockLevel > Singleton<FloorManager>.Instance.maxShelfLevels) {
                newFakeFloor.stockLevel = Singleton<FloorManager>.Instance.maxShelfLevels;
            }

            // comboMultiplier is not set here and keeps its default of 0.
            newFakeFloor.randomCashStart = 0;

            allFakeFloors.Add(newFakeFloor);

        }
    }

    /// <summary>
    /// Holds the settings shared by all malls, saved under "GeneralSettings". prestige has one
    /// counter per mall, and LoadMall resets it to three zeros when it has fewer than three
    /// entries.
    /// </summary>
    [Serializable]
    public struct GeneralSettings {
        public int megaCash;
        public List<int> prestige;
    }

    /// <summary>
    /// Holds one mall's saved state, serialized with JsonUtility. currentMoney is the text form
    /// produced by FloorManager's money value.
    /// </summary>
    [Serializable]
    public struct Mall {
        public List<Floor> allFloors;
        /// <summary>
        /// Unlocked products are kept as a list of key/value pairs, a form that JsonUtility can
        /// serialize.
        /// </summary>
        public List<PseudoDictionaryEntry> productsUnlocked;
        public List<int> customersUnlocked;
        public string currentMoney;
        public int elevatorLevel;

        [Serializable]
        public struct Floor {
            /// <summary>
            /// The floor number is the floor's index in FloorManager.allFloors at save time.
            /// </summary>
            public int floorNumber;
            public int productID;
            public int segmentID;
            public int cashierLevel;
            public int stockLevel;
            public int productLevel;
        }

        [Serializable]
        public struct PseudoDictionaryEntry {
            public int key;
            public int value;
        }
    }

   /// <summary>
   /// Lists the numbers of the unlocked malls; LoadUnlocked starts it with mall 1 when nothing is
   /// saved.
   /// </summary>
   [Serializable]
    public struct UnlockedMalls {
        public List<int> malls;
    }

    /// <summary>
    /// Holds one floor's estimated state as produced by CalculateFloors.
    /// </summary>
    [Serializable]
    public struct FakeFloor {
        public int elevatorInterval;
        public int timeSinceRestock;
        public float stockFill;
        public float minSizeStockCustomer;
        public int stockLevel;
        public int cashierLevel;
        public int comboMultiplier;
        public float realCashDuration;
        public float netCashDuration;
        public int productLevel;
        public int queueLength;
        public float angrycustomers;
        public float angryqueue;
        public float angrynoproduct;
        public int randomCashStart;
    }

    /// <summary>
    /// Only the current mall is serialized; settings and unlocked malls are stored under their own
    /// keys.
    /// </summary>
    public string GetJson() {
        return JsonUtility.ToJson(mall);
    }

    public void SaveMall() {

        // GetMallData must run first so the JSON reflects the live FloorManager state rather than
        // the last loaded one.
        GetMallData();
        SaveUnlockedMalls();
        PlayerPrefs.SetString("Mall" + SingletonPermanent<GameManager>.Instance.GetMallString(), GetJson());

        SaveGeneralSettings();

    }

    public void SaveGeneralSettings() {
        PlayerPrefs.SetString("GeneralSettings", JsonUtility.ToJson(generalSettings));
    }

    public void SaveUnlockedMalls() {
        PlayerPrefs.SetString("MallsUnlocked", JsonUtility.ToJson(unlockedMalls));
    }

    /// <summary>
    /// The flags are saved with bool.ToString, which bool.Parse reads without regard to case;
    /// missing keys default to "true", and any other stored text makes Parse throw. Only sound and
    /// music are applied to MasterAudio here; notificationsEnabled is only read.
    /// </summary>
    public void LoadSettings() {
        soundEnabled = bool.Parse(PlayerPrefs.GetString("Sound", "true"));
        musicEnabled = bool.Parse(PlayerPrefs.GetString("Music", "true"));
        notificationsEnabled = bool.Parse(PlayerPrefs.GetString("Notifications", "true"));

        if (soundEnabled) {
            DarkTonic.MasterAudio.MasterAudio.UnmuteBus("SFX", true);
        }
        else {
            DarkTonic.MasterAudio.MasterAudio.MuteBus("SFX");
        }

        if (musicEnabled) {
            DarkTonic.MasterAudio.MasterAudio.UnmutePlaylist();
        }
        else {
            DarkTonic.MasterAudio.MasterAudio.MutePlaylist();
        }
    }

    public void SaveSettings() {
        PlayerPrefs.SetString("Sound", soundEnabled.ToString());
        PlayerPrefs.SetString("Music", musicEnabled.ToString());
        PlayerPrefs.SetString("Notifications", notificationsEnabled.ToString());
    }

    /// <summary>
    /// Without a saved key, the unlocked list starts with mall 1 only.
    /// </summary>
    public void LoadUnlocked() {

        if (PlayerPrefs.HasKey("MallsUnlocked")) {
            unlockedMalls = JsonUtility.FromJson<UnlockedMalls>(PlayerPrefs.GetString("MallsUnlocked"));
        }
        else {
            unlockedMalls = new UnlockedMalls();
            unlockedMalls.malls = new List<int>();
            unlockedMalls.malls.Add(1);
        }
    }

    /// <summary>
    /// The mall key depends on GameManager's current mall string, so it should be set before this
    /// call. New settings start with the free mega-coin start bonus and zero prestige for three
    /// malls.
    /// </summary>
    public void LoadMall() {

        if (PlayerPrefs.HasKey("GeneralSettings")) {
            generalSettings = JsonUtility.FromJson<GeneralSettings>(PlayerPrefs.GetString("GeneralSettings"));

            if (generalSettings.prestige.Count < 3) {
                generalSettings.prestige = new List<int> { 0, 0, 0 };
            }
        }
        else {
            generalSettings = new GeneralSettings();
            generalSettings.megaCash = Singleton<ValueLibrary>.Instance.mallLibrary.freeMegaCoinsStartBonus;
            generalSettings.prestige = new List<int> { 0, 0, 0 };
        }

        if (PlayerPrefs.HasKey("Mall" + SingletonPermanent<GameManager>.Instance.GetMallString())) {
            mall = JsonUtility.FromJson<Mall>(PlayerPrefs.GetString("Mall" + SingletonPermanent<GameManager>.Instance.GetMallString()));
        }
        else {
            // A new mall has money "0", and its lists stay null until GetMallData fills them.
            mall = new Mall();
            mall.currentMoney = "0";
        }
    }

    /// <summary>
    /// Copies FloorManager's live state into the mall struct. The lists are rebuilt from arrays, so
    /// later changes to FloorManager's lists do not alter the saved struct.
    /// </summary>
    void GetMallData() {

        mall.currentMoney = Singleton<FloorManager>.Instance.currentMoney.GetString();

        mall.elevatorLevel = Singleton<FloorManager>.Instance.elevatorLevel;

        mall.productsUnlocked = new List<Mall.PseudoDictionaryEntry>(Singleton<FloorManager>.Instance.productsUnlocked.ToArray());

        mall.customersUnlocked = new List<int>(Singleton<FloorManager>.Instance.customersUnlocked.ToArray());

        mall.allFloors = new List<Mall.Floor>();

        for (int i = 0; i < Singleton<FloorManager>.Instance.allFloors.Count; i++) {

            Mall.Floor newFloor = new Mall.Floor();

            newFloor.floorNumber = i;

            newFloor.productID = Singleton<FloorManager>.Instance.allFloors[i].productID;

            newFloor.segmentID = Singleton<FloorManager>.Instance.allFloors[i].segmentID;

            newFloor.cashierLevel = Singleton<FloorManager>.Instance.allFloors[i].cashierLevel;

            newFloor.stockLevel = Singleton<FloorManager>.Instance.allFloors[i].stockLevel;

            newFloor.productLevel = Singleton<FloorManager>.Instance.allFloors[i].productLevel;

            mall.allFloors.Add(newFloor);
        }
    }

    void Start() {
        LoadSettings();
    }

    /// <summary>
    /// The field is always updated, but PlayerPrefs is written only when no timestamp exists yet,
    /// so an earlier stored time is kept.
    /// </summary>
    public void SetMegaCoinsTime() {
        megaCoinsTime = DateTime.Now;

        if (!PlayerPrefs.HasKey("megaCoinsTime")) {
            PlayerPrefs.SetString("megaCoinsTime", megaCoinsTime.ToBinary().ToString());
        }
    }

    public void SetMegaCoinsTimeFree() {
        megaCoinsTimeFree = DateTime.Now;

        if (!PlayerPrefs.HasKey("megaCoinsTimeFree")) {
            PlayerPrefs.SetString("megaCoinsTimeFree", megaCoinsTimeFree.ToBinary().ToString());
        }
    }


    /// <summary>
    /// Starts or extends a time-warp booster. If a booster was saved and time remains from the last
    /// CalculateTimeWarpTime, the start is pushed forward by that remainder. Example: 20 minutes
    /// left and pDuration 60 set the start 20 minutes ahead, so CalculateTimeWarpTime right
    /// afterwards gives 60 - (-20) = 80 minutes left.
    /// </summary>
    public void SetTimeWarpTime(int pDuration, int pSpeed) {
        boosterTime = new BoosterTime();
        boosterTime.timestamp = DateTime.Now.ToBinary().ToString();
        boosterTime.duration = pDuration;
        boosterTime.factor = pSpeed;
        timeWarpTime = DateTime.Now;

        if (PlayerPrefs.HasKey("BOOSTERTIME") && timeWarpLeft > 0) {

            boosterTime.timestamp = DateTime.Now.AddMinutes(timeWarpLeft).ToBinary().ToString();
            timeWarpTime = DateTime.Now.AddMinutes(timeWarpLeft);
        }

        PlayerPrefs.SetString("BOOSTERTIME", JsonUtility.ToJson(boosterTime));
    }

    /// <summary>
    /// The remaining time turns negative once the booster's duration has passed.
    /// </summary>
    public void CalculateTimeWarpTime() {
        DateTime now = DateTime.Now;
        TimeSpan diff = now.Subtract(timeWarpTime);
        minutesSinceTimeWarp = diff.TotalMinutes;
        timeWarpLeft = boosterTime.duration - diff.TotalMinutes;
    }

    /// <summary>
    /// Restores both the booster data and its start time; the timestamp must be the numeric
    /// ToBinary string.
    /// </summary>
    public void LoadTimeWarpTime() {
        if (PlayerPrefs.HasKey("BOOSTERTIME")) {
            boosterTime = JsonUtility.FromJson<BoosterTime>(PlayerPrefs.GetString("BOOSTERTIME"));
            long temp = Convert.ToInt64(boosterTime.timestamp);
            timeWarpTime = DateTime.FromBinary(temp);
        }
    }


    public void LoadMegaCoinTime() {
        if (PlayerPrefs.HasKey("megaCoinsTime")) {
            long temp = Convert.ToInt64(PlayerPrefs.GetString("megaCoinsTime"));
            megaCoinsTime = DateTime.FromBinary(temp);
        }
    }

    /// <summary>
    /// Without a loaded timestamp, megaCoinsTime is default(DateTime), so the elapsed minutes are
    /// huge and the time left is far below zero.
    /// </summary>
    public void CalculateMegaCoinTime() {
        DateTime now = DateTime.Now;
        TimeSpan diff = now.Subtract(megaCoinsTime);
        minutesSinceMegaCoins = diff.TotalMinutes;
        megaCoinsLeft = Singleton<ValueLibrary>.Instance.mallLibrary.waitTimeMegaCoinsVideo - diff.TotalMinutes;
    }

    public void LoadMegaCoinTimeFree() {
        if (PlayerPrefs.HasKey("megaCoinsTimeFree")) {
            long temp = Convert.ToInt64(PlayerPrefs.GetString("megaCoinsTimeFree"));
            megaCoinsTimeFree = DateTime.FromBinary(temp);
        }
    }

    public void CalculateMegaCoinTimeFree() {
        DateTime now = DateTime.Now;
        TimeSpan diff = now.Subtract(megaCoinsTimeFree);
        minutesSinceMegaCoinsFree = diff.TotalMinutes;
        megaCoinsLeftFree = Singleton<ValueLibrary>.Instance.mallLibrary.waitTimeMegaCoins - diff.TotalMinutes;
    }

    /// <summary>
    /// Returns 1 plus the current mall's prestige times prestigeAdd. Example: prestige 2 and add
    /// 0.1 give 1.2. currentMall is treated as 1-based.
    /// </summary>
    public float GetPrestigeMultiplicator() {
        return (1 + generalSettings.prestige[(SingletonPermanent<GameManager>.Instance.currentMall - 1)] * Singleton<ValueLibrary>.Instance.mallLibrary.prestigeAdd);
    }

    public int GetPrestige() {
        return (generalSettings.prestige[(SingletonPermanent<GameManager>.Instance.currentMall - 1)]);
    }

    /// <summary>
    /// The change is written to PlayerPrefs immediately.
    /// </summary>
    public void IncreaseAndSavePrestige() {
        generalSettings.prestige[(SingletonPermanent<GameManager>.Instance.currentMall - 1)]++;
        SaveGeneralSettings();
    }

    /// <summary>
    /// The per-mall "lastTime" written here is read by CalculateIdleTime and
    /// CalculateIdleBonusTime.
    /// </summary>
    public void SaveGame() {

        Singleton<SaveGameManager>.Instance.SaveMall();

        DateTime newTime = System.DateTime.Now;
        TimeSpan sessionLength = newTime.Subtract(gameStarted);

        PlayerPrefs.SetString("sessionLength", sessionLength.ToString());
        PlayerPrefs.SetString("lastTime" + SingletonPermanent<GameManager>.Instance.GetMallString(), System.DateTime.Now.ToBinary().ToString());
    }

    public void CalculateIdleTime() {
        // When no time was stored, the current time is used, so the idle time is about zero.
        long temp = Convert.ToInt64(PlayerPrefs.GetString("lastTime" + SingletonPermanent<GameManager>.Instance.GetMallString(), DateTime.Now.ToBinary().ToString()));
        lastTime = DateTime.FromBinary(temp);
        DateTime newTime = System.DateTime.Now;

        idleTime = newTime.Subtract(lastTime);
    }

    /// <summary>
    /// Computes the offline minutes that fell inside the booster window: the booster start plus the
    /// library's timeWarpDuration, capped by the time since the last save and by that duration.
    /// Example: a booster started 30 minutes before the last save with a duration of 60, and now 60
    /// minutes after the save, gives min(30, 60) = 30. boosterTime must be loaded first.
    /// </summary>
    public void CalculateIdleBonusTime() {

        if (PlayerPrefs.HasKey("BOOSTERTIME")) {
            idleBonusMinutes = 0;
            long temp = Convert.ToInt64(PlayerPrefs.GetString("lastTime" + SingletonPermanent<GameManager>.Instance.GetMallString(), DateTime.Now.ToBinary().ToString()));
            DateTime lastEventTime;
            lastEventTime = DateTime.FromBinary(temp);

            long temp2 = Convert.ToInt64(boosterTime.timestamp);
            DateTime boosterTimeTemp = DateTime.FromBinary(temp2);

            double minuteMulti = Singleton<ValueLibrary>.Instance.mallLibrary.timeWarpDuration;
            DateTime boosterTimeHourPlus = boosterTimeTemp.AddMinutes(minuteMulti);

            TimeSpan diff = boosterTimeHourPlus.Subtract(lastEventTime);
            TimeSpan diff2 = DateTime.Now.Subtract(lastEventTime);

            // A booster that ended before the last save gives a negative difference, which is
            // clamped to 0.
            idleBonusMinutes = Math.Max(0, Math.Min(diff.TotalMinutes, diff2.TotalMinutes));
            idleBonusMinutes = Math.Min(idleBonusMinutes, Singleton<ValueLibrary>.Instance.mallLibrary.timeWarpDuration);
        }
    }
}
