using UnityEngine;

/// <summary>
/// Holds no state and runs no logic of its own.
/// </summary>
public class ParticSuitCanvas : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
