using UnityEngine;

/// <summary>
/// A group of units in flight from GameLogik's pool. It flies straight at its target and, at the
/// target cell's edge, goes back to the pool and attacks or joins the cell.
/// </summary>
public class MolekiulMovi : MonoBehaviour
{
    public int countMolekul;
    public Whose typeVirus;
    public float speed;

    Kletka targetKletka;

    GameLogik gl { get { return GameLogik.singlton; } }

    public void StartMovi(GameObject _targetGO, Color col)
    {
        targetKletka = _targetGO.GetComponent<Kletka>();
        GetComponent<ParticleSystem>().startColor = col;
        gl.tempListMolekul.Add(this);
    }

    void Update()
    {
        Vector3 target = targetKletka.transform.position;
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);

        // Stops at the edge, so the push on the cell has a direction.
        if (Vector3.Distance(transform.position, target) <= targetKletka.radiusInaTanceMolekul)
        {
            gl.tempListMolekul.Remove(this);
            gameObject.SetActive(false);
            targetKletka.AttakMolekul(countMolekul, typeVirus, transform.position);
        }
    }
}
