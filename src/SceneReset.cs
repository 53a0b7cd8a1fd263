using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Reloads the active scene when T is pressed.
/// </summary>
public class SceneReset : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.T))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
