/*
 * Plays a one-shot effect on a pooled compartment sprite: it scales from 1 to 5 while fading out
 * over half a second, then despawns to the "Assets" pool. OnSpawned resets scale and alpha so a
 * reused instance starts visible.
 */
using UnityEngine;
using PathologicalGames;

public class ShelfCompartment : MonoBehaviour {

    public SpriteRenderer compartment;

    public void MakeStockEffect() {

        // Cancelling first stops earlier tweens from overlapping or despawning twice.
        LeanTween.cancel(gameObject);

        LeanTween.value(gameObject, SetStockScale, 1, 5, 0.5f);
        LeanTween.value(gameObject, SetStockAlpha, 1, 0, 0.5f).setOnComplete(() => {
            PoolManager.Pools["Assets"].Despawn(transform);
        });
    }

    private void SetStockAlpha(float pValue) {
        compartment.color = new Color(1, 1, 1, pValue);
    }

    private void SetStockScale(float pValue) {
        compartment.gameObject.transform.localScale = new Vector3(pValue, pValue);
    }

    public void OnSpawned() {
        SetStockAlpha(1);
        SetStockScale(1);
    }

}
