/*
 * Keeps purchase counts per mall, per customer segment and per product, and stores them in
 * PlayerPrefs as JSON under the single key "CustomerStats". LoadCustomerStats must run before any
 * tracking, because TrackProductBuy indexes straight into the csm and css arrays that loading
 * creates. Loading either restores the saved JSON or builds a fresh tree of three malls with five
 * segments each, with an empty list per segment. SaveCustomerStats writes the whole tree back in
 * one string.
 */
using UnityEngine;

public class CustomerManager : Singleton<CustomerManager>
{
    [System.Serializable]
    public struct CustomerProductEntry
    {
        public int i;
        public ulong a;
    }

    [System.Serializable]
    public struct CustomerStats
    {
        public CustomerStatsMall[] csm;
    }

    [System.Serializable]
    public struct CustomerStatsMall
    {
        public CustomerStatsSegment[] css;
    }

    [System.Serializable]
    public struct CustomerStatsSegment
    {
        /// <summary>
        /// TrackProductBuy passes this list to ToolCollection.IncrementOrCreateEntry, together with
        /// the product index and an amount of 1.
        /// </summary>
        public System.Collections.Generic.List<CustomerProductEntry> p;
    }

    public CustomerStats customerStats;

    public void SaveCustomerStats()
    {
        PlayerPrefs.SetString("CustomerStats", JsonUtility.ToJson(customerStats));
    }

    public void LogBuy(int pMall, int pCustomerID, int pProduct)
    {
        
    }

    public void LoadCustomerStats()
    {
        if(PlayerPrefs.HasKey("CustomerStats"))
        {
            // The saved JSON replaces the whole tree, so its shape comes from what was saved and
            // not from the 3×5 default built below.
            customerStats = JsonUtility.FromJson<CustomerStats>(PlayerPrefs.GetString("CustomerStats"));
        }
        else
        {
            customerStats = new CustomerStats();

            // The array elements are structs that exist at once, but each css stays null until it
            // is assigned below.
            customerStats.csm = new CustomerStatsMall[3];

            customerStats.csm[0].css = new CustomerStatsSegment[5];

            for(int i = 0; i < 5; i++)
            {
                customerStats.csm[0].css[i].p = new System.Collections.Generic.List<CustomerProductEntry>(); 
            }

            customerStats.csm[1].css = new CustomerStatsSegment[5];

            for (int i = 0; i < 5; i++)
            {
                customerStats.csm[1].css[i].p = new System.Collections.Generic.List<CustomerProductEntry>();
            }

            customerStats.csm[2].css = new CustomerStatsSegment[5];

            for (int i = 0; i < 5; i++)
            {
                customerStats.csm[2].css[i].p = new System.Collections.Generic.List<CustomerProductEntry>();
            }
        }
    }

    public void TrackProductBuy(int pMall, int pSegment, int pProduct)
    {
        // There is no bounds check. With the default tree, pMall must be 0–2 and pSegment 0–4, or
        // an IndexOutOfRangeException is thrown. Calling this before loading hits a null csm.
        ToolCollection.IncrementOrCreateEntry(customerStats.csm[pMall].css[pSegment].p, pProduct, 1ul);
    }
}
