// Stand-in for PoolManager (PathologicalGames): named pools made on first use in the current
// scene. Spawn reuses a despawned copy of the same prefab or clones it; particle systems play and
// go back to the pool when they have finished.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string name]
        {
            get
            {
                SpawnPool pool;
                // An unknown name makes a new pool here, on a new object in the current scene.
                // PoolManager's own Pools indexer throws KeyNotFoundException for a pool that was
                // never created.
                if (!pools.TryGetValue(name, out pool) || !pool)
                {
                    pool = new GameObject(name).AddComponent<SpawnPool>();
                    pools[name] = pool;
                }
                return pool;
            }
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        readonly List<Transform> despawned = new List<Transform>();

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            Transform t = Take(prefab, transform);
            t.position = pos;
            t.rotation = rot;
            t.gameObject.SetActive(true);
            return t;
        }

        public Transform Spawn(Transform prefab, Transform parent)
        {
            Transform t = Take(prefab, parent);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.gameObject.SetActive(true);
            return t;
        }

        public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot)
        {
            ParticleSystem ps = Spawn(prefab.transform, pos, rot).GetComponent<ParticleSystem>();
            ps.Play();
            StartCoroutine(DespawnWhenDone(ps));
            return ps;
        }

        public void Despawn(Transform instance)
        {
            if (!prefabOf.ContainsKey(instance) || despawned.Contains(instance)) return;
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
            despawned.Add(instance);
        }

        Transform Take(Transform prefab, Transform parent)
        {
            Transform t = despawned.FirstOrDefault(d => d && prefabOf[d] == prefab);
            if (t != null) despawned.Remove(t);
            else
            {
                t = Instantiate(prefab);
                t.gameObject.SetActive(false);
                prefabOf[t] = prefab;
            }
            t.SetParent(parent, false);
            return t;
        }

        IEnumerator DespawnWhenDone(ParticleSystem ps)
        {
            while (ps && ps.isPlaying) yield return null;
            if (ps) Despawn(ps.transform);
        }
    }
}
