/*
 * Opens the BuyItem UI at start as an ItemType purchase of 10001.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        UIManager.Instance.OpenUI("BuyItem", new object[] { new BuyItem.ToCommitData("10001", BuyItem.DataType.ItemType) });
    }

   
}
