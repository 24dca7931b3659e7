/*
 * Sets this mesh's sorting order to 2 within its layer at start.
 */
using UnityEngine;

public class RenderSort : MonoBehaviour
{
    void Start()
    {
        GetComponent<MeshRenderer>().sortingOrder = 2;
    }

    void Update()
    {
        
    }
}
