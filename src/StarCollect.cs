/*
 * An empty MonoBehaviour with no fields or behavior of its own.
 */
using UnityEngine;

public class StarCollect : MonoBehaviour {

}
