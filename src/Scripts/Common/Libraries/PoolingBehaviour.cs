/*
 * Object pool for MonoBehaviours: BehaviourPool.Instantiate reuses a queued instance or clones the
 * prefab, and Dispose on the instance deactivates it and returns it to the queue of the pool that
 * created it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class PoolingBehaviour : MonoBehaviour, IDisposable
{
	/// <summary>
	/// Set only when BehaviourPool.Instantiate first clones this object; Dispose depends on it.
	/// </summary>
	internal _BehaviourPool mBehaviourPool;

	public void Dispose()
	{
		// The object is deactivated before the hook runs, and it is queued only after the hook
		// returns.
		gameObject.SetActive(false);
		
		OnPoolingDispose();
		
		mBehaviourPool.mBehaviourPoolingQueue.Enqueue(this);
	}
	
	protected abstract void OnPoolingDispose();
}

public class _BehaviourPool
{
	internal Queue<PoolingBehaviour> mBehaviourPoolingQueue;
	
	internal _BehaviourPool()
	{
		mBehaviourPoolingQueue = new Queue<PoolingBehaviour>();
	}
}

/// <summary>
/// Instances come back in FIFO order, and each one is reactivated when it is handed out again.
/// </summary>
public class BehaviourPool<T_PoolingBehaviour> : _BehaviourPool where T_PoolingBehaviour : PoolingBehaviour, new()
{
	private T_PoolingBehaviour mBehaviourPrefab;

	public BehaviourPool(T_PoolingBehaviour pBehaviourPrefab) : base()
	{	
		mBehaviourPrefab = pBehaviourPrefab;
	}
	
	public T_PoolingBehaviour Instantiate()
	{
		T_PoolingBehaviour lBehaviourPoolling;
		
		if (mBehaviourPoolingQueue.Count <= 0)
		{
			GameObject lGameObject = MonoBehaviour.Instantiate((UnityEngine.Object)mBehaviourPrefab.gameObject) as GameObject;
			lBehaviourPoolling = lGameObject.GetComponent<T_PoolingBehaviour>();
			lBehaviourPoolling.mBehaviourPool = this;
		}
		else
		{
			lBehaviourPoolling = (T_PoolingBehaviour)mBehaviourPoolingQueue.Dequeue();
			lBehaviourPoolling.gameObject.SetActive(true);
		}
		
		return lBehaviourPoolling;
	}
}
