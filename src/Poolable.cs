using UnityEngine;

// Base of pooled objects: Pool<T> hands them out, Free() gives them back.
public class Poolable : MonoBehaviour
{
	// set while the object sits unused in its pool
	internal bool isFree = false;

	public virtual void Init()
	{
	}

	public virtual void Activated()
	{
	}

	public void Free()
	{
		// already back (e.g. freed twice in one frame)
		if(isFree && !gameObject.activeSelf)
		{
			return;
		}
		isFree = true;
		OnFree();
		gameObject.SetActive(false);
	}

	protected virtual void OnFree()
	{
	}
}
