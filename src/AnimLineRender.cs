/*
 * Draws a two-point line from where this object stands at start to a target. The line starts
 * collapsed and its end follows the target's position every frame.
 */
using UnityEngine;

public class AnimLineRender : MonoBehaviour
{
    
    LineRenderer lineRender;
    public Transform targetGo;

    void Start()
    {
        lineRender = GetComponent<LineRenderer>();
        lineRender.SetPosition(0, transform.position);
        lineRender.SetPosition(1, transform.position);
    }

    void Update()
    {
        lineRender.SetPosition(1, targetGo.position);
    }
}
