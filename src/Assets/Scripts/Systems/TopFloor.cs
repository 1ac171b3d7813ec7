/*
 * Builds 20 numbered placeholder floors above the mall on Awake, stacked 33 units apart, puts
 * banners on selected ones and sets the roof above them. UpdateFloors then hides as many
 * placeholders as the real floors cover and moves the roof down to match.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopFloor : Singleton<TopFloor> {

    public SpriteRenderer floorImage;

    public Transform roof;

    public Transform dummyFloorPrefab;
    public List<Transform> alldummyFloors;

    void Awake() {

        // The template is deactivated, so its clones start inactive and are switched on one by
        // one.
        dummyFloorPrefab.gameObject.SetActive(false);
        alldummyFloors = new List<Transform>();

        for(int i = 0; i < 20; i++) {
            Transform tempDummy = Instantiate(dummyFloorPrefab, transform);
            tempDummy.localPosition = i * Vector3.up * 33;
            tempDummy.GetComponent<DummyFloor>().floorNumber.text = (i + 1).ToString();
            alldummyFloors.Add(tempDummy);
            tempDummy.gameObject.SetActive(true);

            // Each banner check ends with continue, so the first match wins: 4, 8, 12 and 16 show
            // new stores; 7 shows a new mall below mall 3; 2 and 3 show a booster in mall 1; 19 is
            // the final floor.
            if (i == 4 || i == 8 || i == 12 || i == 16) {
                tempDummy.GetComponent<DummyFloor>().SetBanner(BANNERTYPE.NEWSTORES);
                tempDummy.GetComponent<DummyFloor>().bannerNewShops.SetActive(true);
                continue;
            }

            if (i == 7 && SingletonPermanent<GameManager>.Instance.currentMall < 3) {
                tempDummy.GetComponent<DummyFloor>().SetBanner(BANNERTYPE.NEWMALL);
                tempDummy.GetComponent<DummyFloor>().bannerNewShops.SetActive(true);
                continue;
            }

            if ((i == 3 || i == 2) && SingletonPermanent<GameManager>.Instance.currentMall == 1) {
                tempDummy.GetComponent<DummyFloor>().SetBanner(BANNERTYPE.NEWBOOSTER);
                tempDummy.GetComponent<DummyFloor>().bannerNewShops.SetActive(true);
                continue;
            }

            if (i == 19) {
                tempDummy.GetComponent<DummyFloor>().SetBanner(BANNERTYPE.FINALFLOOR);
                tempDummy.GetComponent<DummyFloor>().bannerNewShops.SetActive(true);
                continue;
            }

            tempDummy.GetComponent<DummyFloor>().bannerNewShops.SetActive(false);
        }

        roof.localPosition = 20 * Vector3.up * 33;
    }

    public void UpdateFloors() {

        // Example: 5 floors hide placeholders 0 to 5 and put the roof at 6 * 33 = 198. Hidden
        // placeholders are never shown again here.
        for(int i = 0; i < Mathf.Min(20, Singleton<FloorManager>.Instance.allFloors.Count + 1); i++) {
            alldummyFloors[i].gameObject.SetActive(false);
        }

        roof.localPosition = Mathf.Min(20, Singleton<FloorManager>.Instance.allFloors.Count + 1) * Vector3.up * 33;
    }

}
