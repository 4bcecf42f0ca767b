/*
 * ChooseModeHead hides the first six children, so at least six must exist, then activates the
 * descendant with the given name.
 */
using UnityEngine;


public class ModeHead : BaseSingleton<ModeHead>
{
    void Start()
    {
	
    }
	
    void Update()
    {
	
    }


    public void ChooseModeHead(string rescName)
    {
        for (int i = 0; i < 6; i++)
        {
           
            transform.GetChild(i).gameObject.SetActive(false);
        }
        UITools.RecursiveSearch(transform, rescName).gameObject.SetActive(true);
    }
}
