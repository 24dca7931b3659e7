/*
 * Computer opponent for one owner value. StartEnemy sets a delay range from the difficulty and, if
 * vigre is set, starts a turn loop after GameLogik's start pause. Each turn it picks one of its
 * own cells and a target by the configured rules and sends a molecule between them. It reports
 * defeat when it has no cell, no molecule in flight and no attack in progress. It stops without
 * reporting when it finds no target and no other owner's molecule.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoviEnemy : MonoBehaviour
{
    public Whose nameEnemy;
    /// <summary>
    /// Whether this opponent acts; cleared when its loop ends.
    /// </summary>
    public bool vigre;
    private float minTimer;
    private float maxTimer;

    public SetSelectCountMy selectCountMy;
    public SetSelEnemy selEnemy;
    public SetSelecCountEnemy selecCountEnemy;

    public SetSpeed selSetSpeed;

    GameLogik gl { get { return GameLogik.singlton; } }

    public void StartEnemy()
    {
        // Delay ranges in seconds; hard waits 2 to 4 seconds between turns.
        switch (selSetSpeed)
        {
            case SetSpeed.easy:
                minTimer = 4;
                maxTimer = 6;
                break;
            case SetSpeed.normal:
                minTimer = 3;
                maxTimer = 5;
                break;
            case SetSpeed.hard:
                minTimer = 2;
                maxTimer = 4;
                break;
        }

        if (vigre) { StartCoroutine("Hodim"); }
    }

    IEnumerator Hodim()
    {
        yield return new WaitForSeconds(gl.timeStartPause);

        while (vigre)
        {
            Kletka selektKletka = SelectSvoi(selectCountMy);

            // Its own molecules in flight or a capture it is still fighting keep it alive, since
            // either can still give it a cell.
            if (selektKletka == null && !FindMolecul(true) && !FindAttack())
            {
                vigre = false;
                gl.GameOverEnemy(this);
                break;
            }
            Kletka enemyKletka = Selectenemy(selEnemy, selecCountEnemy, selektKletka);

            if (enemyKletka == null && !FindMolecul(false))
            {
                vigre = false;
                break;
            }

            // Sends only with both cells present and distinct while the source is still this
            // opponent's.
            if (selektKletka != null && enemyKletka != null && selektKletka != enemyKletka && selektKletka.currentVirus == nameEnemy)
            {
                selektKletka.InstMolecul(enemyKletka.gameObject);
            }

            yield return new WaitForSeconds(Random.Range(minTimer, maxTimer));
        }

        yield return null;
    }

    /// <summary>
    /// Collects own cells and picks one at random; with maxCount a strictly larger cell replaces
    /// it. So the random pick wins a tie among the largest, otherwise the first largest in the list
    /// does.
    /// </summary>
    Kletka SelectSvoi(SetSelectCountMy set)
    {
        List<Kletka> listKl = new List<Kletka>();

        for (int i = 0; i < gl.allListKletka.Count; i++)
        {
            if (gl.allListKletka[i].currentVirus == nameEnemy) { listKl.Add(gl.allListKletka[i]); }
        }
        if (listKl.Count == 0) { return null; }

        Kletka temp_kl = listKl[Random.Range(0, listKl.Count)];
        if (set == SetSelectCountMy.maxCount)
        {
            for (int i = 0; i < listKl.Count; i++)
            {
                if (listKl[i].countKletka > temp_kl.countKletka)
                {
                    temp_kl = listKl[i];
                }
            }
        }

        return temp_kl;
    }

    /// <summary>
    /// allEnemy excludes this opponent's cells, onlyUser keeps user and neutral cells, and
    /// nearestEnemy takes every cell except the chosen source, including its own. After a random
    /// pick, maxCount or minCount refine it like SelectSvoi.
    /// </summary>
    Kletka Selectenemy(SetSelEnemy set_1, SetSelecCountEnemy set_2, Kletka selectMyKletka)
    {
        List<Kletka> listKl = new List<Kletka>();

        if (set_1 == SetSelEnemy.allEnemy) //Выбирается любая клетка КРОМЕ СВОИХ
        {
            for (int i = 0; i < gl.allListKletka.Count; i++)
            {
                if (gl.allListKletka[i].currentVirus != nameEnemy)
                {
                    listKl.Add(gl.allListKletka[i]);
                }
            }
        }

        if (set_1 == SetSelEnemy.onlyUser) //Выбирается только клетка ИГРОКА и НЕЙТРАЛЬНАЯ
        {
            for (int i = 0; i < gl.allListKletka.Count; i++)
            {
                if (gl.allListKletka[i].currentVirus == Whose.user || gl.allListKletka[i].currentVirus == Whose.none)
                {
                    listKl.Add(gl.allListKletka[i]);
                }
            }
        }

        if (set_1 == SetSelEnemy.nearestEnemy) //Выбирается любая НО НЕ ТА ЧТО ИЗБРАНА ДЛЯ ПРИМЕНЕНИЯ НАПАДЕНИЯ
        {
            for (int i = 0; i < gl.allListKletka.Count; i++)
            {
                if (gl.allListKletka[i] != selectMyKletka)
                {
                    listKl.Add(gl.allListKletka[i]);
                }
            }
        }

        if (listKl.Count == 0) { return null; }

        Kletka temp_kl = listKl[Random.Range(0, listKl.Count)];
        if (set_2 == SetSelecCountEnemy.maxCount)
        {
            for (int i = 0; i < listKl.Count; i++)
            {
                if (listKl[i].countKletka > temp_kl.countKletka)
                {
                    temp_kl = listKl[i];
                }
            }
        }

        if (set_2 == SetSelecCountEnemy.minCount)
        {
            for (int i = 0; i < listKl.Count; i++)
            {
                if (listKl[i].countKletka < temp_kl.countKletka)
                {
                    temp_kl = listKl[i];
                }
            }
        }

        return temp_kl;
    }

    /// <summary>
    /// With svoi set, true if any molecule in flight is this opponent's; otherwise true if any
    /// belongs to another owner.
    /// </summary>
    bool FindMolecul(bool svoi)
    {
        if (gl.tempListMolekul.Count == 0) { return false; }

        for (int i = 0; i < gl.tempListMolekul.Count; i++)
        {
            if (svoi)
            {
                if (gl.tempListMolekul[i].typeVirus == nameEnemy) { return true; }
            }
            else
            {
                if (gl.tempListMolekul[i].typeVirus != nameEnemy) { return true; }
            }
        }

        return false;
    }

    /// <summary>
    /// True while any cell is mid-attack by this owner, as marked in Kletka.EnemyAttak.
    /// </summary>
    bool FindAttack()
    {
        for (int i = 0; i < gl.allListKletka.Count; i++)
        {
            if (gl.allListKletka[i].tempEnemyAttack == nameEnemy) { return true; }
        }

        return false;
    }
}

public enum SetSpeed
{
    easy,
    normal,
    hard
}

/// <summary>
/// How SelectSvoi picks among own cells.
/// </summary>
public enum SetSelectCountMy
{
    random,
    maxCount
}

/// <summary>
/// Which cells Selectenemy may target.
/// </summary>
public enum SetSelEnemy
{
    allEnemy,
    onlyUser,
    nearestEnemy
}

public enum SetSelecCountEnemy
{
    random,
    maxCount,
    minCount
}
