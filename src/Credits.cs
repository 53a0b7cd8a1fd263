using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Screen script that switches scenes by name.
/// </summary>
public class Credits : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The scene name must be one included in the build's scene list.
    /// </summary>
    public void EnterGameScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
