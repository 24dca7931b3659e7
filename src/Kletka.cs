/*
 * A board cell with an owner and a unit count. When it has an owner, the count grows by one each
 * speedDeltaTimer. Mouse gestures on cells edit the selection state kept in GameLogik. Pressing a
 * user cell starts a selection, and entering cells during a drag moves the target and keeps passed
 * user cells as sources. Releasing either cancels or makes each source send half its count as a
 * pooled molecule. An arriving molecule adds to a cell of its own owner; otherwise it strips units
 * one by one until the cell is empty, takes it over, and adds the rest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Kletka : MonoBehaviour
{
    public ParticleSystem obvodka;
    public ParticleSystem yadro;
    public Whose currentVirus;
    public LineRenderer lineRender;
    public Animator anim;

    public Rigidbody2D rb2D;

    public Text textCount;

    public int countKletka;

    public float speedDeltaTimer;
    /// <summary>
    /// Delay between single-unit steps in SupperRost and EnemyAttak.
    /// </summary>
    float speedSuperRost;

    /// <summary>
    /// Set once growth starts, so a later change of owner does not start a second growth loop.
    /// </summary>
    bool flagRost;

    /// <summary>
    /// Current owner's color, used for the core particles and for launched molecules.
    /// </summary>
    Color tempColor;

    bool flagObvodka;

    public float radiusInaTanceMolekul;

    public float forceMolecul;

    public Whose tempEnemyAttack;

    GameLogik gl { get { return GameLogik.singlton; } }

    void Start()
    {
        // The line starts collapsed on the cell. SmenaColor then applies the owner color and
        // starts growth for owned cells.
        SetObvodka(false);

        lineRender = GetComponent<LineRenderer>();

        lineRender.SetPosition(0, transform.position);
        lineRender.SetPosition(1, transform.position);

        flagRost = false;

        SmenaColor();
    }

    void Update()
    {
        if (flagObvodka)
        {
            // A highlighted user cell draws its line to the mouse, converted to world space with z
            // set to 0. A highlighted cell of another owner leaves the line untouched.
            if (currentVirus == Whose.user)
            {
                lineRender.enabled = true;
                lineRender.SetPosition(0, transform.position);
                Vector3 posMause = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, 0);
                lineRender.SetPosition(1, posMause);
            }
        }
        else
        {
            // An unhighlighted cell collapses and hides its line.
            lineRender.SetPosition(1, transform.position);
            lineRender.enabled = false;
        }

        textCount.text = countKletka.ToString();

        anim.SetInteger("count", countKletka);
    }


    void OnMouseDown()
    {
        // Only the user's cells start a fresh selection, and starting one drops any earlier
        // selection.
        if (isMy)
        {
            gl.ClearTempData();
            gl.AddSelectList(this);
        }
    }

    void OnMouseDrag()
    {
        if (isMy)
        {
            // Unity sends drag events to the pressed cell. Its first drag frame starts the drag,
            // and the cell is dropped from the sources if it stopped being the user's meanwhile.
            if (!gl.drag)
            {
                gl.drag = true;
                gl.AddSelectList(this);
            }
        }
        else
        {
            if (gl.drag && gl.selectList.Contains(this))
            {
                SetObvodka(false);
                gl.selectList.Remove(this);
            }
        }
    }

    /// <summary>
    /// During a drag, the entered cell becomes the target. A previous target owned by the user is
    /// kept as an extra source; any other previous target loses its highlight. For example,
    /// dragging from user cell A over user cell B to neutral C leaves A and B as sources and C as
    /// target.
    /// </summary>
    void OnMouseEnter()
    {
        if (gl.drag)
        {
            gl.currentkletka = this;
            if (gl.targetKletka == null)
            {
                gl.targetKletka = this;
                SetObvodka(true);
            }
            else if (gl.targetKletka != this)
            {
                if (gl.targetKletka.isMy)
                {
                    gl.AddSelectList(gl.targetKletka);
                    gl.targetKletka = this;
                    SetObvodka(true);
                }
                else
                {
                    gl.targetKletka.SetObvodka(false);
                    gl.targetKletka = this;
                    SetObvodka(true);
                }
            }
            else
            {
                SetObvodka(true);
            }
        }
    }

    /// <summary>
    /// Leaving a cell clears currentkletka, so a release over empty space cancels. A non-user cell
    /// loses its highlight but stays the target until another cell is entered.
    /// </summary>
    void OnMouseExit()
    {
        if (gl.drag)
        {
            if (gl.currentkletka != null)
            {
                if (!isMy) { SetObvodka(false); }
                gl.currentkletka = null;
            }
        }
    }

    /// <summary>
    /// Unity calls this on the cell where the press began. The move runs only if the pointer is
    /// over a cell, a target exists and a source remains.
    /// </summary>
    void OnMouseUp()
    {
        if (gl.drag)
        {
            if (gl.currentkletka == null || gl.targetKletka == null || gl.selectList.Count == 0)
            {
                gl.ClearTempData();
            }
            else
            {
                gl.StartHod();
            }
        }
    }

    /// <summary>
    /// Integer halving: both the cell and the molecule get the count divided by 2. For example, 7
    /// leaves 3 in the cell and sends 3, and a count below 2 sends nothing.
    /// </summary>
    public void InstMolecul(GameObject _targetGO)
    {
        int countMolekul = countKletka / 2;
        if (countMolekul == 0) { return; }

        SoundManager.singlton.PlaySoundGame(1);

        countKletka = countMolekul;


        // Places the molecule on a circle of radius radiusInaTanceMolekul around the cell, facing
        // the target, so it starts at the rim rather than the center.
        float grad = AngleGradus(_targetGO.transform.position, transform.position);
        GameObject go = gl.poolMolekul.GetObject();
        go.transform.position = PosCirkle(transform.position, radiusInaTanceMolekul, grad);
        go.transform.rotation = transform.rotation;
        MolekiulMovi mm = go.GetComponent<MolekiulMovi>();
        mm.countMolekul = countMolekul;
        mm.typeVirus = currentVirus;
        go.SetActive(true);
        mm.StartMovi(_targetGO, tempColor);
    }

    /// <summary>
    /// Returns the clockwise angle from up to the direction, from 0 to 360. Vector3.Angle only
    /// spans 0 to 180, so directions more than 90 degrees from right are mirrored. For example, a
    /// target straight left gives gradUp 90 and gradRight 180, so the result is 270.
    /// </summary>
    float AngleGradus(Vector3 _targetPos, Vector3 _pos)
    {
        Vector3 dir = _targetPos - _pos;

        float gradUp = Vector3.Angle(Vector3.up, dir);
        float gradRight = Vector3.Angle(Vector3.right, dir);

        if (gradRight <= 90)
        {
            return gradUp;
        }
        else
        {
            return 360 - gradUp;
        }
    }

    /// <summary>
    /// Uses the same clockwise-from-up angle as AngleGradus: 0 lies above the center and 90 lies to
    /// its right.
    /// </summary>
    public Vector3 PosCirkle(Vector3 centr, float radius, float _angle)
    {
        // Переводим угол из градусов в радианы.
        float alfa_angle = _angle * Mathf.Deg2Rad;

        // Считаем координаты точки.
        float x = centr.x + Mathf.Sin(alfa_angle) * radius;
        float y = centr.y + Mathf.Cos(alfa_angle) * radius;
        float z = 0;

        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Endless growth of one unit per speedDeltaTimer. Nothing here stops it, so it continues after
    /// the cell changes owner.
    /// </summary>
    IEnumerator Rost()
    {
        flagRost = true;
        while (true)
        {
            yield return new WaitForSeconds(speedDeltaTimer);

            countKletka++;
        }
    }

    /// <summary>
    /// A molecule of the cell's own owner is added unit by unit; any other owner's molecule is
    /// fought unit by unit. The cell is then pushed from otKuda by an impulse scaled by the count,
    /// capped at 150, so 200 units push as hard as 150.
    /// </summary>
    public void AttakMolekul(int count, Whose virus, Vector3 otKuda)
    {
        SoundManager.singlton.PlaySoundGame(2);

        StartCoroutine("StopAnim");

        if (virus == currentVirus)
        {
            StartCoroutine("SupperRost", count);
        }
        else
        {
            StartCoroutine(EnemyAttak(count, virus));
        }

        // Not normalized, so a hit from farther away pushes harder.
        Vector3 distanse = (transform.position - otKuda);
        int count_2 = count;
        if (count > 150) { count_2 = 150; }
        rb2D.AddForce((distanse * forceMolecul * count_2), ForceMode2D.Impulse);
    }

    IEnumerator StopAnim()
    {
        yield return new WaitForSeconds(0.5f);
    }

    IEnumerator SupperRost(int addCount)
    {
        while (addCount > 0)
        {
            addCount--;
            countKletka++;
            yield return new WaitForSeconds(speedSuperRost);
        }
        yield return null;
    }

    /// <summary>
    /// Each step removes one unit from both sides while the cell still has units and does not
    /// belong to the attacker. Once the cell is empty or already the attacker's, it changes owner
    /// and the remaining units are added through SupperRost. For example, 5 arriving at a cell of 3
    /// leaves it captured with 2. tempEnemyAttack marks the attack for MoviEnemy.FindAttack.
    /// </summary>
    IEnumerator EnemyAttak(int enemyCount, Whose enemyVirus)
    {
        tempEnemyAttack = enemyVirus;

        while (enemyCount > 0)
        {
            if (countKletka > 0 && currentVirus != enemyVirus)
            {
                enemyCount--;
                countKletka--;
            }
            else
            {
                currentVirus = enemyVirus;
                SmenaColor();
                StartCoroutine("SupperRost", enemyCount);
                break;
            }
            yield return new WaitForSeconds(speedSuperRost);
        }
        tempEnemyAttack = Whose.none;

        yield return null;
    }

    /// <summary>
    /// Takes the owner color from GameLogik's sprites and starts growth the first time the cell has
    /// an owner.
    /// </summary>
    void SmenaColor()
    {
        switch (currentVirus)
        {
            case Whose.none:
                tempColor = gl.colNone.color;
                break;
            case Whose.user:
                tempColor = gl.colUser.color;
                break;
            case Whose.virus_1:
                tempColor = gl.colViir_1.color;
                break;
            case Whose.virus_2:
                tempColor = gl.colViir_2.color;
                break;
            case Whose.virus_3:
                tempColor = gl.colViir_3.color;
                break;
        }

        yadro.startColor = tempColor;

        if (currentVirus != Whose.none && !flagRost)
        {
            StartCoroutine("Rost");
        }

        // During a drag, a listed cell whose owner is now anything but none is dropped from the
        // sources.
        if (gl.drag && gl.selectList.Contains(this) && currentVirus != Whose.none)
        {
            gl.selectList.Remove(this);
            SetObvodka(false);
        }
    }

    /// <summary>
    /// The flag drives the drag line in Update; the particles show the highlight.
    /// </summary>
    public void SetObvodka(bool status)
    {
        flagObvodka = status;

        if (status) { obvodka.Play(); } else { obvodka.Stop(); }
    }

    public bool isMy { get { return (currentVirus == Whose.user); } }
}
