using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Keeps objects made from its prefabs for reuse. A pooled object is inactive and parented under
/// the pool until it is asked for again by its prefab's name.
/// </summary>
[Serializable]
public class ObjectPool : MonoBehaviour
{
	[NonSerialized] public static	ObjectPool			instance;
	
	public						GameObject[]		objectPrefabs;
	private						List<GameObject>[]	_pooledObjects;
	
	
	public virtual void Awake ()
	{
		instance					= this;
		_pooledObjects				= new List<GameObject>[objectPrefabs.Length];
		
		for (int i = 0; i < objectPrefabs.Length; i++)
		{
			_pooledObjects[i]		= new List<GameObject>();
		}
	}
	
	
	/// <summary>
	/// A pooled object of that prefab, activated; else, unless onlyPooled, a new one from the prefab;
	/// else null.
	/// </summary>
	public virtual GameObject GetObjectForType (string objectType, bool onlyPooled)
	{
		int				index		= _indexOf(objectType);
		
		if (index < 0)
		{
			return null;
		}
		
		List<GameObject>	pooled	= _pooledObjects[index];
		
		if (pooled.Count > 0)
		{
			GameObject	obj			= pooled[0];
			pooled.RemoveAt(0);
			obj.transform.parent	= null;
			obj.SetActiveRecursively(true);
			return obj;
		}
		
		if (onlyPooled)
		{
			return null;
		}
		
		GameObject		prefab		= objectPrefabs[index];
		GameObject		newObj		= (GameObject) Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
		newObj.name					= prefab.name;
		return newObj;
	}
	
	
	/// <summary>
	/// Takes back an object made from one of the prefabs; any other object is refused.
	/// </summary>
	public virtual bool PoolObject (GameObject obj)
	{
		int				index		= _indexOf(obj.name);
		
		if (index < 0)
		{
			return false;
		}
		
		obj.SetActiveRecursively(false);
		obj.transform.parent		= transform;
		_pooledObjects[index].Add(obj);
		return true;
	}
	
	
	private int _indexOf (string objectType)
	{
		for (int i = 0; i < objectPrefabs.Length; i++)
		{
			if (objectPrefabs[i].name == objectType)
			{
				return i;
			}
		}
		
		return -1;
	}
}
