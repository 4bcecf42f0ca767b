/*
 * Scrolls the renderer's main texture offset every frame at uvAnimationRate units per second,
 * using the material fetched in Awake.
 */
using UnityEngine;
namespace TBTK2
{
	public class TextureScroll : MonoBehaviour 
	{
	    public Material mat;
	    public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	    Vector2 uvOffset = Vector2.zero;
	     
	    void Awake()
	    {
	        mat = GetComponent<Renderer>().material;
	    }
		
		void OnEnable()
		{
		}
		
	    void Update() 
	    {
	        // Scaling by deltaTime keeps scroll speed frame-rate independent; the default (1, 0)
	        // shifts U by one full tile per second.
	        uvOffset += ( uvAnimationRate * Time.deltaTime );
	        mat.SetTextureOffset( "_MainTex", uvOffset );
	    }
	}
}
