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

        int tempCount = requiredProucts.Count;

        if (tempCount > 0)
        {
            Instantiate(spacerComboItemPreFab, container.transform);
            while (true)
            {
                List<int> sames = requiredProucts.FindAll(x => x == requiredProucts[0]);
                int tempCount2 = sames.Count;
 
                if (tempCount2 > 1)
                {
                    Transform tempCopy = Instantiate(multipleComboItemPreFab, container.transform);
                    tempCopy.GetComponent<MultipleItem>().multipleText.text = tempCount2.ToString() + "x";
                }
                Transform tempCopy2 = Instantiate(productComboItemPreFab, container.transform);
                int tempSegment = ToolCollection.GetProductSegmentByID(Mathf.Abs(requiredProucts[0]));
                int tempID = ToolCollection.GetProductIndexByID(tempSegment, Mathf.Abs(requiredProucts[0]));
                
                if(requiredProucts[0] < 0)
                {
                    tempCopy2.GetComponent<ProductComboItem>().forbiddenImage.gameObject.SetActive(true);
                }
                else
                {
                    tempCopy2.GetComponent<ProductComboItem>().forbiddenImage.gameObject.SetActive(false);
                }

                tempCopy2.GetComponent<ProductComboItem>().multiplier.gameObject.SetActive(false);
                tempCopy2.GetComponent<ProductComboItem>().multiplierImage.gameObject.SetActive(false);
                
                int tempProduct = requiredProucts[0];

                requiredProucts.RemoveAll(x => x == tempProduct);

                if (requiredProucts.Count == 0)
                    break;
                else
                    Instantiate(plusComboItemPreFab, container.transform);
            }
        }

    }
}
