/*
 * Central match controller, reached through a static instance that is looked up on demand. It
 * holds the drag-selection state shared with the cells: chosen source cells, the drag flag, the
 * aimed target and the cell under the pointer. It also keeps the lists of all cells, in-flight
 * molecules and enemy controllers, plus the owner colors and the result panels. A coroutine polls
 * until the user owns neither a cell nor a molecule, then shows the lose panel. Removing the last
 * enemy controller shows the win panel and may unlock a level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameLogik : MonoBehaviour
{
    private static GameLogik _singlton;
    public static GameLogik singlton
    {
        get
        {
            // Falls back to a scene search when Awake has not set the instance yet.
            if (_singlton == null) { _singlton = FindObjectOfType<GameLogik>(); }
            return _singlton;
        }
    }

    /// <summary>
    /// Source cells of the current gesture; each stays highlighted until ClearTempData.
    /// </summary>
    public List<Kletka> selectList;
    public bool drag;
    /// <summary>
    /// The cell the drag aims at. currentkletka is the cell under the pointer; it is cleared on
    /// exit, and a release while it is null cancels the move.
    /// </summary>
    public Kletka targetKletka;
    public Kletka currentkletka;

    public Pool poolMolekul;

    public List<Kletka> allListKletka;
    public List<MolekiulMovi> tempListMolekul;
    public List<MoviEnemy> listEnemy;

    public SpriteRenderer colNone;
    public SpriteRenderer colUser;
    public SpriteRenderer colViir_1;
    public SpriteRenderer colViir_2;
    public SpriteRenderer colViir_3;

    public GameObject prefabKletka;

    public GameObject PanelWin;
    public GameObject PanelLose;
    public GameObject PanelLoading;

    public float timeFindUser;

    /// <summary>
    /// Every reflexADS-th call of LoadSceneSL tries the ad scene; with 3 the counts 3, 6 and 9 do.
    /// </summary>
    public int reflexADS;

    public float timeStartPause;

    void Awake()
    {
        _singlton = this;
    }


    void Start ()
    {
        poolMolekul = GetComponent<Pool>();

        SoundManager.singlton.PlayeSoundFon(0);
    }

    public void StartFindUser()
    {
        StartCoroutine("FindUser");
    }

    /// <summary>
    /// Checks cells first and molecules only if no cell is the user's, so molecules still in flight
    /// keep the user alive. Waits timeFindUser seconds between checks.
    /// </summary>
    IEnumerator FindUser()
    {
        bool stopCorutine = false;

        while (!stopCorutine)
        {
            bool gameUser = false;

            for (int i = 0; i < allListKletka.Count; i++)
            {
                if (allListKletka[i].currentVirus == Whose.user)
                {
                    gameUser = true;
                    break;
                }
            }

            if (!gameUser)
            {
                for (int i = 0; i < tempListMolekul.Count; i++)
                {
                    if (tempListMolekul[i].typeVirus == Whose.user)
                    {
                        gameUser = true;
                        break;
                    }
                }
            }

            if (gameUser)
            {
                yield return new WaitForSeconds(timeFindUser);
            }
            else
            {
                stopCorutine = true;
            }
        }

        // Reached only after a check finds nothing owned by the user.
        GameOverUser();
    }

    /// <summary>
    /// Counts the non-null entries left after removal, so destroyed controllers still in the list
    /// do not hold back the win.
    /// </summary>
    public void GameOverEnemy(MoviEnemy me)
    {
        listEnemy.Remove(me);

        int count = 0;
        for (int i = 0; i < listEnemy.Count; i++)
        {
            if (listEnemy[i] != null) { count++; }
        }

        if (count == 0)
        {
            Pobeda();
        }
    }

    public void GameOverUser()
    {
        SoundManager.singlton.PlaySoundGame(3);
        PanelLose.SetActive(true);
    }

    public void LoadSceneSL()
    {
        GlobalData.countAdvertisement++;

        PanelWin.SetActive(false);
        PanelLose.SetActive(false);
        PanelLoading.SetActive(true);

        // The ad scene loads only on a multiple of the counter with a local-area connection; every
        // other case goes to level select.
        if (GlobalData.countAdvertisement % reflexADS == 0)
        {
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("ADSScene");
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("SelectLevel");
            }
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("SelectLevel");
        }
    }

    public void Pobeda()
    {
        SoundManager.singlton.PlaySoundGame(4);

        // "MNL" holds the highest unlocked level and rises by only one per win. For example,
        // stored 2 after winning level 5 becomes 3.
        int i = PlayerPrefs.GetInt("MNL");
        if (i < GlobalData.selectnum)
        {
            i++;
            PlayerPrefs.SetInt("MNL", i);
            GlobalData.maxNum = i;
        }

        PanelWin.SetActive(true);
    }

    /// <summary>
    /// Unhighlights and forgets all sources and the target and ends the drag; currentkletka is left
    /// as it is.
    /// </summary>
    public void ClearTempData()
    {
        if (drag) { drag = false; }

        for (int i = 0; i < selectList.Count; i++)
        {
            selectList[i].SetObvodka(false);
        }
        selectList.Clear();

        if (targetKletka != null)
        {
            targetKletka.SetObvodka(false);
            targetKletka = null;
        }
    }

    public void AddSelectList(Kletka kl)
    {
        kl.SetObvodka(true);
        // Highlights every time but lists a cell once, so it cannot send twice in one move.
        if (!selectList.Contains(kl)) { selectList.Add(kl); }
    }

    public void StartHod()
    {
        for (int i = 0; i < selectList.Count; i++)
        {
            // A source that is also the target sends nothing.
            if (selectList[i] != targetKletka)
            {
                selectList[i].InstMolecul(targetKletka.gameObject);
            }
        }

        ClearTempData();
    }
}
