using System.Collections.Generic;

// 풀에서 할당되는 시뮬레이션 개체: Dispose() 하면 OnPoolingDispose() 후 풀로 돌아간다.
public abstract class PoolingObject
{
	internal System.Action<PoolingObject> mReleaseToPool;

	public void Dispose()
	{
		if (mReleaseToPool == null)
		{
			return;
		}
		System.Action<PoolingObject> lReleaseToPool = mReleaseToPool;
		mReleaseToPool = null;
		OnPoolingDispose();
		lReleaseToPool(this);
	}

	protected abstract void OnPoolingDispose();
}

public class ObjectPool<T> where T : PoolingObject, new()
{
	private static ObjectPool<T> sInstance;

	private Stack<T> mFreeObjects = new Stack<T>();
	private System.Action<PoolingObject> mReleaseDelegate;

	public static ObjectPool<T> get
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new ObjectPool<T>();
			}
			return sInstance;
		}
	}

	public ObjectPool()
	{
		mReleaseDelegate = _Release;
	}

	public T Allocate()
	{
		T lObject = mFreeObjects.Count > 0 ? mFreeObjects.Pop() : new T();
		lObject.mReleaseToPool = mReleaseDelegate;
		return lObject;
	}

	private void _Release(PoolingObject pObject)
	{
		mFreeObjects.Push((T)pObject);
	}
}
