// Stand-in for Path-o-logical's PoolManager plug-in: a small working replacement. A SpawnPool (on the mall's pool
// prefab; the host sets its poolName and prefabs) registers itself in PoolManager.Pools when it wakes. Spawn gives a
// despawned copy of the named prefab again, or instantiates the prefab under the pool, activates it and sends
// OnSpawned; Despawn deactivates it, puts it back under the pool and sends OnDespawned.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        private Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string pKey]
        {
            get
            {
                SpawnPool tPool;
                if (!pools.TryGetValue(pKey, out tPool) || tPool == null)
                {
                    throw new KeyNotFoundException("PoolManager: no live SpawnPool named \"" + pKey + "\"");
                }
                return tPool;
            }
            set
            {
                pools[pKey] = value;
            }
        }
    }

    public sealed class SpawnPool : MonoBehaviour
    {
        public string poolName;
        public List<Transform> prefabs = new List<Transform>();

        private List<Transform> spawned = new List<Transform>();
        private List<Transform> despawned = new List<Transform>();
        private Dictionary<Transform, string> prefabNames = new Dictionary<Transform, string>();

        private void Awake()
        {
            PoolManager.Pools[poolName] = this;
        }

        public Transform Spawn(string pPrefabName)
        {
            return SpawnAt(pPrefabName, null);
        }

        public Transform Spawn(string pPrefabName, Vector3 pPosition, Quaternion pRotation)
        {
            // pRotation is ignored, so the instance keeps its own rotation, where PoolManager's
            // Spawn also sets the rotation it is given.
            return SpawnAt(pPrefabName, pPosition);
        }

        private Transform SpawnAt(string pPrefabName, Vector3? pPosition)
        {
            despawned.RemoveAll(pItem => pItem == null);
            Transform tInstance = despawned.Find(pItem => prefabNames[pItem] == pPrefabName);
            if (tInstance != null)
            {
                despawned.Remove(tInstance);
            }
            else
            {
                Transform tPrefab = prefabs.Find(pItem => pItem != null && pItem.gameObject.name == pPrefabName);
                if (tPrefab == null)
                {
                    throw new ArgumentException("SpawnPool \"" + poolName + "\": no prefab named \"" + pPrefabName + "\"");
                }
                tInstance = Instantiate(tPrefab, transform);
                prefabNames[tInstance] = pPrefabName;
            }
            spawned.Add(tInstance);
            if (pPosition.HasValue)
            {
                tInstance.position = pPosition.Value;
            }
            tInstance.gameObject.SetActive(true);
            Engine.SendMessage(tInstance.gameObject, "OnSpawned");
            return tInstance;
        }

        public void Despawn(Transform pInstance)
        {
            if (!spawned.Remove(pInstance))
            {
                Debug.LogError("SpawnPool \"" + poolName + "\": " + pInstance.gameObject.name + " was not spawned by this pool");
                return;
            }
            despawned.Add(pInstance);
            pInstance.parent = transform;
            pInstance.gameObject.SetActive(false);
            Engine.SendMessage(pInstance.gameObject, "OnDespawned");
        }
    }
}
