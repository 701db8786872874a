using System.Collections.Generic;
using UnityEngine;

namespace ObjectPooling
{
	/// <summary>
	/// Hands out deactivated instances of prefab again instead of creating new ones each time.
	/// </summary>
	public class ObjectPool : MonoBehaviour
	{
		/// <summary>
		/// The asset to make the pool out of.
		/// </summary>
		public GameObject prefab;
		
		/// <summary>
		/// The objects being used
		/// </summary>
		private HashSet<GameObject> used;

		/// <summary>
		/// The objects not being used.
		/// </summary>
		private HashSet<GameObject> available;

		protected void Awake()
		{
			used      = new HashSet<GameObject>();
			available = new HashSet<GameObject>();
		}

		/// <summary>
		/// Amount of currently used objects
		/// </summary>
		public int ActiveObjects => used.Count;

		/// <summary>
		/// create an object. you get it from here instead of instantiating.
		/// </summary>
		public GameObject Create()
		{
			// Takes any one free object. It returns right after removing it, so the set is never
			// enumerated after the change.
			foreach (var obj in available)
			{
				used.Add(obj);
				available.Remove(obj);
				obj.SetActive(true);
				return obj;
			}
			
			// A new instance is made only when nothing is free, and it is parented under the pool.
			var result = Instantiate(prefab);
			result.transform.SetParent(transform);
			used.Add(result);
			return result;
		}
		
		/// <summary>
		/// The disposed obj will return to the object pool, and will wait for another demand
		/// </summary>
		public void Dispose(GameObject o)
		{
			// Only objects currently out from this pool are accepted, so disposing the same object
			// twice logs an error.
			if (used.Contains(o))
			{
				used.Remove(o);
				o.SetActive(false);
				available.Add(o);
			}
			else
				Debug.LogError($"{o} is not a part of this object pool! Only use Destroy to dispose objects yielded from Create!");
		}
	}
}
