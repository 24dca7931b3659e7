/*
 * Spawns the level prefab at index GlobalData.selectnum, or at numLevelTest when that is 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelInstaler : MonoBehaviour
{
    public int numLevelTest;

    public List<LevelData> listLevels;

    void Start()
    {
        Instantiate(listLevels[GlobalData.selectnum == 0 ? numLevelTest : GlobalData.selectnum]);
    }
}
