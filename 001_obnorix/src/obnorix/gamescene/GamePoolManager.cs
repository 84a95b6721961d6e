/*
 * Keeps deactivated GameObjects in per-type stacks so they can be reused instead of created again.
 * Store picks a pool from the object's tag, moves the object under that pool's holder, pushes it
 * once and deactivates it. GetGO pops the newest object of a type or returns null, and the caller
 * then has to create one. Awake must run first, because it sets the shared instance and creates
 * the dictionary that both methods use.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace obnorix.gamescene
{
    public class GamePoolManager : MonoBehaviour
    {
        /// <summary>
        /// Tag-Based Pooling
        /// </summary>

        private const string kGridTile = "Tile";
        /// <summary>
        /// Store matches go.tag against these strings, so they must equal the Unity tags exactly.
        /// LevelItemGrid maps to LEVEL_GRID_ITEM and WordListItemGrid maps to WORD_LIST_ITEM.
        /// </summary>
        private const string kClueTile = "ClueTile";
        private const string kLevelItem = "LevelItem";
        private const string kLevelItemGrid = "LevelItemGrid";
        private const string kWordListItemGrid = "WordListItemGrid";

        public enum PoolType { GRID_TILE = 0, CLUE_TILE = 1, LEVEL_ITEM = 2, LEVEL_GRID_ITEM=3, WORD_LIST_ITEM=4 };

        /// <summary>
        /// Set in Awake, so if there is more than one manager, the last one to wake is the one
        /// reached through instance.
        /// </summary>
        public static GamePoolManager instance;

        /// <summary>
        /// Holder objects that stored items are parented under. Each must be assigned before an
        /// object of its type is stored.
        /// </summary>
        public GameObject gridTilePool;
        public GameObject clueTilePool;
        public GameObject levelItemPool;
        public GameObject levelItemGridPool;
        public GameObject wordListItemPool;


        /// <summary>
        /// A stack is created on the first Store of its type, so GetGO for a type never stored
        /// finds no key and returns null.
        /// </summary>
        Dictionary<PoolType, Stack<GameObject>> pool;

        static Dictionary<string, int> gm;

        void Awake()
        {
            instance = this;

            pool = new Dictionary<PoolType, Stack<GameObject>>();
        }

        public void Store (GameObject go)
        {
            switch (go.tag)
            {
                case kGridTile:
                    // Passing false keeps the object's local position, rotation and scale, not its
                    // world placement.
                    go.transform.SetParent(gridTilePool.transform, false);

                    if (!pool.ContainsKey(PoolType.GRID_TILE))
                    {
                        pool.Add(PoolType.GRID_TILE, new Stack<GameObject>());
                    }

                    // The Contains scan stops an object stored twice from being pushed twice and
                    // later handed to two callers. It takes time linear in the stack size.
                    if (!pool[PoolType.GRID_TILE].Contains(go))
                    {
                        pool[PoolType.GRID_TILE].Push(go);
                    }
                    break;
                case kClueTile:
                    go.transform.SetParent(clueTilePool.transform, false);
                    if (!pool.ContainsKey(PoolType.CLUE_TILE))
                    {
                        pool.Add(PoolType.CLUE_TILE, new Stack<GameObject>());
                    }


                    if (!pool[PoolType.CLUE_TILE].Contains(go))
                    {
                        pool[PoolType.CLUE_TILE].Push(go);
                    }
                    break;
                case kLevelItem:
                    go.transform.SetParent(levelItemPool.transform, false);
                    if (!pool.ContainsKey(PoolType.LEVEL_ITEM))
                    {
                        pool.Add(PoolType.LEVEL_ITEM, new Stack<GameObject>());
                    }

                    if (!pool[PoolType.LEVEL_ITEM].Contains(go))
                    {
                        pool[PoolType.LEVEL_ITEM].Push(go);
                    }
                    break;
                case kLevelItemGrid:
                    go.transform.SetParent(levelItemGridPool.transform, false);
                    if (!pool.ContainsKey(PoolType.LEVEL_GRID_ITEM))
                    {
                        pool.Add(PoolType.LEVEL_GRID_ITEM, new Stack<GameObject>());
                    }

                    if (!pool[PoolType.LEVEL_GRID_ITEM].Contains(go))
                    {
                        pool[PoolType.LEVEL_GRID_ITEM].Push(go);
                    }
                    break;
                case kWordListItemGrid:
                    go.transform.SetParent(wordListItemPool.transform, false);
                    
                    if (!pool.ContainsKey(PoolType.WORD_LIST_ITEM))
                    {
                        pool.Add(PoolType.WORD_LIST_ITEM, new Stack<GameObject>());
                    }

                    if (!pool[PoolType.WORD_LIST_ITEM].Contains(go))
                    {
                        pool[PoolType.WORD_LIST_ITEM].Push(go);
                    }
                    break;
                default:
                    // Objects with any other tag are not pooled. Destroy takes effect only at the
                    // end of the frame, so the SetActive call below still runs on the object.
                    Destroy(go);
                    break;
            }

            // Stored objects stay inactive, and GetGO does not reactivate them, so callers must
            // call SetActive(true).
            go.SetActive(false);
        }

        /// <summary>
        /// Last stored is first returned: after storing A and then B, calls return B, then A, then
        /// null.
        /// </summary>
        public GameObject GetGO(PoolType type)
        {
            switch (type)
            {
                case PoolType.GRID_TILE:
                    if (pool.ContainsKey(PoolType.GRID_TILE) &&
                        pool[PoolType.GRID_TILE].Count > 0)
                    {
                        return pool[PoolType.GRID_TILE].Pop();
                    }
                    break;
                case PoolType.CLUE_TILE:
                    if (pool.ContainsKey(PoolType.CLUE_TILE) &&
                        pool[PoolType.CLUE_TILE].Count > 0)
                    {
                        return pool[PoolType.CLUE_TILE].Pop();
                    }
                    break;
                case PoolType.LEVEL_ITEM:
                    if (pool.ContainsKey(PoolType.LEVEL_ITEM) &&
                        pool[PoolType.LEVEL_ITEM].Count > 0)
                    {
                        return pool[PoolType.LEVEL_ITEM].Pop();
                    }
                    break;
                case PoolType.LEVEL_GRID_ITEM:
                    if (pool.ContainsKey(PoolType.LEVEL_GRID_ITEM) &&
                        pool[PoolType.LEVEL_GRID_ITEM].Count > 0)
                    {
                        return pool[PoolType.LEVEL_GRID_ITEM].Pop();
                    }
                    break;
                case PoolType.WORD_LIST_ITEM:
                    if (pool.ContainsKey(PoolType.WORD_LIST_ITEM) &&
                        pool[PoolType.WORD_LIST_ITEM].Count > 0)
                    {
                        return pool[PoolType.WORD_LIST_ITEM].Pop();
                    }
                    break;
            }

            return null;
        }
    }
}
