using UnityEngine;

/// <summary>
/// The arguments a UI was opened with; UIManager.OpenUI puts it on the new UI when args are given.
/// </summary>
public class UIArgs : MonoBehaviour
{
    public object[] Args;
}
