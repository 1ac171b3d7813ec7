/*
 * Customer unlock pop-up. On its first enable it builds one CustomerItem row per ContentManager
 * customer, so list position, row index and customer id are the same number. UnlockCustomers
 * spends FloorManager money and records the unlock, and UpdatePopUp hides the buy button of every
 * unlocked customer. SetUpgrade indexes the row list, which exists only after the pop-up has been
 * enabled once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CustomerPopUp : Singleton<CustomerPopUp>
{
    public RectTransform container;
    public ScrollRect scrollRect;

    public Transform customerPreFab;
    public Transform spacerSmallPreFab;

    List<CustomerItem> customers;

    bool firstOpen = true;

    public void SetUpgrade(int pSegment, bool pUpgrade)
    {
        customers[pSegment].SetUpgrade(pUpgrade);
    }

    public void ResetScrollPosition()
    {
        scrollRect.normalizedPosition = new Vector2(0.0f, 1.0f);
    }

    public void UnlockCustomers(int pCustomer)
    {
        // Nothing happens unless current money is at least the customer's cost.
        if (Singleton<FloorManager>.Instance.currentMoney.IsGreaterOrEqual(Singleton<ValueLibrary>.Instance.mallLibrary.allCustomerValues[pCustomer].customerBuyCostBig))
        {
            // The Contains check keeps the id from being added twice.
            if(!Singleton<FloorManager>.Instance.customersUnlocked.Contains(pCustomer))
                Singleton<FloorManager>.Instance.customersUnlocked.Add(pCustomer);

            Singleton<FloorManager>.Instance.currentMoney.Sub(Singleton<ValueLibrary>.Instance.mallLibrary.allCustomerValues[pCustomer].customerBuyCostBig);
            Singleton<GuiManager>.Instance.UpdateCash();
            Singleton<FloorManager>.Instance.UpdateMoney();
            UpdatePopUp();

            // Refreshing the money UI and the customer pool follows the unlock and the spend.
            Singleton<FloorManager>.Instance.UpdateCustomerPool();

            // Records the customer in productsUnlocked under the value -1, and only once.
            if (!ToolCollection.ContainsKeyValue(Singleton<FloorManager>.Instance.productsUnlocked, pCustomer, -1))
            {
                ToolCollection.Add(Singleton<FloorManager>.Instance.productsUnlocked, pCustomer, -1);
            }
        }
    }

    public void CreatePopUp()
    {
        customers = new List<CustomerItem>();

        for (int i = 0; i < Singleton<ContentManager>.Instance.customers.Count; i++)
        {
            Transform temp = Instantiate(customerPreFab, container.transform);
            temp.GetComponent<CustomerItem>().customer.text = Singleton<ContentManager>.Instance.customers[i].name;
            // The label uses TextMeshPro rich text: a line break, then a smaller "UNLOCK".
            temp.GetComponent<CustomerItem>().buyButtonText.text = "$" + Singleton<ValueLibrary>.Instance.mallLibrary.allCustomerValues[i].customerBuyCostBig.GetNumberString(false) + "<br><size=40>UNLOCK";
            temp.GetComponent<CustomerItem>().Init(i);
            customers.Add(temp.GetComponent<CustomerItem>());

            Instantiate(spacerSmallPreFab, container.transform);
        }
    }

    public void UpdatePopUp()
    {
        for (int i = 0; i < customers.Count; i++)
        {
            if (Singleton<FloorManager>.Instance.customersUnlocked.Contains(i))
            {
                customers[i].buyButton.gameObject.SetActive(false);
            }
            else
            {
                customers[i].buyButton.gameObject.SetActive(true);
            }
        }
    }

    private void OnEnable()
    {
        // Rows are built only once, so later opens keep the same rows and scroll position.
        if (firstOpen)
        {
            CreatePopUp();
            UpdatePopUp();
            ResetScrollPosition();
            firstOpen = false;
        }

    }
}
