/*
 * Switches to the SelectLevel scene as soon as this object starts.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour
{
    void Start()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("SelectLevel");
    }

    void Update()
    {
        
    }
}
