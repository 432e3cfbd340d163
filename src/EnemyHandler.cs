/*
 * Records enemies both by integer group and in one flat list, held by a single static instance,
 * and every 0.2 seconds, while a player exists, turns each enemy's AI on or off by its distance to
 * the players. AddEnemyToGroup fills both collections, so Awake must run before any static call
 * because it creates them. Update walks the flat list round-robin, at most 50 entries per tick,
 * resuming where the previous tick stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This class handles multiple systems related to the enemies
/// 
/// The system includes enemy groups, which contains a structured set of enemies.
/// </summary>
public class EnemyHandler : MonoBehaviour
{
    private static EnemyHandler enemyHandler;
    private float updateEnemiesTimer;
    private float updateEnemiesInterval;
    private List<GameObject> enemyList;
    private int updateEnemiesIndex;
    private List<GameObject> playerList;
    private Dictionary<int, List<GameObject>> enemyGroups;

    public static List<GameObject> GetEnemyGroup(int groupID)
    {
        // Unknown groups give null rather than an empty list.
        if (!enemyHandler.enemyGroups.ContainsKey(groupID))
            return null;
        return enemyHandler.enemyGroups[groupID];
    }

    public static void AddEnemyToGroup(GameObject enemy, int groupID)
    {
        if (!enemyHandler.enemyGroups.ContainsKey(groupID))
        {
            enemyHandler.enemyGroups.Add(groupID, new List<GameObject>());
        }
        enemyHandler.enemyGroups[groupID].Add(enemy);
        enemyHandler.enemyList.Add(enemy);
    }

    private void AddIndex()
    {
        updateEnemiesIndex++;
        // Wraps to the start so the next tick continues the cycle.
        if (updateEnemiesIndex >= enemyList.Count)
        {
            updateEnemiesIndex = 0;
        }
    }

    private void Awake()
    {
        enemyHandler = this;
        enemyList = new List<GameObject>();
        enemyGroups = new Dictionary<int, List<GameObject>>();
        updateEnemiesTimer = 0;
        updateEnemiesInterval = 0.2f;
        updateEnemiesIndex = 0;
    }
    private void Start()
    {
        playerList = LumiaCore.PlayerList;
    }
    private void Update()
    {
        if (LumiaCore.Player != null)
        {
            updateEnemiesTimer += Time.deltaTime;
            if(updateEnemiesTimer > updateEnemiesInterval)
            {
                updateEnemiesTimer = 0;
                // With 120 enemies, successive ticks check indices 0-49, 50-99, then 100-119
                // followed by 0-29.
                for(int i = 0; i < Mathf.Clamp(50, 0, enemyList.Count);i++)
                {
                    // Destroyed enemies compare equal to null in Unity; they are skipped but still
                    // advance the index.
                    if (enemyList[updateEnemiesIndex] != null)
                    {
                        bool active = false;
                        foreach(GameObject obj in playerList)
                        {
                            // A squared distance below 100 means within 10 units of any player.
                            if(LumiaMath.DistanceSquared(enemyList[updateEnemiesIndex].transform.position, obj.transform.position) < 100.0f)
                            {
                                active = true;
                            }
                        }

                        enemyList[updateEnemiesIndex].GetComponent<AIControllerScript>().Active = active;
                    }

                    AddIndex();
                }
            }
        }
    }
}
