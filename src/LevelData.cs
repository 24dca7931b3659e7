/*
 * Level prefab setup. It spawns one cell per non-null installer with that installer's owner and
 * starting count, registers each cell with GameLogik, and starts the listed enemy controllers. It
 * then hands GameLogik this same list and begins the user-defeat check.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelData : MonoBehaviour
{
    public List<Installer> listInst;

    public List<MoviEnemy> listEnemy;


    void Start()
    {
        for (int i = 0; i < listInst.Count; i++)
        {
            if (listInst[i] == null) { continue; }

            GameObject go = Instantiate(GameLogik.singlton.prefabKletka, listInst[i].transform.position, listInst[i].transform.rotation);
            Kletka kl = go.GetComponent<Kletka>();
            kl.currentVirus = listInst[i].currentVirus;
            kl.countKletka = listInst[i].startCount;

            GameLogik.singlton.allListKletka.Add(kl);
        }

        for (int i = 0; i < listEnemy.Count; i++)
        {
            if (listEnemy[i] == null) { continue; }

            listEnemy[i].StartEnemy();

        }

        GameLogik.singlton.listEnemy = listEnemy;


        GameLogik.singlton.StartFindUser();
    }
}
