// Stand-in for Unity's Transform and RectTransform (Unity is not available here): the hierarchy with
// local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public partial class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		Vector3 mLocalPosition = Vector3.zero;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;

		internal void CopyFrom(Transform pOther)
		{
			mParent = pOther.mParent;
			if (mParent != null) mParent.mChildren[mParent.mChildren.IndexOf(pOther)] = this;
			mChildren.AddRange(pOther.mChildren);
			foreach (Transform lChild in mChildren) lChild.mParent = this;
			mLocalPosition = pOther.mLocalPosition; mLocalRotation = pOther.mLocalRotation; mLocalScale = pOther.mLocalScale;
		}

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 lScale = lossyScale, lLocal = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(_Div(lLocal.x, lScale.x), _Div(lLocal.y, lScale.y), _Div(lLocal.z, lScale.z));
		}
		static float _Div(float a, float b) { return b == 0f ? 0f : a / b; }
		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion lRotation = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) mLocalRotation = mLocalRotation * lRotation;
			else rotation = lRotation * rotation;
		}
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 lForward = worldPosition - position;
			if (lForward != Vector3.zero) rotation = Quaternion.LookRotation(lForward, worldUp);
		}

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform pParent, bool worldPositionStays)
		{
			if (pParent == mParent) return;
			Vector3 lPosition = position; Quaternion lRotation = rotation; Vector3 lScale = lossyScale;
			bool lWasActive = gameObject.activeInHierarchy;
			if (mParent != null) mParent.mChildren.Remove(this);
			mParent = pParent;
			if (pParent != null) pParent.mChildren.Add(this);
			else { gameObject.mScene = Engine.sActiveScene; gameObject.mIsAsset = Engine.sBuildingAsset; }
			if (worldPositionStays)
			{
				position = lPosition; rotation = lRotation;
				Vector3 lParentScale = mParent == null ? Vector3.one : mParent.lossyScale;
				mLocalScale = new Vector3(_Div(lScale.x, lParentScale.x), _Div(lScale.y, lParentScale.y), _Div(lScale.z, lParentScale.z));
			}
			if (lWasActive != gameObject.activeInHierarchy) Engine.OnHierarchyActiveChanged(gameObject, !lWasActive);
		}
		public Transform root { get { Transform lTransform = this; while (lTransform.mParent != null) lTransform = lTransform.mParent; return lTransform; } }
		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int index) { return mChildren[index]; }
		public int GetSiblingIndex() { return mParent == null ? 0 : mParent.mChildren.IndexOf(this); }
		public Transform Find(string n)
		{
			Transform lTransform = this;
			foreach (string lPart in n.Split('/'))
			{
				Transform lFound = null;
				foreach (Transform lChild in lTransform.mChildren) if (lChild.name == lPart) { lFound = lChild; break; }
				if (lFound == null) return null;
				lTransform = lFound;
			}
			return lTransform;
		}
		[Obsolete] public Transform FindChild(string n) { return Find(n); }
		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }
	}

	public partial class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}
}
