/*
 * Shows one product slot as locked or unlocked according to FloorManager's unlocked set for the
 * segment, and outlines it when it is the current product.
 */
using DarkTonic.MasterAudio;
using Singleton.Example;
using UnityEngine;
using UnityEngine.UI;

public class ProductSlot : MonoBehaviour 
{
    public Image productImage;
    public Image lockImage;
    public GameObject outline;
    int productID;

    public void Init(int pSegment, int pProduct, int pCurrentProduct)
    {
        productID = pProduct;
        if (ToolCollection.ContainsKeyValue(Singleton<FloorManager>.Instance.productsUnlocked, pSegment, pProduct))
        {
            lockImage.gameObject.SetActive(false);
            productImage.gameObject.SetActive(true);
        }
        else
        {
            lockImage.gameObject.SetActive(true);
            productImage.gameObject.SetActive(false);
        }

        // Each Init resets the outline: Init(0, 2, 2) shows it, and Init(0, 1, 2) hides it.
        if (pProduct == pCurrentProduct)
        {
            outline.SetActive(true);
        }
        else
        {
            outline.SetActive(false);
        }
    }

    public void SetProduct()
    {

    }
}
