/*
 * Animation-event handlers that set two text fields separately and reset them to "10" and "0".
 * They also switch the particle start color from the white sprite's color to the green sprite's
 * color.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimEventText : MonoBehaviour
{
    public Text txt_1;
    public Text txt_2;

    public ParticleSystem partSystem;
    public SpriteRenderer spriteRenderGreen;
    public SpriteRenderer spriteRenderWite;

    public void SetTxt_1(string str)
    {
        txt_1.text = str;
    }

    public void SetTxt_2(string str)
    {
        txt_2.text = str;
    }

    public void ResetText()
    {
        txt_1.text = "10";
        txt_2.text = "0";

        partSystem.startColor = spriteRenderWite.color;
    }

    public void SetColor()
    {
        partSystem.startColor = spriteRenderGreen.color;
    }
}
