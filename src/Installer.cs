using UnityEngine;

/// <summary>
/// Marks a place in a level where LevelData puts a cell, with its owner and starting count.
/// </summary>
public class Installer : MonoBehaviour
{
    public Whose currentVirus;
    public int startCount;
}
