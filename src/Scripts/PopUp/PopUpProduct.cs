/*
 * Builds and refreshes a scrolling list of product segments from which a floor picks what it
 * sells. CreatePopUp instantiates a header, a locked panel, and a row plus spacer per product for
 * every segment in ContentManager, recording them in segmentItems in the same order. InitPopUp
 * then binds a floor and a selection callback and calls UpdatePopUp, which sets each segment and
 * row from FloorManager.productsUnlocked and the floor's current choice. UnlockCustomers buys a
 * segment and refreshes the list, and Select forwards a row's choice to the stored callback.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using I2.Loc;


public class PopUpProduct : Singleton<PopUpProduct>
{


    /// <summary>
    /// Parent of every instantiated element. Its sibling order, fixed by the instantiation order in
    /// CreatePopUp, is the display order.
    /// </summary>
    public RectTransform container;
    public Transform categoryPreFab;
    public Transform productPreFab;
    public Transform comboPreFab;
    public Transform comboHeadLine;
    public Transform segmentLockedPreFab;

    public Transform spacerPreFab;
    public Transform spacerSmallPreFab;

    public ScrollRect scrollRect;
    public ContentSizeFitter contentSizeFitter;
    public VerticalLayoutGroup verticalLayoutGroup;

    /// <summary>
    /// UpdatePopUp reads this floor's segmentID and productID to mark the selected row, so it must
    /// be set before that runs.
    /// </summary>
    public FloorBase _floor;
    /// <summary>
    /// Receives the segment index and row index from Select. Only InitPopUp sets it, so calling
    /// Select before the first InitPopUp throws a NullReferenceException.
    /// </summary>
    UnityAction<int, int> _selectAction;

    public TextMeshProUGUI floorText;

    [HideInInspector]
    public Transform arrow;

    public Transform arrowTransform;
    
    /// <summary>
    /// Holds one entry per segment, indexed like ContentManager.productSegments. UpdatePopUp and
    /// SetUpgrade index it directly, so CreatePopUp must run first.
    /// </summary>
    public List<SegmentItemStruct> segmentItems;
    /// <summary>
    /// Lets InitPopUp scroll to the top only on the first open, so later opens keep the user's
    /// scroll position.
    /// </summary>
    bool firstOpen = true;

    /// <summary>
    /// Holds one product row: its ProductItem and the combo entries that are shown or hidden with
    /// it. CreatePopUp gives each row empty combo lists.
    /// </summary>
    public struct ProductItemStruct
    {
        
        public ProductItem productItem;
        public List<ComboHeadLineItem> comboHeadItems;
        public List<ComboItem> comboItems;


    }

    /// <summary>
    /// Groups everything that belongs to one segment, so UpdatePopUp can hide the whole segment
    /// behind its locked panel.
    /// </summary>
    public struct SegmentItemStruct
    {
        public List<ProductItemStruct> productItems;
        /// <summary>
        /// Only the per-product spacers are listed here. The spacer after each segment is not
        /// tracked, so it stays visible when the segment is locked.
        /// </summary>
        public List<Transform> spacerItems;
        public SegmentLockedItem lockedItem;

    }

    public void InitPopUp(FloorBase pFloor, UnityAction<int, int> pAction)
    {


        _selectAction = pAction;
        _floor = pFloor;

        UpdatePopUp();

       // floorNumber is zero-based, so floor 0 shows as FLOOR 1.
       floorText.text = "FLOOR " + (pFloor.floorNumber+1);

        
        if (firstOpen)
        {
            ResetScrollPosition();
            firstOpen = false;
        }

    }

    public void ResetScrollPosition()
    {
        // In a ScrollRect, a normalized y of 1 is the top of the content.
        scrollRect.normalizedPosition = new Vector2(0, 1);
    }


    public void SetUpgrade(bool pUpgrade, int pSegment, int pProduct)
    {

        // pProduct is the row's position within the segment, not the product id.
        segmentItems[pSegment].productItems[pProduct].productItem.SetUpgrade(pUpgrade);
    }

    public void UpdatePopUp()
    {
        
        int j = 0;

        for (int i = 0; i < Singleton<ContentManager>.Instance.productSegments.Count; i++)
        {
            // A (segment, -1) pair in productsUnlocked marks a bought segment; it is the same pair
            // that UnlockCustomers adds.
            if (ToolCollection.ContainsKeyValue(Singleton<FloorManager>.Instance.productsUnlocked, i, -1))
            {
               segmentItems[i].lockedItem.gameObject.SetActive(false);
                ToolCollection.SetProductVisible(segmentItems[i].productItems, true);
                ToolCollection.SetTransformVisible(segmentItems[i].spacerItems, true);
                ToolCollection.SetCombosVisible(segmentItems[i], true);


            }
            else
            {
                segmentItems[i].lockedItem.gameObject.SetActive(true);
                ToolCollection.SetProductVisible(segmentItems[i].productItems, false);
                ToolCollection.SetTransformVisible(segmentItems[i].spacerItems, false);


                // The first segment never gets SetUnlocked here. A later segment's panel is marked
                // purchasable only when the previous segment is bought and at least i*4 floors
                // exist. For example, segment 2 needs segment 1 and 8 floors, which matches the
                // Reach Floor text set in CreatePopUp.
                if (i > 0)
                {
                    if (ToolCollection.ContainsKeyValue(Singleton<FloorManager>.Instance.productsUnlocked, i - 1, -1))
                    {
                        if (Singleton<FloorManager>.Instance.allFloors.Count >= i * 4)
                        {
                            segmentItems[i].lockedItem.GetComponent<SegmentLockedItem>().SetUnlocked(true);
                        }
                        else
                        {
                            segmentItems[i].lockedItem.GetComponent<SegmentLockedItem>().SetUnlocked(false);
                        }
                    }
                    else
                    {
                        segmentItems[i].lockedItem.GetComponent<SegmentLockedItem>().SetUnlocked(false);
                    }
                }
            }

            // Rows are refreshed even inside a locked segment, so their state is already correct
            // once the segment opens. productItems and myProducts were built with the same counts,
            // so j indexes both.
            j = 0;
            while (j < segmentItems[i].productItems.Count)
            {
                int productID = Singleton<ContentManager>.Instance.productSegments[i].myProducts[j].id;

                // The floor's selection is compared by row position j, while ownership below is
                // checked with the product's content id.
                if (_floor.productID == j && _floor.segmentID == i)
                {
                    
                    segmentItems[i].productItems[j].productItem.selectButton.SetActive(false);
                    segmentItems[i].productItems[j].productItem.selectedButton.SetActive(true);
                    segmentItems[i].productItems[j].productItem.buyButton.SetActive(false);
                    segmentItems[i].productItems[j].productItem.lockedButton.SetActive(false);
                    
                    ToolCollection.SetComboVisible(segmentItems[i].productItems[j].comboItems, true);
                    ToolCollection.SetComboHeadVisible(segmentItems[i].productItems[j].comboHeadItems, true);
                    segmentItems[i].productItems[j].productItem.productImage.color = Color.white;



                }
                else if (ToolCollection.ContainsKeyValue(Singleton<FloorManager>.Instance.productsUnlocked, i, productID))
                {
                    segmentItems[i].productItems[j].productItem.selectButton.SetActive(true);
                    segmentItems[i].productItems[j].productItem.selectedButton.SetActive(false);
                    segmentItems[i].productItems[j].productItem.buyButton.SetActive(false);
                    segmentItems[i].productItems[j].productItem.lockedButton.SetActive(false);
                    segmentItems[i].productItems[j].productItem.productImage.color = Color.white;
                    ToolCollection.SetComboVisible(segmentItems[i].productItems[j].comboItems, true);
                    ToolCollection.SetComboHeadVisible(segmentItems[i].productItems[j].comboHeadItems, true);
                }
                else
                {
                    segmentItems[i].productItems[j].productItem.selectButton.SetActive(false);
                    segmentItems[i].productItems[j].productItem.selectedButton.SetActive(false);
                    // Products that are not owned are dimmed to half-transparent black, and their
                    // combos are hidden.
                    segmentItems[i].productItems[j].productItem.productImage.color = new Color(0, 0, 0, 0.5f);
                    ToolCollection.SetComboVisible(segmentItems[i].productItems[j].comboItems, false);
                    ToolCollection.SetComboHeadVisible(segmentItems[i].productItems[j].comboHeadItems, false);

                    // Products unlock in order. The first row is always buyable, and a later row
                    // shows Buy only when the product before it is owned. For example, row 3 stays
                    // locked until row 2's id is in productsUnlocked.
                    if (j > 0)
                    {
                        productID = Singleton<ContentManager>.Instance.productSegments[i].myProducts[j - 1].id;


                        if (!ToolCollection.ContainsKeyValue(Singleton<FloorManager>.Instance.productsUnlocked, i, productID))
                        {
                            segmentItems[i].productItems[j].productItem.buyButton.SetActive(false);
                            segmentItems[i].productItems[j].productItem.lockedButton.SetActive(true);
                            
                        }
                        else
                        {
                            segmentItems[i].productItems[j].productItem.buyButton.SetActive(true);
                            segmentItems[i].productItems[j].productItem.lockedButton.SetActive(false);
                           
                        }
                    }
                    else
                    {
                        segmentItems[i].productItems[j].productItem.buyButton.SetActive(true);
                        segmentItems[i].productItems[j].productItem.lockedButton.SetActive(false);
                    }
                }

                j++;
            }
        }

        
        // Many rows were just shown or hidden, so forcing the rebuild updates the container's size
        // and positions now instead of at the end of the frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(container);
    }

    /// <summary>
    /// pCustomer is used as a segment index into both allCustomerValues and productsUnlocked. If
    /// the player has too little money, nothing changes.
    /// </summary>
    public void UnlockCustomers(int pCustomer)
    {


        if (Singleton<FloorManager>.Instance.currentMoney.IsGreaterOrEqual(Singleton<ValueLibrary>.Instance.mallLibrary.allCustomerValues[pCustomer].customerBuyCostBig))
        {

            // This guard keeps the segment marker from being added twice.
            if (!ToolCollection.ContainsKeyValue(Singleton<FloorManager>.Instance.productsUnlocked, pCustomer, -1))
            {
                ToolCollection.Add(Singleton<FloorManager>.Instance.productsUnlocked, pCustomer, -1);
            }




            Singleton<FloorManager>.Instance.currentMoney.Sub(Singleton<ValueLibrary>.Instance.mallLibrary.allCustomerValues[pCustomer].customerBuyCostBig);
            Singleton<GuiManager>.Instance.UpdateCash();
            Singleton<FloorManager>.Instance.UpdateMoney();


            // The list is rebuilt after the marker is added, so the bought segment's rows appear
            // immediately.
            UpdatePopUp();

            Singleton<FloorManager>.Instance.UpdateCustomerPool();

            MasterAudio.PlaySound("CelestaUp");
        }
        
    }

    public void CreatePopUp()
    {
        

        // Expected to run once before the first InitPopUp; segmentItems is replaced with a new
        // list.
        segmentItems = new List<SegmentItemStruct>();


        for (int i = 0; i < Singleton<ContentManager>.Instance.productSegments.Count; i++)
        {

            SegmentItemStruct itemStruct = new SegmentItemStruct();
            // productItemStruct is reused across rows, but as a struct it is copied on Add. Fresh
            // combo lists are assigned before each Add, so no two rows share lists.
            ProductItemStruct productItemStruct = new ProductItemStruct();
            itemStruct.productItems = new List<ProductItemStruct>();
            itemStruct.spacerItems = new List<Transform>();


                Transform cat = Instantiate(categoryPreFab, container.transform);
                cat.localScale = Vector3.one;
                cat.GetComponent<CategoryItem>().categoryText.text = Singleton<ContentManager>.Instance.productSegments[i].name;

              
                Transform segmentLocked = Instantiate(segmentLockedPreFab, container.transform);
                segmentLocked.localScale = Vector3.one;
                // The panel shows this segment's purchase cost, the same value UnlockCustomers
                // charges.
                segmentLocked.GetComponent<SegmentLockedItem>().infoText.text = "$"+ Singleton<ValueLibrary>.Instance.mallLibrary.allCustomerValues[i].customerBuyCostBig.GetNumberString()+"<br><size=40>UNLOCK";
                segmentLocked.GetComponent<SegmentLockedItem>().Init(i);
                // i*4 floors is the same threshold UpdatePopUp checks before marking the panel
                // purchasable.
                segmentLocked.GetComponent<SegmentLockedItem>().reachText.text = "Reach Floor #" + (i * 4) + " first.";
                itemStruct.lockedItem = segmentLocked.GetComponent<SegmentLockedItem>();

            for (int j = 0; j < Singleton<ContentManager>.Instance.productSegments[i].myProducts.Count; j++)
            {



                 Transform product = Instantiate(productPreFab, container.transform);
                product.localScale = Vector3.one;
                // Each row receives its segment index, its row index and this popup.
                product.GetComponent<ProductItem>().Init(i, j, this);
                productItemStruct.productItem = product.GetComponent<ProductItem>();


                productItemStruct.comboItems = new List<ComboItem>();
                productItemStruct.comboHeadItems = new List<ComboHeadLineItem>();

                itemStruct.productItems.Add(productItemStruct);


                


                // Each row is followed by a tracked small spacer, which is hidden with the row
                // while the segment is locked.
                Transform _spacer = Instantiate(spacerSmallPreFab, container.transform);
                itemStruct.spacerItems.Add(_spacer);
      
            }


            segmentItems.Add(itemStruct);

            // This trailing spacer separates segments and is not tracked, so it stays visible.
            Instantiate(spacerSmallPreFab, container.transform);



        }
    }



    public void Select(int pSegmentNumber, int pProductNumber)
    {
        // Forwards the choice to the callback given in InitPopUp.
        _selectAction.Invoke(pSegmentNumber, pProductNumber);
    }

}
