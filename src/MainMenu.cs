/*
 * Loads the Story scene in the first frame in which any key or button is held.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
        if ( Input.anyKey )
        {
            SceneManager.LoadScene( "Story" );
        }
    }
}
