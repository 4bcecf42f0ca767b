/*
 * On Awake, activates the child named endless in Wujing mode, or the child named by the level ID
 * in levelIN mode; other level types change nothing.
 */
using UnityEngine;

public class SceneChoose : MonoBehaviour {
    private void Awake()
    {
        if (LocalModel.Instance.levelType == LocalModel.LevelType.Wujing)
        {
            UITools.RecursiveSearch(transform, "endless").gameObject.SetActive(true);
        }
        else if (LocalModel.Instance.levelType == LocalModel.LevelType.levelIN)
        {
            Debug.Log(LocalModel.Instance.LevelID.ToString());
            UITools.RecursiveSearch(transform, LocalModel.Instance.LevelID.ToString()).gameObject.SetActive(true);
        }
    }       
    // Update is called once per frame
    void Update () {
		
	}
}
