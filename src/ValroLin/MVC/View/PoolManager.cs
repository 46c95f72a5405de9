/*
 * Keeps a pool of inactive GameObjects for each resource path, along with a cache of prefabs
 * loaded from Resources. Callers take an instance by path, or through a view model's ResourcePath.
 * A stored instance is popped and reactivated; if there is none, a new one is instantiated at
 * ContentView.ITEM_SPAWN_POSITION. StoreGameObject detaches and deactivates an object and pushes
 * it back onto its path's stack, creating that stack on first use. Allocate prewarms a pool by
 * creating instances and storing them straight away.
 */
namespace ValroLin.MVC.View
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using ValroLin.MVC.Controller;
    using ValroLin.UI;

    public class PoolManager : MonoSingletone<PoolManager>
    {
        /// <summary>
        /// Prefab cache keyed by resource path, so each path goes through Resources.Load at most
        /// once and later instances reuse the cached result.
        /// </summary>
        private Dictionary<string, GameObject> resourcePrefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// One stack per path, so the object stored most recently is the first one handed out
        /// again.
        /// </summary>
        private Dictionary<string, Stack<GameObject>> gameObjectStackDictionary = new Dictionary<string, Stack<GameObject>>();

        public PoolManager()
        {
        }

        protected void Awake()
        {
        }

        protected void Start()
        {
        }

        protected void Update()
        {
        }

        public void Allocate(string path, int count)
        {
            // A count of zero or less creates nothing; Allocate(path, 3) leaves three inactive
            // instances waiting on that path's stack.
            for (int i = 0; i < count; i++)
            {
                GameObject go = CreateGameObject(path);
                StoreGameObject(path, go);
            }
        }

        public GameObject GetGameObjectByResourcePath(string resourcePath)
        {
            // A path that has never been stored falls through to creating a fresh instance, just
            // like a path whose stack is empty.
            if (gameObjectStackDictionary.ContainsKey(resourcePath))
            {
                Stack<GameObject> goStack = gameObjectStackDictionary[resourcePath];

                if (goStack.Count > 0)
                {
                    // Pooled objects were deactivated when stored, so they must be reactivated
                    // here; freshly created instances come out active from Instantiate and are
                    // left as they are.
                    GameObject poolObj = goStack.Pop();
                    poolObj.SetActive(true);
                    return poolObj;
                }
                else
                {

                    return CreateGameObject(resourcePath);
                }
            }
            else
            {
                return CreateGameObject(resourcePath);
            }
        }

        public GameObject GetGameObjectByViewModel(ViewModel vm)
        {
            return GetGameObjectByResourcePath(vm.ResourcePath);
        }

        public void StoreGameObject(ViewModel vm, GameObject poolObj)
        {
            StoreGameObject(vm.ResourcePath, poolObj);
        }

        public void StoreGameObject(string resourcePath, GameObject poolObj)
        {
            // Detaching first means the pooled object no longer moves with, or is destroyed along
            // with, the parent it had while in use.
            poolObj.transform.parent = null;
            poolObj.SetActive(false);

            // The stack for a path is created lazily by the first store, so Allocate or any return
            // can start a new pool.
            if (!gameObjectStackDictionary.ContainsKey(resourcePath))
            {
                Stack<GameObject> goStack = new Stack<GameObject>();
                gameObjectStackDictionary.Add(resourcePath, goStack);
            }
            
            gameObjectStackDictionary[resourcePath].Push(poolObj);
        }

        protected GameObject CreateGameObject(string resourcePath)
        {
            GameObject loadedPrefab;

            if (resourcePrefabs.ContainsKey(resourcePath))
            {
                loadedPrefab = resourcePrefabs[resourcePath];
            }
            else
            {
                // The cast gives null when the loaded asset is not a GameObject, and that result
                // is cached for the path like any other.
                loadedPrefab = Resources.Load(resourcePath) as GameObject;
                resourcePrefabs.Add(resourcePath, loadedPrefab);
            }


            // New instances get the shared spawn position, identity rotation and no parent,
            // whether or not they are later pooled.
            return Object.Instantiate(loadedPrefab, ContentView.ITEM_SPAWN_POSITION, Quaternion.identity);
        }
    }
}
