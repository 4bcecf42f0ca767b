/*
 * Shows Dot, Ice, Stun or Slow visuals on a creep. PlayEffect loads a prefab from
 * "CreepEffect/<type>" the first time that type is used, puts it under an "Effect" child made in
 * Awake, caches it, and activates it as lastEffect. A global buff-over event for this creep hides
 * that effect again.
 */
using UnityEngine;
using TDTK;
using System.Collections.Generic;
public class LoadEffect : MonoBehaviour {

	public enum Type
	{
		Dot,
		Ice,
		Stun,
		Slow
	}
	private UnitCreep creep;
	private GameObject lastEffect;
	private GameObject effect;

	private Dictionary<Type, GameObject> effects = new Dictionary<Type, GameObject>();
	void Awake()
	{
		effect = new GameObject("Effect");

		UITools.AddChild(effect, transform,1);
		creep = GetComponent<UnitCreep>();
			
	}
	void OnEnable()
	{
		GlobalEvent.OnBuffEffectOver += OnDotOver;
	}
	void OnDisable()
	{
		GlobalEvent.OnBuffEffectOver -= OnDotOver;
	}
	private void OnDotOver(int instanceID)
	{
		// Only the most recently played effect is hidden, and only when the event id matches this
		// creep's instanceID.
		if (instanceID == creep.instanceID&&lastEffect!=null)
			lastEffect.SetActive(false);
	}
	public GameObject PlayEffect(Type t)
	{
		lastEffect = null;
		if(!effects.ContainsKey(t))
		{
			GameObject obj = Resources.Load<GameObject>("CreepEffect/" + t);
			GameObject go = GameObject.Instantiate(obj);
			UITools.AddChild(go, effect.transform, 1);
			go.transform.localRotation = Quaternion.identity;
			effects.Add(t, go);
			lastEffect = go;
			System.GC.Collect();
		}
		else
		{
			lastEffect = effects[t];
		}

		if (lastEffect == null)
		{
			Debug.LogError("没有特效,播放个屁!!!");
			return null;
		}
		lastEffect.SetActive(true);
		return lastEffect;
	}
	public void RemoveEffect()
	{ 
		foreach (Transform item in effect.transform)
		{
			Destroy(item.gameObject);
		}
		// With the cache empty, the next PlayEffect call for any type loads and instantiates a
		// fresh copy.
		effects.Clear();
	}

}
