/*
 * Checks single actors of the mall (tutorial pages, customers and their patience, the step
 * counter) by running frames directly instead of typed waits. StartMall brings a new player into
 * mall 1 on its own temp data folder and returns the FloorManager once an active one exists.
 * RunUntil then steps frames until a condition holds, so each check waits only as long as the game
 * needs. Money copies a BigMoney through its text, so a snapshot taken before play keeps its value
 * while the manager's cash moves on.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ActorsTests
{
    // A new player's mall 1 after the intro, the tutorial already done or not.
    static FloorManager StartMall(bool pTutorialFinished)
    {
        Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "actors-" + Guid.NewGuid().ToString("N"));
        Engine.Reset();
        if (pTutorialFinished)
        {
            PlayerPrefs.SetString("TutorialFinished", "true");
        }
        Program.Start();
        // Three seconds bring up the consent; accepting it starts the load of the mall.
        Engine.Run(3f);
        Commands.Run("click AcceptAndContinue");
        // Up to 10 seconds of frames for an active FloorManager to appear; inactive ones are not
        // counted.
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<FloorManager>(false) != null, 10f));
        // Half a second more after it appears, before the singleton is read.
        Engine.Run(0.5f);
        return Singleton<FloorManager>.Instance;
    }

    /// <summary>
    /// Copies by text: a new BigMoney is filled from GetString, so a snapshot of 500 stays 500
    /// while the source grows.
    /// </summary>
    static BigMoney Money(BigMoney pValue)
    {
        BigMoney tMoney = new BigMoney();
        tMoney.CreateFromString(pValue.GetString());
        return tMoney;
    }

    // Frames until the condition holds (false after pSeconds of game time).
    static bool RunUntil(Func<bool> pCondition, float pSeconds)
    {
        // pSeconds * 60 frames, each a sixtieth of a second: 10 s allows 600 frames. The condition
        // is tested before each frame and once more after the last.
        for (int i = 0; i < pSeconds * 60f; i++)
        {
            if (pCondition())
            {
                return true;
            }
            Engine.Frame();
        }
        return pCondition();
    }

    [Fact]
    public void TutorialCallsBackAfterItsLastPage()
    {
        FloorManager tFloors = StartMall(false);
        TutorialManager tTutorial = Singleton<TutorialManager>.Instance;
        Assert.True(tTutorial.tutorialPanel.activeSelf);
        Assert.False(tFloors.openMallButton.gameObject.activeSelf);

        // The first Next keeps the panel open and the door outline hidden; the second closes the
        // panel, and the mall then shows the door outline and the open button.
        Commands.Run("click TutorialNext");
        Assert.True(tTutorial.tutorialPanel.activeSelf);
        Assert.False(tFloors.groundFloor.entranceDoor.doorOutline.activeSelf);

        Commands.Run("click TutorialNext");
        Assert.False(tTutorial.tutorialPanel.activeSelf);
        Assert.True(tFloors.groundFloor.entranceDoor.doorOutline.activeSelf);
        Assert.True(tFloors.openMallButton.gameObject.activeSelf);
    }

    [Fact]
    public void CustomerQueuesIsServedAndGoesToTheNextFloorThenOut()
    {
        FloorManager tFloors = StartMall(true);
        // Cash for a second floor, so the served customer has a next floor to go to.
        tFloors.currentMoney.CreateFromString("1000000");
        tFloors.BuyFloorMoney();
        FloorBase tFirst = tFloors.allFloors[0];
        FloorBase tSecond = tFloors.allFloors[1];

        Assert.True(RunUntil(() => tFirst.customersInQueue.Count > 0, 10f));
        CustomerBase tCustomer = tFirst.customersInQueue[0];
        // Ready together with the cashier busy means serving of this customer has begun.
        Assert.True(RunUntil(() => tCustomer.customerReady && tFirst.cashierBuisy, 5f));

        // Snapshot before the customer leaves the queue, so the sale shows as cash above it.
        BigMoney tMoney = Money(tFloors.currentMoney);
        Assert.True(RunUntil(() => !tFirst.customersInQueue.Contains(tCustomer), 10f));
        Assert.True(tFloors.currentMoney.IsGreater(tMoney));
        Assert.True(RunUntil(() => tSecond.customersInQueue.Contains(tCustomer), 10f));

        tMoney = Money(tFloors.currentMoney);
        Assert.True(RunUntil(() => !tSecond.customersInQueue.Contains(tCustomer), 10f));
        Assert.True(tFloors.currentMoney.IsGreater(tMoney));
        Assert.False(tCustomer.moodAngry.activeSelf);
        // After both floors the customer walks out and is deactivated within 20 s; it never turned
        // angry.
        Assert.True(RunUntil(() => !tCustomer.gameObject.activeSelf, 20f));
    }

    [Fact]
    public void AngryCustomerLeavesWhenItsPatienceRunsOut()
    {
        FloorManager tFloors = StartMall(true);
        FloorBase tFloor = tFloors.allFloors[0];
        // Stock and product at zero mean nothing can be sold, so the first queued customer turns
        // angry.
        tFloor.stockLevel = 0;
        tFloor.productQuantity = 0;

        Assert.True(RunUntil(() => tFloor.customersInQueue.Count > 0 && tFloor.cashierBuisy, 15f));
        CustomerBase tCustomer = tFloor.customersInQueue[0];
        Assert.True(tCustomer.moodAngry.activeSelf);
        // The one bar anchored to this customer among all active bars; Single fails unless exactly
        // one matches.
        ProgressBar tBar = UnityEngine.Object.FindObjectsOfType<ProgressBar>(false).Single(pBar => pBar.anchor.GameAnchorObject == tCustomer.gameObject);

        // angryCustomerTime is divided by 100 to give seconds, so with 1000 this runs 9.9 s, one
        // tenth short of the patience. The customer is still queued then, and leaves within the
        // next half second with its bar hidden.
        Engine.Run((tFloors.angryCustomerTime - 10) / 100f);
        Assert.Contains(tCustomer, tFloor.customersInQueue);
        Assert.True(RunUntil(() => !tFloor.customersInQueue.Contains(tCustomer), 0.5f));
        Assert.False(tBar.gameObject.activeSelf);
        Assert.True(RunUntil(() => !tCustomer.gameObject.activeSelf, 20f));
    }

    [Fact]
    public void TwoAngryCustomersAtAFullQueueEachKeepTheirOwnWait()
    {
        FloorManager tFloors = StartMall(true);
        tFloors.currentMoney.CreateFromString("1000000");
        tFloors.BuyFloorMoney();
        FloorBase tFloor = tFloors.allFloors[1];
        // Line capped at 3, so of the five customers enqueued directly on the second floor only
        // three get in, and tCustomers[3] and tCustomers[4] wait outside the queue.
        tFloors.maxCustomersInLine = 3;
        CustomerBase[] tCustomers = new CustomerBase[5];
        for (int i = 0; i < tCustomers.Length; i++)
        {
            tCustomers[i] = PathologicalGames.PoolManager.Pools["Assets"].Spawn(tFloors.GetRandomCustomerName()).GetComponent<CustomerBase>();
            tFloor.EnqueueCustomer(tCustomers[i]);
        }
        Assert.Equal(3, tFloor.customersInQueue.Count);

        // A place frees up: the first of the two waiting joins, the other one still leaves when its patience runs out.
        tFloors.maxCustomersInLine = 4;
        // Each waiting customer keeps its own timer: tCustomers[3] takes the place within half a
        // second, and tCustomers[4] still runs out within 30 s.
        Assert.True(RunUntil(() => tFloor.customersInQueue.Contains(tCustomers[3]), 0.5f));
        Assert.True(RunUntil(() => !tCustomers[4].gameObject.activeSelf, 30f));
    }

    [Fact]
    public void StepperKeepsItsShareDoneWhenItsLengthChanges()
    {
        Engine.Reset();
        StepManager tSteps = new GameObject("StepManager").AddComponent<StepManager>();
        Stepper tStepper = new Stepper(200);
        for (int i = 0; i < 25; i++)
        {
            tSteps.MakeStep();
        }
        // 25 steps of 200 is 0.5; shortening the length to 100 keeps half done, so 25 steps are
        // left.
        Assert.Equal(0.5f, tStepper.GetPercentComplete(), 2);
        tStepper.UpdateSteps(100);
        Assert.Equal(0.5f, tStepper.GetPercentComplete(), 2);
        Assert.Equal(25, tStepper.GetStepsLeft());
    }
}
