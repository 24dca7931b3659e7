/*
 * Animation-event handlers: one sets the same string in three text fields, another sets a fourth,
 * and the particle start color switches between two sprite colors.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimEvent2 : MonoBehaviour
{
    public Text txt_1;
    public Text txt_2;
    public Text txt_3;
    public Text txt_4;

    public ParticleSystem partSystem;
    public SpriteRenderer spriteRenderGreen;
    public SpriteRenderer spriteRenderWite;

    public void SetTxt_1(string str)
    {
        txt_1.text = str;
        txt_2.text = str;
        txt_3.text = str;
    }

    public void SetTxt_4(string str)
    {
        txt_4.text = str;
    }

    /// <summary>
    /// Restores the starting values "4" and "0" and the white sprite's particle color. SetColor
    /// later replaces that color with the green one.
    /// </summary>
    public void ResetText()
    {
        txt_1.text = "4";
        txt_2.text = "4";
        txt_3.text = "4";

        txt_4.text = "0";

        partSystem.startColor = spriteRenderWite.color;
    }

    public void SetColor()
    {
        partSystem.startColor = spriteRenderGreen.color;
    }
}
