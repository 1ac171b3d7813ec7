// The game's own pooled customer: walks, rides, queues, pays and leaves on Steppers.
using System;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Pooled customer: OnSpawned resets it and OnDespawned stops its walk, payment and progress bar.
/// Only one walk and one payment run at a time: starting a new one cancels the old one and drops
/// its callback.
/// </summary>
public class CustomerBase : MonoBehaviour
{
    public bool customerReady;
    public bool alwaysHappy;
    public float payBonus = 1.0f;
    public int customerID;
    public Transform productPosition;

    [Header("Mood")]
    public GameObject moodHappy;
    public GameObject moodAngry;
    public GameObject faceNormal;
    public GameObject faceAngry;

    private Stepper _walkStepper;
    private PolyLine _path;
    private Action _walkCallBack;

    private DollarSmall _dollar;
    private Action _payCallBack;

    private ProgressBar _progressBar;

    /// <summary>
    /// The start sorting layer and order of each renderer are recorded once and restored on every
    /// spawn.
    /// </summary>
    private Renderer[] _renderers;
    private string[] _startLayers;
    private int[] _startOrders;
    private Vector3 _startScale;

    private void Awake()
    {
        CacheRenderers();
    }

    private void CacheRenderers()
    {
        // Values are captured only once, so later changes to layers, orders or scale never become
        // start values.
        if (_renderers != null)
        {
            return;
        }

        // The true flag includes inactive children, so the mood and face objects that start hidden
        // are sorted together with the rest.
        _renderers = GetComponentsInChildren<Renderer>(true);
        _startLayers = new string[_renderers.Length];
        _startOrders = new int[_renderers.Length];
        for (int i = 0; i < _renderers.Length; i++)
        {
            _startLayers[i] = _renderers[i].sortingLayerName;
            _startOrders[i] = _renderers[i].sortingOrder;
        }
        _startScale = transform.localScale;
    }

    public void Walk(int pSteps, PolyLine pPath, Action pCallBack, int pForwardSteps = 0)
    {
        // The old stepper stops and its callback is dropped, so a walk started from another walk's
        // callback replaces it cleanly.
        CancelWalk();

        _path = pPath;
        _walkCallBack = pCallBack;
        // A walk cancelled during a step pass still gets that pass: its end runs only while it is this walk.
        Stepper tStepper = null;
        tStepper = _walkStepper = new Stepper(pSteps, false, () =>
        {
            if (_walkStepper == tStepper)
            {
                WalkDone();
            }
        }, WalkStep, 0, pForwardSteps);
        // The customer is placed at the stepper's current percent right away. Unlike SetPosition,
        // this does not change the facing.
        transform.position = _path.GetPointOnPathPercent(Mathf.Clamp(_walkStepper.GetPercentComplete(LeanTweenType.linear), 0.0f, 1.0f));
    }

    public void AscentCustomer(int pSteps, PolyLine pPath, FloorBase pFloor, int pForwardSteps = 0)
    {
        // customerReady stays false during the walk. The three walks end differently:
        // AscentCustomer hands the customer to the floor's queue, DescentCustomer despawns it, and
        // MoveCustomer sets it ready.
        customerReady = false;
        Walk(pSteps, pPath, () =>
        {
            pFloor.EnqueueCustomer(this);
        }, pForwardSteps);
    }

    public void DescentCustomer(int pSteps, PolyLine pPath, int pForwardSteps = 0)
    {
        customerReady = false;
        Walk(pSteps, pPath, DespawnCustomer, pForwardSteps);
    }

    public void MoveCustomer(int pSteps, PolyLine pPath)
    {
        customerReady = false;
        Walk(pSteps, pPath, () =>
        {
            customerReady = true;
        });
    }

    private void WalkStep()
    {
        // A step that arrives after CancelWalk does nothing.
        if (_walkStepper == null)
        {
            return;
        }

        SetPosition(_path.GetPointOnPathPercent(Mathf.Clamp(_walkStepper.GetPercentComplete(LeanTweenType.linear), 0.0f, 1.0f)));
    }

    private void WalkDone()
    {
        // Snaps to the exact end point. The fields are cleared before the callback runs, so a walk
        // the callback starts is not wiped afterwards.
        SetPosition(_path.GetPointOnPathPercent(1.0f));

        Action tCallBack = _walkCallBack;
        _walkCallBack = null;
        _walkStepper = null;

        if (tCallBack != null)
        {
            tCallBack();
        }
    }

    private void SetPosition(Vector3 pPosition)
    {
        // The 0.001 threshold keeps the facing on vertical or tiny moves, such as riding straight
        // up, and flips it only on a real sideways move.
        float tDeltaX = pPosition.x - transform.position.x;
        if (tDeltaX > 0.001f)
        {
            SetWalkDirection(false);
        }
        else if (tDeltaX < -0.001f)
        {
            SetWalkDirection(true);
        }
        transform.position = pPosition;
    }

    private void CancelWalk()
    {
        if (_walkStepper != null)
        {
            _walkStepper.CancelStepper();
            _walkStepper = null;
        }
        _walkCallBack = null;
    }

    public void Pay(Transform pMoneyTarget, int pSteps, Action pCallBack, int pForwardSteps)
    {
        CancelPay();

        // The money flies from productPosition when it is set; otherwise it flies from the
        // customer.
        Vector3 tStart = productPosition != null ? productPosition.position : transform.position;
        PolyLine tLine = new PolyLine();
        // The straight line reads the target's position once, so the dollar does not follow a
        // target that moves later.
        tLine._points = new Vector3[] { tStart, pMoneyTarget.position };

        Transform tMoney = PoolManager.Pools["Assets"].Spawn("DollarSmall");
        tMoney.position = tStart;
        _dollar = tMoney.GetComponent<DollarSmall>();
        _payCallBack = pCallBack;
        _dollar.Init(pSteps, tLine, PayDone, pForwardSteps);
    }

    public void UpdatePayStepper(int pSteps)
    {
        if (_dollar != null)
        {
            _dollar.UpdateStepper(pSteps);
        }
    }

    private void PayDone()
    {
        // _dollar is cleared first, so a later CancelPay does not deactivate a dollar that has
        // already finished.
        _dollar = null;

        Action tCallBack = _payCallBack;
        _payCallBack = null;

        if (tCallBack != null)
        {
            tCallBack();
        }
    }

    private void CancelPay()
    {
        // The callback and field are cleared before Deactivate, so nothing from the cancelled
        // payment calls back.
        _payCallBack = null;
        if (_dollar != null)
        {
            DollarSmall tDollar = _dollar;
            _dollar = null;
            tDollar.Deactivate();
        }
    }

    public void SetMood(CUSTOMERMOOD pMood)
    {
        moodHappy.SetActive(pMood == CUSTOMERMOOD.HAPPY);
        moodAngry.SetActive(pMood == CUSTOMERMOOD.ANGRY);
    }

    public void SetAngryFace()
    {
        faceNormal.SetActive(false);
        faceAngry.SetActive(true);
    }

    public void SetProgressBar(int pSteps)
    {
        CancelProgressBar();

        Transform tBar = PoolManager.Pools["Assets"].Spawn("ProgressBar");
        // Only one bar exists per customer. It lives in the GUI button container and is anchored
        // to this customer's GameObject.
        tBar.SetParent(GuiManager.Instance.buttonContainer, false);
        _progressBar = tBar.GetComponent<ProgressBar>();
        _progressBar.anchor.GameAnchorObject = gameObject;
        _progressBar.Init(pSteps, true);
    }

    public void CancelProgressBar()
    {
        // The bar despawns itself when its time is over; it is ours only while it is live and anchored on us.
        if (_progressBar != null && _progressBar.gameObject.activeSelf && _progressBar.anchor.GameAnchorObject == gameObject)
        {
            _progressBar.Deactivate();
        }
        _progressBar = null;
    }

    public void SetSortingLayer(string pLayer)
    {
        CacheRenderers();
        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].sortingLayerName = pLayer;
        }
    }

    public void SetSortingOrder(int pOrder)
    {
        CacheRenderers();
        for (int i = 0; i < _renderers.Length; i++)
        {
            // Each renderer is offset from its own start order, keeping the parts' relative order:
            // start orders 0, 1, 2 with pOrder 10 give 10, 11, 12.
            _renderers[i].sortingOrder = pOrder + _startOrders[i];
        }
    }

    // false: walking right, as the prefab is drawn (towards the cashier); true: walking left (mirrored).
    public void SetWalkDirection(bool pWalkLeft)
    {
        Vector3 tScale = transform.localScale;
        // Abs keeps the scale's size, so only the sign of x changes.
        tScale.x = Mathf.Abs(tScale.x) * (pWalkLeft ? -1.0f : 1.0f);
        transform.localScale = tScale;
    }

    public void DespawnCustomer()
    {
        // Despawns only while active, which avoids despawning a customer that is already inactive.
        if (gameObject.activeSelf)
        {
            PoolManager.Pools["Assets"].Despawn(transform);
        }
    }

    /// <summary>
    /// Pool spawn hook: restores each renderer's start layer and order, the start scale (and with
    /// it the facing), the normal face and the happy mood.
    /// </summary>
    private void OnSpawned()
    {
        CacheRenderers();
        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].sortingLayerName = _startLayers[i];
            _renderers[i].sortingOrder = _startOrders[i];
        }
        transform.localScale = _startScale;
        customerReady = false;
        faceNormal.SetActive(true);
        faceAngry.SetActive(false);
        SetMood(CUSTOMERMOOD.HAPPY);
    }

    private void OnDespawned()
    {
        // Cancels everything so that no callback from the previous use runs after the customer is
        // reused from the pool.
        CancelWalk();
        CancelPay();
        CancelProgressBar();
        customerReady = false;
    }
}
