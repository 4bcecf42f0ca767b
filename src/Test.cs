using UnityEngine.SceneManagement;
using UnityEngine;

/// <summary>
/// Loads the GameLauncher scene at once on start, so nothing else in this scene runs.
/// </summary>
public class Test : MonoBehaviour {

	// Use this for initialization
	void Start () {
        SceneManager.LoadScene("GameLauncher");
    }

    // Update is called once per frame
    void Update () {
		
	}
}
