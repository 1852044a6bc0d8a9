/*
 * Holds a single scene-wide pool of inactive copies of one prefab, created up front, handed out by
 * activation and reclaimed by deactivation.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    public static ObjectPool Instance;

    [SerializeField]
    private int _initialPoolSize = 50;
    [SerializeField]
    private GameObject _objectPrefab;

    private Queue<GameObject> _pool = new Queue<GameObject>();
    private void Awake()
    {
        // A second pool destroys itself and returns before filling, so only the first instance
        // ever creates objects.
        if(Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        for (int i = 0; i < _initialPoolSize; i++)
        {
            GameObject obj = Instantiate(_objectPrefab, transform);
            obj.SetActive(false);
            _pool.Enqueue(obj);
        }
    }

    public GameObject GetGameObject()
    {
        // When the pool is empty, a fresh copy is instantiated under the pool rather than failing.
        // That copy joins the queue only once it is returned.
        if (_pool.Count > 0)
        {
            GameObject obj = _pool.Dequeue();
            obj.SetActive(true);
            return obj;
        }
        else
        {
            return Instantiate(_objectPrefab, transform);
        }
    }

    public void ReturnObject(GameObject obj, bool makePoolParent = false)
    {
        // makePoolParent moves the object back under the pool. Otherwise it stays inside whatever
        // it was attached to while in use.
        if(makePoolParent)
        {
            obj.transform.parent = transform;
        }
        obj.SetActive(false);
        _pool.Enqueue(obj);
    }
}
