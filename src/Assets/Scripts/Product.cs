/*
 * Moves a pooled product sprite toward a target in steps and then returns it to the "Assets" pool.
 * Init must run first, because it builds the Stepper that is handed Step and Deactivate and stores
 * the target and the optional callback those use.
 */
using DarkTonic.MasterAudio;
using PathologicalGames;
using Singleton.Example;
using UnityEngine;

public class Product : MonoBehaviour
{
    private Stepper _stepper;
    Vector3 target;
    public SpriteRenderer productSprite;
    private System.Action _callBack;
    private int _productNumber = -1;
    private int _segmentNumber =  -1;

    public void Init(int pSteps, Vector3 pTarget, System.Action pCallBack = null)
    {
        _stepper = new Stepper(pSteps, false, Deactivate, Step);
        this._callBack = pCallBack;
        this.target = pTarget;
    }

    public void SetProductSprite(int pSegmentNumber, int pProductNumber, int pMegaUpgrade)
    {
        // Sprites are stored four per segment, so segment 2, product 1 reads index 9.
        productSprite.sprite = Singleton<ContentManager>.Instance.smallsprites[(pSegmentNumber * 4) + pProductNumber];
    }

    public void Step()
    {
        var distance = target - transform.position;

        // Each call covers the completed fraction of the remaining gap, so 10 units left at 0.5
        // moves 5.
        transform.position += distance * _stepper.GetPercentComplete(LeanTweenType.linear);
    }

    public void Deactivate()
    {
        _stepper.CancelStepper();
        if (_callBack != null)
        {
            _callBack();
        }
        PoolManager.Pools["Assets"].Despawn(transform);
    }

    public void SetSortingOrder(int pOrder)
    {
        productSprite.sortingOrder = pOrder;
    }

    void OnSpawned()
    {
    }

    void OnDespawned()
    {
    }
}
