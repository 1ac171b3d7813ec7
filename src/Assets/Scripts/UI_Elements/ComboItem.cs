/*
 * Builds one combo row by instantiating prefabs into container. After a leading spacer, each
 * distinct id in the required list adds a count badge (only when the id appears more than once), a
 * product icon, and a plus sign before the next group. A negative id marks a forbidden product,
 * and its absolute value gives the segment and index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ComboItem : MonoBehaviour
{
    public Transform productComboItemPreFab;
    public Transform plusComboItemPreFab;
    public Transform spacerComboItemPreFab;
    public Transform equalsComboItemPreFab;
    public Transform multipleComboItemPreFab;

    public RectTransform container;

    public ContentSizeFitter contentSizeFitter;

    public int segmentID;
    public int productID;

    /// <summary>
    /// Returns how many entries of pList equal pNumber, for example 2 for the number 4 in {4, 7,
    /// 4}.
    /// </summary>
    int CountList(List<int> pList, int pNumber)
    {
        int tempCount = 0;  

        for (int i = 0; i < pList.Count; i++)
        {
            if (pList[i] == pNumber)
                tempCount++;
        }

        return tempCount;
    }

    public void Init(int pSegment, int pProduct, int pCombo)
    {
        productID = pProduct;
        segmentID = pSegment;
        
        List<int> requiredProucts = new List<int>();
        List<int> forbiddenProducts = new List<int>();

        if (requiredProucts.Count > 0)
        {
            Instantiate(spacerComboItemPreFab, container.transform);
            while (true)
            {
                // Finds every copy of the head id, so {5, 5, -3} yields a group of two fives.
                List<int> sames = requiredProucts.FindAll(x => x == requiredProucts[0]);
                int tempSameCount = sames.Count;
 
                // A badge such as "2x" is added only when the same id repeats.
                if (tempSameCount > 1)
                {
                    Transform tempMultipleItem = Instantiate(multipleComboItemPreFab, container.transform);
                    tempMultipleItem.GetComponent<MultipleItem>().multipleText.text = tempSameCount.ToString() + "x";
                }
                Transform tempProductItem = Instantiate(productComboItemPreFab, container.transform);
                int tempSegment = ToolCollection.GetProductSegmentByID(Mathf.Abs(requiredProucts[0]));
                int tempID = ToolCollection.GetProductIndexByID(tempSegment, Mathf.Abs(requiredProucts[0]));
                
                // The sign, not the absolute value, decides whether the forbidden marker is shown.
                if(requiredProucts[0] < 0)
                {
                    tempProductItem.GetComponent<ProductComboItem>().forbiddenImage.gameObject.SetActive(true);
                }
                else
                {
                    tempProductItem.GetComponent<ProductComboItem>().forbiddenImage.gameObject.SetActive(false);
                }

                // Product icons in this row never show their own multiplier.
                tempProductItem.GetComponent<ProductComboItem>().multiplier.gameObject.SetActive(false);
                tempProductItem.GetComponent<ProductComboItem>().multiplierImage.gameObject.SetActive(false);
                
                int tempProduct = requiredProucts[0];

                // Removing the whole group makes the next pass start on a new id, so the loop ends
                // once every distinct id has been drawn.
                requiredProucts.RemoveAll(x => x == tempProduct);

                // A plus sign only goes between groups, never after the last one.
                if (requiredProucts.Count == 0)
                    break;
                else
                    Instantiate(plusComboItemPreFab, container.transform);
            }
        }

    }
}
