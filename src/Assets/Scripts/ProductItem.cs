/*
 * Drives one product row in the product pop-up. Init fills in the name, sell price and unlock
 * cost, and stores the PopUpProduct that Select and Buy report to. SetUpgrade toggles a highlight
 * outline and flare and may spawn a pooled pointer arrow, which Buy returns to the pool. The tween
 * helpers animate the outline and arrow images through LeanTween, all keyed to this GameObject, so
 * one cancel stops them together.
 */
using DarkTonic.MasterAudio;
using PathologicalGames;
using Singleton.Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProductItem : MonoBehaviour
{
    public Image productImage;
    public TextMeshProUGUI productName;
    public TextMeshProUGUI sellText;
    public TextMeshProUGUI costText;
    public int productID;
    public int segmentID;
    private PopUpProduct _popUpProduct;
    public GameObject buyButton;
    public GameObject selectButton;
    public GameObject selectedButton;
    public GameObject lockedButton;
    public GameObject buttonBGOutline;
    public GameObject flare;
    public Transform updateElements;
    public RectTransform arrowPulse;
    public RectTransform arrowScale;
    private bool unlocked = true;

    [HideInInspector]
    public Transform arrow;
    public Transform arrowTransform;

    public void SetUpgrade(bool pUpgrade)
    {
        if (pUpgrade)
        {
            // Only the first true call after a hide runs SetArrow, so repeated upgrade refreshes
            // do not spawn extra arrows.
            if (!buttonBGOutline.activeSelf)
            {
                SetArrow();

                
                buttonBGOutline.SetActive(true);
                flare.SetActive(true);
            }
        }
        else
        {
            buttonBGOutline.SetActive(false);
            flare.SetActive(false);
        }
    }

    void MakeScaleAnimation()
    {
        // Fades the outline from opaque to clear while growing it from 1x to 1.5x over 2 seconds,
        // then restarts itself after 3 seconds, leaving a 1 second pause each cycle until
        // cancelled.
        LeanTween.value(this.gameObject, SetAlphaOutline, 1.0f, 0f, 2f).setEase(LeanTweenType.easeOutSine);
        LeanTween.value(this.gameObject, SetScaleOutline, 1.0f, 1.5f, 2f).setEase(LeanTweenType.easeOutSine);
        LeanTween.delayedCall(this.gameObject, 3f, MakeScaleAnimation);

    }

    void SetAlphaOutline(float pValue)
    {
        buttonBGOutline.GetComponent<Image>().color = new Color(1f,1f,1f,pValue);
    }

    void SetScaleOutline(float pValue)
    {
        buttonBGOutline.transform.localScale = Vector3.one * pValue;
    }

    void ActivateAnimation()
    {
        // Clears running tweens first so a new pulse loop is not stacked on an older one.
        LeanTween.cancel(this.gameObject);
        this.updateElements.gameObject.SetActive(true);

        arrowPulse.gameObject.SetActive(true);
        arrowScale.gameObject.SetActive(true);
        // The pulse ping-pongs between 0.6 and 1 scale indefinitely, while the second arrow grows
        // to 5x and fades out over half a second and is then hidden.
        LeanTween.value(this.gameObject, SetPulse, .6f, 1f, 1f).setLoopPingPong();
        LeanTween.value(this.gameObject, SetScale, 1f, 5f, .5f);
        LeanTween.value(this.gameObject, SetAlpha, 1f, 0f, .5f);
        LeanTween.delayedCall(this.gameObject, .5f, delegate() { arrowScale.gameObject.SetActive(false); });
    }

    void SetPulse(float pValue)
    {
        arrowPulse.localScale = new Vector3(pValue, pValue);
    }

    void SetScale(float pValue)
    {
        arrowScale.localScale = new Vector3(pValue, pValue);
    }

    void SetAlpha(float pValue)
    {
        arrowScale.GetComponent<Image>().color = new Color(1f,1f,1f,pValue);
    }

    public void Select()
    {
        MasterAudio.PlaySound("TickCowbell");
        _popUpProduct.Select(segmentID, productID);
        _popUpProduct.UpdatePopUp();
    }

    public void Buy()
    {
        // The cost table has no entry for the very first product, so the index is
        // segment*4+product-1; segment 1, product 2 reads entry 5.
        if (Singleton<FloorManager>.Instance.currentMoney
            .IsGreaterOrEqual(Singleton<ValueLibrary>.Instance.mallLibrary.allFloorValues[segmentID * 4 + productID - 1]
            .productBuyCostBig))
        {
            int id = ToolCollection.GetProductIDbyIndex(segmentID, productID);
            // Only a product not yet in the unlocked set is added, written to the floor and
            // selected.
            if (!ToolCollection.ContainsKeyValue(Singleton<FloorManager>.Instance.productsUnlocked, segmentID, id))
            {
                ToolCollection.Add(Singleton<FloorManager>.Instance.productsUnlocked, segmentID, id);
                _popUpProduct._floor.productID = productID;
                _popUpProduct._floor.segmentID = segmentID;
                Select();
            }
            if (arrow != null)
            {
                PoolManager.Pools["Assets"].Despawn(arrow);
                arrow = null;
            }
            Singleton<FloorManager>.Instance.currentMoney.Sub(Singleton<ValueLibrary>.Instance.mallLibrary.allFloorValues[segmentID * 4 + productID - 1].productBuyCostBig);
            Singleton<GuiManager>.Instance.UpdateCash();
            Singleton<FloorManager>.Instance.UpdateMoney();
            MasterAudio.PlaySound("CelestaUp");
        }
    }

    public void Init(int pSegment, int pProduct, PopUpProduct pPopUpProduct)
    {
        this._popUpProduct = pPopUpProduct;
        productID = pProduct;
        segmentID = pSegment;

        productName.text = Singleton<ContentManager>.Instance.productSegments[pSegment].myProducts[pProduct].productName;
        sellText.text = "Sell for <size=40><b>$" + Singleton<ValueLibrary>.Instance.mallLibrary.productSellCost[segmentID].GetBigMoneyValue(pProduct).GetNumberString();
        // Index 0 (segment 0, product 0) has no unlock cost, so its cost text is left unchanged.
        if (segmentID * 4 + pProduct > 0)
        {
            costText.text = "$"+Singleton<ValueLibrary>.Instance.mallLibrary.allFloorValues[segmentID * 4 + pProduct - 1].productBuyCostBig.GetNumberString()+"<br><size=40>UNLOCK";
        }
    }

    void SetArrow()
    {
        int id = ToolCollection.GetProductIDbyIndex(0, 1);
        // The arrow appears only on the second product of the first segment, while it is still
        // locked and its buy button is visible, the first floor has stock above 1, more than one
        // floor exists and the current mall is 1.
        if (productID == 1 && segmentID == 0 && arrow == null && !ToolCollection.ContainsKeyValue(Singleton<FloorManager>.Instance.productsUnlocked, 0, id) && Singleton<FloorManager>.Instance.allFloors[0].stockLevel > 1 && buyButton.activeSelf && Singleton<FloorManager>.Instance.allFloors.Count > 1 && SingletonPermanent<GameManager>.Instance.currentMall == 1)
        {
            arrow = PoolManager.Pools["Assets"].Spawn("ArrowButton");
            // The arrow is reparented under arrowTransform and reset to unit scale at its origin,
            // so it sits on the button whatever scale and position it had before.
            arrow.parent = arrowTransform;
            arrow.localScale = Vector3.one;
            arrow.localPosition = Vector3.zero;
        }
    }
}
