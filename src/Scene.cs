using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Button handlers that load scenes by name.
/// </summary>
public class Scene : MonoBehaviour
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
    /// Each name must match a scene included in the build.
    /// </summary>
    public void StartGame()
    {
        SceneManager.LoadScene("SampleScene");
    }
    public void StartCredits()
    {
        SceneManager.LoadScene("Credits");
    }
    public void BacktoStart()
    {
        SceneManager.LoadScene("Start");
    }
}
