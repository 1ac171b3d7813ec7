/*
 * Persistent singleton whose three handlers all have empty bodies, so it does no work.
 */
using UnityEngine;

public class FBManager : SingletonPermanent<FBManager>
{
    void Awake()
    {
    }

    void InitCallback()
    {
    }

    void OnHideUnity(bool isGameShown)
    {
    }
}
