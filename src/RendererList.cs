/*
 * Holds a serialized, inspector-editable list of Renderer references.
 */
using System.Collections.Generic;
using UnityEngine;

public class RendererList : MonoBehaviour {
    public List<Renderer> list;
}
