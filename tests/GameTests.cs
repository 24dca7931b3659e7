/*
 * Drives the game end to end through GameHost. Each test loads a level or scene with a text
 * command such as "level 1", "drag 0 1" or "send Type Method arg", moves game time on with Wait or
 * Step, then checks GameLogik.singlton's cells, groups and panels, along with PlayerPrefs,
 * GlobalData and the console log. The constructor runs before every test and resets state that
 * lives outside any one scene. Tests run one at a time because that state is shared. Cell indexes
 * follow each level's installer order, as the level test checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The game's singletons, GlobalData, PlayerPrefs and the scene are shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each part of the game started as the program starts it, through GameHost's scenes and commands.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects every Console line that a test causes. The sound and error checks search this text
    /// for lines such as "sound: send".
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        Console.SetOut(log);
        // Cleared so that the language and saved-level checks start with no stored Lang or MNL
        // value.
        PlayerPrefs.DeleteAll();
        // Zeroed so that the continue test counts adverts from its first call.
        GlobalData.countAdvertisement = 0;
        // A local network is the case in which the third continue is expected to go to the advert
        // scene.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.quitRequested = false;
    }

    /// <summary>
    /// Read again on each use, so after every "level" command the helpers see that scene's
    /// GameLogik.
    /// </summary>
    static GameLogik gl { get { return GameLogik.singlton; } }
    static Kletka Cell(int i) { return gl.allListKletka[i]; }
    /// <summary>
    /// Unit counts of all cells in installer order, used to compare whole-board states.
    /// </summary>
    static List<int> Counts() { return gl.allListKletka.Select(k => k.countKletka).ToList(); }

    [Fact]
    public void BootAsksForLevelSelection()
    {
        GameHost.sceneAsked = null;
        GameHost.Boot();
        Assert.Equal("SelectLevel", GameHost.sceneAsked);
    }

    [Fact]
    public void LevelPutsACellAtEachInstallerAndStartsTheRivals()
    {
        // Level 0 is looked up in listLevels through numLevelTest rather than through index 0.
        // Level 2 uses its own index.
        foreach (int level in new[] { 0, 2 })
        {
            GameHost.Command("level " + level);
            LevelInstaler li = Object.FindObjectOfType<LevelInstaler>();
            List<Installer> inst = li.listLevels[level == 0 ? li.numLevelTest : level].listInst;
            Assert.Equal(inst.Select(i => (i.currentVirus, i.startCount, i.transform.position)),
                gl.allListKletka.Select(k => (k.currentVirus, k.countKletka, k.transform.position)));
        }
        // By 3.5 seconds a rival is expected to have sent a group, which logs the send sound.
        GameHost.Wait(3.5f);
        Assert.Contains("sound: send", log.ToString());
    }

    [Fact]
    public void DragSendsHalfAsAGroupThatArrives()
    {
        GameHost.Command("level 1");
        // With 7 units, the test expects a group of 3 sent and 3 units left. After 1.2 seconds the
        // group has landed on cell 1, which stays neutral at 3, and the group object is
        // deactivated.
        Cell(0).countKletka = 7;
        GameHost.Command("drag 0 1");
        Assert.Equal(3, Cell(0).countKletka);
        MolekiulMovi group = gl.tempListMolekul.Single();
        Assert.Equal((Whose.user, 3), (group.typeVirus, group.countMolekul));
        GameHost.Wait(1.2f);
        Assert.Empty(gl.tempListMolekul);
        Assert.False(group.gameObject.activeSelf);
        Assert.Equal((Whose.none, 3), (Cell(1).currentVirus, Cell(1).countKletka));
    }

    [Fact]
    public void DragOverOwnCellsChainsThemAndGroupsFaceTheTarget()
    {
        GameHost.Command("level 2");
        Cell(1).currentVirus = Whose.user;
        // Passing through own cell 1 on the way to cell 2 makes both cells senders. Afterwards
        // their counts are expected to be 10 and 2.
        GameHost.Command("drag 0 1 2");
        Assert.Equal(new[] { 10, 2 }, Counts().Take(2));
        GameHost.Command("drag 0 3");
        Vector3 from = Cell(0).transform.position;
        // Each group must start on the line from cell 0 toward its own target, to within one
        // degree.
        Assert.True(Vector3.Angle(gl.tempListMolekul[0].transform.position - from, Cell(2).transform.position - from) < 1);
        Assert.True(Vector3.Angle(gl.tempListMolekul[2].transform.position - from, Cell(3).transform.position - from) < 1);
    }

    [Fact]
    public void NothingIsSentOffACellFromAnotherOwnersCellOrFromACellOfOne()
    {
        GameHost.Command("level 1");
        Cell(1).countKletka = 1;
        List<int> before = Counts();
        // Each drag is invalid in a different way: a path ending in "-", starting on rival cell 2,
        // starting on user cell 1 while it holds one unit, or a drag over one cell only. Cell 1 is
        // neutral except when it is the sender.
        foreach (string drag in new[] { "drag 0 1 -", "drag 2 1", "drag 1 0", "drag 0" })
        {
            Cell(1).currentVirus = drag == "drag 1 0" ? Whose.user : Whose.none;
            GameHost.Command(drag);
        }
        Assert.Empty(gl.tempListMolekul);
        Assert.Equal(before, Counts());
        Assert.Empty(gl.selectList);
    }

    [Fact]
    public void ArrivalFightsTakesRecoloursAndPushes()
    {
        GameHost.Command("level 1");
        // 16 against 5: the expected 3 units left after the capture fit a group of 8 beating 5
        // defenders.
        Cell(0).countKletka = 16;
        Cell(1).countKletka = 5;
        GameHost.Command("drag 0 1");
        GameHost.Wait(1.2f);
        Assert.Equal((Whose.user, 3), (Cell(1).currentVirus, Cell(1).countKletka));
        Assert.Equal(gl.colUser.color, Cell(1).yadro.startColor);
        // The arrival pushes the captured cell along +x at a speed between 0.3 and 0.4.
        Assert.InRange(Cell(1).rb2D.velocity.x, 0.3f, 0.4f);

        Cell(1).rb2D.velocity = new Vector3();
        // A hit from its own side adds a unit and pushes the cell away from a source one unit to
        // its left, here at 15 on x. The next step then adds one more unit.
        Cell(1).AttakMolekul(400, Whose.user, Cell(1).transform.position - new Vector3(1, 0, 0));
        Assert.Equal(4, Cell(1).countKletka);
        Assert.Equal(15f, Cell(1).rb2D.velocity.x, 3);
        GameHost.Step();
        Assert.Equal(5, Cell(1).countKletka);
    }

    [Fact]
    public void ACapturedCellLeavesTheSelection()
    {
        GameHost.Command("level 1");
        gl.drag = true;
        gl.AddSelectList(Cell(0));
        // 100 rival units take the cell. After a second it belongs to virus_1, must leave the
        // selection, and its outline effect must stop.
        Cell(0).AttakMolekul(100, Whose.virus_1, new Vector3());
        GameHost.Wait(1);
        Assert.Equal(Whose.virus_1, Cell(0).currentVirus);
        Assert.Empty(gl.selectList);
        Assert.False(Cell(0).obvodka.isPlaying);
    }

    [Fact]
    public void OwnedCellsGrowNeutralOnesDoNot()
    {
        GameHost.Command("level 1");
        GameHost.Wait(2.5f);
        // Cell 1, the neutral one, is expected to stay at 6, while owned cells 0 and 2 reach 22
        // and 12.
        Assert.Equal(new[] { 22, 6, 12 }, Counts());
    }

    [Fact]
    public void RivalsMoveOnTheirSpeedsTimer()
    {
        foreach (var (speed, min, max) in new[] { (SetSpeed.easy, 4, 6), (SetSpeed.normal, 3, 5), (SetSpeed.hard, 2, 4) })
        {
            GameHost.Command("level 1");
            MoviEnemy me = gl.listEnemy[0];
            // The rival is stopped while its speed is changed and restarted, then enabled again.
            me.vigre = false;
            me.selSetSpeed = speed;
            me.StartEnemy();
            me.vigre = true;
            // Large counts keep both sides alive for the whole run. Each drop in cell 2's count
            // marks one send by the rival.
            Cell(0).countKletka = 100000;
            Cell(2).countKletka = 1000;
            List<float> moves = new List<float>();
            for (int f = 0, last = 1000; f < 1000; f++, last = Cell(2).countKletka)
            {
                GameHost.Step();
                if (Cell(2).countKletka < last) { moves.Add(Time.time); }
            }
            float[] gaps = moves.Zip(moves.Skip(1), (a, b) => b - a).ToArray();
            // Every gap between sends must fall inside the speed's range with 0.05 seconds of
            // slack, for example 4 to 6 seconds for easy. At least two gaps are needed.
            Assert.True(gaps.Length >= 2 && gaps.All(g => g > min - 0.05f && g < max + 0.05f), speed + ": " + string.Join(" ", gaps));
        }
    }

    [Fact]
    public void RivalsPickTheirSenderAndTargetBySettings()
    {
        // Level 2: 0 user, 1 none, 2 virus_1 (the mover), 3 virus_2, 4 none.
        var cases = new[]
        {
            (SetSelectCountMy.random, SetSelEnemy.allEnemy, SetSelecCountEnemy.maxCount, new[] { 20, 5, 10, 30, 8 }, 3),
            (SetSelectCountMy.random, SetSelEnemy.onlyUser, SetSelecCountEnemy.minCount, new[] { 20, 5, 10, 1, 8 }, 1),
            (SetSelectCountMy.maxCount, SetSelEnemy.nearestEnemy, SetSelecCountEnemy.maxCount, new[] { 20, 5, 40, 10, 50 }, 2),
        };
        // Case one: among cells 0, 1, 3 and 4, the largest count is 30 at cell 3. Case two: the
        // target is neutral cell 1 with 5, the smallest of cells 0, 1 and 4, passing over
        // virus_2's cell 3 with 1. Case three also gives cell 4 to virus_1.
        foreach (var (my, enemy, count, counts, target) in cases)
        {
            GameHost.Command("level 2");
            // The second rival is switched off so that only virus_1 acts.
            gl.listEnemy[1].vigre = false;
            MoviEnemy me = gl.listEnemy[0];
            (me.selectCountMy, me.selEnemy, me.selecCountEnemy) = (my, enemy, count);
            for (int i = 0; i < 5; i++) { Cell(i).countKletka = counts[i]; }
            if (my == SetSelectCountMy.maxCount) { Cell(4).currentVirus = Whose.virus_1; }
            GameHost.Wait(5.5f);
            // The target is identified as the one cell set moving by the push of an arrival.
            Assert.Equal(new[] { target }, Enumerable.Range(0, 5).Where(i => Cell(i).rb2D.velocity.magnitude > 0));
        }
    }

    [Fact]
    public void ARivalIsOutOnlyWithNoCellNoGroupAndNoAttack()
    {
        GameHost.Command("level 0");
        Cell(1).currentVirus = Whose.user;
        // By the test's name, a pending attack by virus_1 keeps that rival in play even once it
        // holds no cell.
        Cell(0).tempEnemyAttack = Whose.virus_1;
        GameHost.Wait(4);
        Cell(0).tempEnemyAttack = Whose.none;
        // A virus_1 group put straight into the in-flight list must also keep the rival in.
        // Clearing the list lets the win show.
        MolekiulMovi group = gl.poolMolekul.GetObject().GetComponent<MolekiulMovi>();
        group.typeVirus = Whose.virus_1;
        gl.tempListMolekul.Add(group);
        GameHost.Wait(6);
        Assert.False(gl.PanelWin.activeSelf);
        gl.tempListMolekul.Clear();
        GameHost.Wait(6);
        Assert.True(gl.PanelWin.activeSelf);
    }

    [Fact]
    public void WinningALevelPastTheSavedOneRaisesItByOne()
    {
        // Level 1 is won twice. The first win raises the saved MNL and maxNum from 0 to 1. The
        // second leaves them at 1, because level 1 is then not past the saved level.
        foreach (int expected in new[] { 1, 1 })
        {
            GameHost.Command("level 1");
            Cell(0).countKletka = 100;
            GameHost.Command("drag 0 2");
            GameHost.Wait(4);
            Assert.True(gl.PanelWin.activeSelf);
            Assert.Equal((expected, expected), (PlayerPrefs.GetInt("MNL"), GlobalData.maxNum));
        }
    }

    [Fact]
    public void OnlyTheLastRivalOutWins()
    {
        GameHost.Command("level 2");
        // Level 2 has two rivals. The first call leaves one rival, so there is no win. The second
        // call, again at index 0, is expected to end the last rival.
        gl.GameOverEnemy(gl.listEnemy[0]);
        Assert.False(gl.PanelWin.activeSelf);
        gl.GameOverEnemy(gl.listEnemy[0]);
        Assert.True(gl.PanelWin.activeSelf);
    }

    [Fact]
    public void ThePlayerLosesWithNoCellAndNoGroupLeft()
    {
        GameHost.Command("level 1");
        GameHost.Command("drag 0 2");
        // Cell 0 is taken at once, leaving only the group in flight toward cell 2. The loss panel
        // is expected after that group lands, between 1.1 and 2.6 seconds.
        Cell(0).currentVirus = Whose.virus_1;
        GameHost.Wait(1.1f);
        Assert.False(gl.PanelLose.activeSelf);
        GameHost.Wait(1.5f);
        Assert.True(gl.PanelLose.activeSelf);
        Assert.Contains("sound: loss", log.ToString());
    }

    [Fact]
    public void ContinueShowsLoadingAndTheAdvertOnEveryThirdCallOverTheLocalNetwork()
    {
        List<string> asked = new List<string>();
        for (int i = 1; i <= 6; i++)
        {
            GameHost.Command("level 1");
            GameObject loading = gl.PanelLoading;
            // Calls 3 and 6 are third calls. On the sixth, the carrier network applies, so only
            // call 3 asks for ADSScene.
            if (i == 6) { Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork; }
            GameHost.Command("send GameLogik LoadSceneSL");
            Assert.True(loading.activeSelf);
            asked.Add(GameHost.sceneAsked);
        }
        Assert.Equal(new[] { "SelectLevel", "SelectLevel", "ADSScene", "SelectLevel", "SelectLevel", "SelectLevel" }, asked);
    }

    [Fact]
    public void LanguageIsChosenSavedAndSwitched()
    {
        GameHost.Command("level 1");
        // With no saved Lang, the language comes from the system: Russian gives ru, anything else
        // gives en, and its number is saved.
        Language system = Application.systemLanguage == SystemLanguage.Russian ? Language.ru : Language.en;
        Assert.Equal((system, (int)system), (LanguageManager.singlton.currentLanguage, PlayerPrefs.GetInt("Lang")));

        // A saved 0 is expected to load the Russian text.
        PlayerPrefs.SetInt("Lang", 0);
        GameHost.Command("level 1");
        gl.PanelWin.SetActive(true);
        gl.PanelLose.SetActive(true);
        // An out-of-range line number: switching the language logs "error numStroki" and leaves
        // this text at "-".
        gl.PanelLose.GetComponent<LanguageText>().numStroki = 3;
        gl.PanelLose.GetComponent<Text>().text = "-";
        GameHost.Step();
        Text win = gl.PanelWin.GetComponent<Text>();
        Assert.Equal("Победа", win.text);
        GameHost.Command("send LanguageManager SetNewParametr en");
        Assert.Equal(("Victory", "-"), (win.text, gl.PanelLose.GetComponent<Text>().text));
        Assert.Contains("error numStroki", log.ToString());

        GameHost.Command("level 1");
        // win still refers to the panel fetched before this reload, so it keeps "Victory".
        LanguageManager.singlton.SetNewParametr(Language.ru);
        Assert.Equal("Victory", win.text);
    }

    [Fact]
    public void EscapeQuits()
    {
        GameHost.Command("level 1");
        GameHost.Command("key Escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void SoundsPlayForTheBackgroundSendingArrivalAndWin()
    {
        GameHost.Command("level 0");
        GameHost.Command("drag 0 1");
        GameHost.Wait(4);
        string[] sounds = log.ToString().Split('\n').Where(l => l.StartsWith("sound")).ToArray();
        Assert.Equal(new[] { "sound: background (loop)", "sound: send", "sound: arrival", "sound: win" }, sounds.Select(s => s.Trim()));
    }

    [Fact]
    public void AnimationEventsWriteResetAndRecolour()
    {
        GameHost.Command("level 1");
        AnimEvent2 ae2 = Object.FindObjectOfType<AnimEvent2>();
        AnimEventText aet = Object.FindObjectOfType<AnimEventText>();
        // SetTxt_1 with 3 is expected to fill the first three AnimEvent2 texts. SetTxt_4 fills the
        // fourth.
        foreach (string s in new[] { "AnimEvent2 SetTxt_1 3", "AnimEvent2 SetTxt_4 7", "AnimEvent2 SetColor", "AnimEventText SetTxt_1 5", "AnimEventText SetTxt_2 6" })
        {
            GameHost.Command("send " + s);
        }
        Assert.Equal("3 3 3 7 5 6", string.Join(" ", new[] { ae2.txt_1, ae2.txt_2, ae2.txt_3, ae2.txt_4, aet.txt_1, aet.txt_2 }.Select(t => t.text)));
        Assert.Equal(ae2.spriteRenderGreen.color, ae2.partSystem.startColor);
        Assert.NotEqual(aet.spriteRenderGreen.color, aet.partSystem.startColor);
        GameHost.Command("send AnimEventText SetColor");
        Assert.Equal(aet.spriteRenderGreen.color, aet.partSystem.startColor);
        // The resets are expected to give 4, 4, 4 and 0 for AnimEvent2 and 10 and 0 for
        // AnimEventText, and to restore the white particle colour on both.
        GameHost.Command("send AnimEvent2 ResetText");
        GameHost.Command("send AnimEventText ResetText");
        Assert.Equal("4 4 4 0 10 0", string.Join(" ", new[] { ae2.txt_1, ae2.txt_2, ae2.txt_3, ae2.txt_4, aet.txt_1, aet.txt_2 }.Select(t => t.text)));
        Assert.Equal((ae2.spriteRenderWite.color, aet.spriteRenderWite.color), (ae2.partSystem.startColor, aet.partSystem.startColor));
    }

    [Fact]
    public void TheAnimatedLineFollowsItsTarget()
    {
        GameHost.Command("level 1");
        LineRenderer lr = GameObject.Find("AnimLineRender").GetComponent<LineRenderer>();
        // The start point is fixed at (0, -8, 0), while the end tracks LineTarget, which has moved
        // after a second.
        Vector3 end = lr.GetPosition(1);
        GameHost.Wait(1);
        Assert.Equal(new Vector3(0, -8, 0), lr.GetPosition(0));
        Assert.Equal(GameObject.Find("LineTarget").transform.position, lr.GetPosition(1));
        Assert.NotEqual(end, lr.GetPosition(1));
    }

    [Fact]
    public void TheMeshIsDrawnAtSortingOrderTwo()
    {
        GameHost.Command("level 1");
        Assert.Equal(2, Object.FindObjectOfType<MeshRenderer>().sortingOrder);
    }

    [Fact]
    public void PoolHandsOutAnInactiveObjectAgainAndGrowsOnlyWithAddCount()
    {
        GameHost.Command("level 1");
        Pool pool = gl.poolMolekul;
        GameObject first = pool.GetObject();
        // An object that has not been activated is handed out again.
        Assert.Same(first, pool.GetObject());
        // Activates each object handed out until an active one comes back. With every pooled
        // object in use and addCount set, the pool hands out an active object. With addCount
        // cleared it returns null.
        for (GameObject go = first; !go.activeSelf; go = pool.GetObject()) { go.SetActive(true); }
        Assert.True(pool.GetObject().activeSelf);
        pool.addCount = false;
        Assert.Null(pool.GetObject());
    }
}
