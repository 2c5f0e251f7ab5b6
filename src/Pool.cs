/*
 * Keeps copies of one template under a parent. Retrieve prunes destroyed copies, then reactivates
 * the first copy marked free, or instantiates a new one when none is free. Free on the object
 * marks it free again; Clear forgets the copies without destroying them.
 */
using UnityEngine;
using System.Collections.Generic;

// Copies of a scene template, handed out and taken back (Poolable.Free).
public class Pool<T> where T : Poolable
{
	List<T> items = new List<T>();
	T template;
	Transform parent;
	bool created = false;

	public void CreatePool(int count, T templatei, Transform parenti)
	{
		template = templatei;
		parent = parenti;
		created = true;
		for(int i = 0; i < count; i++)
		{
			AddCopy();
		}
	}

	T AddCopy()
	{
		// Each copy gets Init once, here, and Activated on every Retrieve.
		T copy = (T)Object.Instantiate(template);
		copy.transform.parent = parent;
		copy.Init();
		copy.isFree = true;
		copy.gameObject.SetActive(false);
		items.Add(copy);
		return copy;
	}

	public T Retrieve()
	{
		// the pool outlives scene loads, its objects do not
		items.RemoveAll(p => p == null);
		T found = null;
		for(int i = 0; i < items.Count; i++)
		{
			if(items[i].isFree)
			{
				found = items[i];
				break;
			}
		}
		if(found == null)
		{
			found = AddCopy();
		}
		found.isFree = false;
		found.gameObject.SetActive(true);
		found.Activated();
		return found;
	}

	public void Clear()
	{
		items.Clear();
		template = null;
		created = false;
	}

	public bool PoolCreated()
	{
		return created;
	}
}
