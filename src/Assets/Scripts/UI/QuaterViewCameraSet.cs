/*
 * Drives a set of cameras as a quarter-view rig that looks at a point on the ground. A zoom-out
 * percent from 0 to 100 blends lens, distance, offset, pitch and view-area settings between a
 * close preset and a far preset. Each LateUpdate applies viewport and projection changes and
 * recomputes the zoom state. It then moves the view center toward an optional linked transform,
 * clamps the center into the current view area, places the rig and copies lens values to every
 * gathered camera. Input code calls DragMove, Zoom and the Set zoom methods, which shift the view
 * center so the ground point under the zoom center stays in place. The component also runs a
 * perspective zoom pulse while dragging, camera shake, capture into a render texture, and
 * distance-based activation of registered objects.
 */
using UnityEngine;

/// <summary>
/// 쿼터뷰 카메라 파라미터와 줌인/줌아웃 시 위치 변환 계산
/// </summary>
[ExecuteInEditMode]
public class QuaterViewCameraSet : MonoBehaviour
{

	// Public

	public static QuaterViewCameraSet main;
	/// <summary>
	/// Holds the instance that was main when it was destroyed, so Awake in a later instance takes
	/// over main even while the static still refers to it.
	/// </summary>
	private static QuaterViewCameraSet main_destroyed;

	/// <summary>
	/// _UpdateZoomState raises this only when the clamped zoom-out percent differs from the last
	/// value it saw, so repeated calls at a limit do not raise it again.
	/// </summary>
	public delegate void OnZoomChangedDelegate();

	public enum Projection
	{
		Orthographic,
		Perspective
	}
	public enum FieldOfViewFit
	{
		Width,
		Height
	}

	/// <summary>
	/// Normalized viewport copied to every gathered camera; LateUpdate reapplies it only when it
	/// differs from the last applied rectangle.
	/// </summary>
	public Rect    vRect  = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

	/// <summary>
	/// When set, LateUpdate replaces vRect every frame with a CameraUtil viewport built from the
	/// x:y ratio below, so manual vRect edits do not last.
	/// </summary>
	public bool    vIsFixedAspectRatio;
	public Vector2 vFixedAspectRatio = new Vector2(16.0f, 9.0f);

	/// <summary>
	/// Cameras placed outside this hierarchy; null entries are skipped. The rest get the same
	/// viewport, projection and lens values, and LateUpdate copies this rig's pose onto them.
	/// </summary>
	public Camera[] vSharingCameras;

	/// <summary>
	/// Ground point the rig orbits. Drags, zoom correction and the linked transform move its XZ,
	/// and every LateUpdate clamps it into the current view area.
	/// </summary>
	public Vector3 vViewPlaneCenter  = Vector3.zero;

	/// <summary>
	/// XZ following runs in LateUpdate for both projections; Y following runs only inside the
	/// perspective transform.
	/// </summary>
	public bool    vIsLinkTransformXZ = true;
	public bool    vIsLinkTransformY;

	public Transform vLinkTransform;

	/// <summary>
	/// Multiplied by Time.deltaTime to form the per-frame Lerp factor. At 0.5 and a 0.016 s frame
	/// the factor is 0.008, so the center closes under one percent of the gap per frame. Mathf.Lerp
	/// clamps the factor, so a product of 1 or more snaps straight to the target.
	/// </summary>
	public float   vLinkApproachFactor  = 0.5f;

	/// <summary>
	/// Euler angles of the rig: x is pitch and y is yaw (aViewDirection). In perspective mode the
	/// zoom-dependent mViewPitchOffset is added to x.
	/// </summary>
	public Vector3 vViewAngles       = new Vector3(45.0f, 0.0f, 0.0f);

	/// <summary>
	/// _UpdateZoomState overwrites this from the active preset, so edits here do not last.
	/// Orthographic placement uses only its X and Z, while perspective placement adds all three
	/// axes.
	/// </summary>
	public Vector3 vViewOffset       = Vector3.zero;

	public Projection vProjection    = Projection.Perspective;

	/// <summary>
	/// 0 is fully close and 100 fully far. _UpdateZoomState clamps the value to that range before
	/// using it.
	/// </summary>
	public float   vZoomOutPercent     = 100.0f;
	/// <summary>
	/// QualitySettings.shadowDistance is lerped linearly between these two values; at zoom 50 the
	/// defaults give 75.
	/// </summary>
	public float   vZoomInShadowDistance  = 50.0f;
	public float   vZoomOutShadowDistance = 100.0f;

	/// <summary>
	/// Lets the perspective camera slide toward the far view area's center once the zoom passes
	/// vFarViewSlideZoomOutPercent.
	/// </summary>
	public bool    vIsFarViewCentering = true;
	public bool    vIsInstantZoom;
	/// <summary>
	/// When set, Zoom skips the touch-point correction and zooms about the current center; the Set
	/// zoom methods correct regardless.
	/// </summary>
	public bool    vIsCenteringZoom;

	public OrthographicZoomInfo vOrthographicZoomInfo;
	public PerspectiveZoomInfo  vPerspectiveZoomInfo;

	/// <summary>
	/// Orthographic presets: Close values apply at zoom 0 and Far values at zoom 100.
	/// </summary>
	[System.Serializable]
	public class OrthographicZoomInfo
	{
		public float   vNearClipPlane   = 1.0f;
		public float   vFarClipPlane    = 1000.0f;

		public Vector3 vCloseViewOffset = Vector3.zero;
		public Vector3 vFarViewOffset	= Vector3.zero;

		/// <summary>
		/// Fixed distance behind the center along the view direction; it does not change with zoom.
		/// </summary>
		public float   vCameraDistance  = 11.0f;

		/// <summary>
		/// Overwritten every zoom update from the close and far sizes below.
		/// </summary>
		public float   vViewSize        = 8.0f;
		public float   vCloseViewSize   = 2.0f;
		public float   vFarViewSize     = 11.0f;

		/// <summary>
		/// Allowed range of the view center at zoom 0: x and width span world X, and y and height
		/// span world Z, so the default clamps both axes to -10 to 10.
		/// </summary>
		public Rect    vCloseViewArea   = new Rect(-10.0f, -10.0f, 20.0f, 20.0f);
		/// <summary>
		/// A zero-size area makes the clamp lock the center onto the area's center, here the
		/// origin, at full zoom-out.
		/// </summary>
		public Rect    vFarViewArea     = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
		public Vector3 vFarViewCneteringOffset = new Vector3(0.0f, 0.0f, 0.0f);

		/// <summary>
		/// Percent change per unit of zoom delta. The sign of speed times delta picks the
		/// direction: 10 with a delta of 1 adds 10 percent.
		/// </summary>
		public float   vZoomSpeed       = 10.0f;

		public float   vInstantZoomOutPercentOffset = -50.0f;
	}

	/// <summary>
	/// Perspective presets: Close values apply at zoom 0 and Far values at zoom 100.
	/// </summary>
	[System.Serializable]
	public class PerspectiveZoomInfo
	{
		/// <summary>
		/// Lerped linearly into mViewPitchOffset, which is added to the rig pitch.
		/// </summary>
		public float	  vCloseViewPitchOffset;
		public float	  vFarViewPitchOffset;

		public float      vNearClipPlane   = 1.0f;
		public float      vFarClipPlane    = 1000.0f;

		public Vector3    vCloseViewOffset = Vector3.zero;
		public Vector3    vFarViewOffset   = Vector3.zero;

		/// <summary>
		/// Height uses vFieldOfView directly. Width scales it by viewport height over width so the
		/// angle holds across the screen width.
		/// </summary>
		public FieldOfViewFit vFieldOfViewFit = FieldOfViewFit.Height;
		/// <summary>
		/// Overwritten every zoom update from the close and far values below.
		/// </summary>
		public float      vFieldOfView     = 30.0f;
		public float	  vCloseFieldOfView	= 30.0f;
		public float	  vFarFieldOfView	= 30.0f;

		/// <summary>
		/// Overwritten every zoom update, interpolated with the squared zoom factor.
		/// </summary>
		public float      vViewDistance    = 100.0f;
		public float      vCloseViewDistance   = 10.0f;
		public float      vFarViewDistance     = 100.0f;

		/// <summary>
		/// Unity Rect(x, y, w, h) gives X from -50 to 0 and Z from 100 to 200 for this default.
		/// </summary>
		public Rect       vCloseViewArea       = new Rect(-50, 100, 50, 100);
		public Rect       vFarViewArea         = new Rect(-50, 100, 50, 100);

		/// <summary>
		/// Added to the far area's center to form the point the camera slides toward.
		/// </summary>
		public Vector3 	  vFarViewCneteringOffset       = new Vector3(0, 0, -25);
		/// <summary>
		/// The slide factor runs from 0 at this percent to 1 at 100. Zoom is clamped to at most
		/// 100, so a threshold of 100 or more keeps the slide off.
		/// </summary>
		public float	  vFarViewSlideZoomOutPercent   = 16150.0f;

		/// <summary>
		/// The default is negative, so a positive zoom delta lowers the zoom-out percent and zooms
		/// in.
		/// </summary>
		public float      vZoomSpeed           = -50.0f;

		/// <summary>
		/// Added to the current percent to get the pulse target: from 80, -50 aims at 30, and
		/// targets below 0 are clamped to 0.
		/// </summary>
		public float      vInstantZoomOutPercentOffset = -50.0f;
	}

	public const float cMaxZoomOutPercent  = 100.0f;

	/// <summary>
	/// Seconds each instant-zoom ramp takes, in and out.
	/// </summary>
	public const float cInstantZoomDelay = 0.1f;

	public Transform aTransform { get { return mTransform; } }
	/// <summary>
	/// Index 0 is this object's own camera if it has one. Start must have gathered at least one
	/// camera.
	/// </summary>
	public Camera    aMainCamera { get { return mCameras[0]; } }

	public Rect aRect {
		get { return vRect; }
		set { vRect = value; }
	}

	/// <summary>
	/// Applies the projection to all cameras at once, and only when the value actually changes.
	/// </summary>
	public Projection aProjection {
		get { return vProjection; }
		set {
			if (vProjection != value) _SetProjection(value, true);
		}
	}

	public Vector3 aViewCenter {
		get { return vViewPlaneCenter; }
		set { vViewPlaneCenter = value; }
	}

	public float aViewDirection {
		get { return vViewAngles.y; }
		set { vViewAngles.y = value; }
	}

	public Transform aLinkTransform {
		get { return vLinkTransform; }
		set { vLinkTransform = value; }
	}

	/// <summary>
	/// Point the rig is aimed at after view offset and far-view slide, before shake is added.
	/// </summary>
	public Vector3 aCameraCenter { get { return mCameraCenter; } }
	/// <summary>
	/// Only Zoom and the Set zoom methods update this flag, so direct vZoomOutPercent edits leave
	/// it unchanged.
	/// </summary>
	public bool	   aIsZoomed { get    { return mIsZoomed; } }

	public OnZoomChangedDelegate aOnZoomChangedDelegate
	{
		get { return mOnZoomChangedDelegate; }
		set { mOnZoomChangedDelegate = value; }
	}

	/// <summary>
	/// Claims main when no main exists or when the current main is the recorded destroyed one, then
	/// caches the transform for later placement.
	/// </summary>
	void Awake()
	{
		if(main == null || main == main_destroyed)
		{
			main = this;
		}

		mTransform = transform;
	}

	// Use this for initialization
	void Start()
	{
		// A counting pass sizes the arrays exactly, then a fill pass stores cameras in this order:
		// own camera, child cameras, valid sharing cameras. The sharing transforms keep the same
		// relative order.
		int lTotalCameraCount = 0;
		if(GetComponent<Camera>() != null) ++lTotalCameraCount;

		Camera[] lChildCameras = GetComponentsInChildren<Camera>();
		lTotalCameraCount += lChildCameras.Length;

		int lValidSharingCameraCount = 0;
		for(int i = 0 ; i < vSharingCameras.Length ; ++i)
		{
			if(vSharingCameras[i] != null) ++lValidSharingCameraCount;
		}
		lTotalCameraCount += lValidSharingCameraCount;

		mCameras = new Camera[lTotalCameraCount];
		mSharingCameraTransforms = new Transform[lValidSharingCameraCount];
		mCameraRenderTextures = new RenderTexture[lTotalCameraCount];

		lTotalCameraCount = 0;
		lValidSharingCameraCount = 0;

		// Putting the own camera first makes it index 0, the camera used for rays and aMainCamera.
		if(GetComponent<Camera>() != null) mCameras[lTotalCameraCount++] = GetComponent<Camera>();

		for(int i = 0 ; i < lChildCameras.Length ; ++i)
		{
			mCameras[lTotalCameraCount] = lChildCameras[i];
			++lTotalCameraCount;
		}

		for(int i = 0 ; i < vSharingCameras.Length ; ++i)
		{
			if(vSharingCameras[i] != null)
			{
				mCameras[lTotalCameraCount] = vSharingCameras[i];
				mSharingCameraTransforms[lValidSharingCameraCount] = vSharingCameras[i].transform;
				++lTotalCameraCount;
				++lValidSharingCameraCount;
			}
		}

		// Applies the initial viewport and projection and records them, so the first LateUpdate
		// does not apply them again.
		_SetViewport(vRect);
		mLastUpdateViewport = vRect;
		_SetProjection(vProjection, false);
		mLastUpdateProjection = vProjection;

		// In play mode a rig with no camera disables itself. Under ExecuteInEditMode it keeps
		// running in the editor.
		if(Application.isPlaying && mCameras.Length == 0) enabled = false;

		// Seeds the last percent so the first zoom update raises the delegate only if clamping
		// changes the value, for example 120 clamped to 100.
		mLastZoomOutPercent = vZoomOutPercent;

		_UpdateZoomState();

		// Rect.center is a Vector2, so the conversion stores the area's Z center in y with z set
		// to 0.
		mCurrentZoomPosition = mCurrentViewArea.center;

		mVisibleObjectList = new System.Collections.Generic.LinkedList<GameObject>();
		// Visibility is first re-checked once the view center has moved
		// vVisibleObjectUpdateDistance away from here.
		mVisibleObjectUpdatePosition = mTransform.position;

		mShakeTimer = 0.0f;
	}

	
	// Update is called once per frame
	void LateUpdate()
	{
		if(vIsFixedAspectRatio)
		{
			vRect = CameraUtil.GetFixedAspectRatioViewport(vFixedAspectRatio.x, vFixedAspectRatio.y);
		}

		if(mLastUpdateViewport != vRect)
		{
			_SetViewport(vRect);
			mLastUpdateViewport = vRect;
		}

		if(mLastUpdateProjection != vProjection)
		{
			_SetProjection(vProjection, true);
			mLastUpdateProjection = vProjection;
		}

		// Runs before the follow and clamp steps because the clamp uses the view area this call
		// computes for the current zoom.
		_UpdateZoomState();

		if(vIsLinkTransformXZ && vLinkTransform != null)
		{
			vViewPlaneCenter.x = Mathf.Lerp(vViewPlaneCenter.x, vLinkTransform.position.x, vLinkApproachFactor * Time.deltaTime);
			vViewPlaneCenter.z = Mathf.Lerp(vViewPlaneCenter.z, vLinkTransform.position.z, vLinkApproachFactor * Time.deltaTime);
		}
		vViewPlaneCenter = _GetClippedViewPlanePosition(mCurrentViewArea, vViewPlaneCenter);

		// The shake timer counts down to 0; _GetShakeVector scales the shake by what remains.
		if(mShakeTimer > 0.0f)
		{
			mShakeTimer -= Time.deltaTime;
			if(mShakeTimer < 0.0f) mShakeTimer = 0.0f;
		}

		switch( vProjection )
		{
			case Projection.Orthographic:
				_TransformOrthograpicCameras();
				break;

			case Projection.Perspective:
				_TransformPerspectiveCameras();
				break;
		}

		// Runs after the rig transform so sharing cameras match this frame's pose, including
		// shake.
		for(int i = 0 ; i < mSharingCameraTransforms.Length ; ++i)
		{
			mSharingCameraTransforms[i].position = mTransform.position;
			mSharingCameraTransforms[i].rotation = mTransform.rotation;
		}

		// Blue shows the view area at the center's height. Green runs from the area's center to
		// the view center and then up by the camera distance. Red runs from the area's center to
		// the last zoom anchor.
		if(Application.isEditor)
		{
			Debug.DrawLine(
				new Vector3(mCurrentViewArea.xMin, vViewPlaneCenter.y, mCurrentViewArea.yMin),
				new Vector3(mCurrentViewArea.xMax, vViewPlaneCenter.y, mCurrentViewArea.yMin),
				Color.blue);
			Debug.DrawLine(
				new Vector3(mCurrentViewArea.xMax, vViewPlaneCenter.y, mCurrentViewArea.yMin),
				new Vector3(mCurrentViewArea.xMax, vViewPlaneCenter.y, mCurrentViewArea.yMax),
				Color.blue);
			Debug.DrawLine(
				new Vector3(mCurrentViewArea.xMax, vViewPlaneCenter.y, mCurrentViewArea.yMax),
				new Vector3(mCurrentViewArea.xMin, vViewPlaneCenter.y, mCurrentViewArea.yMax),
				Color.blue);
			Debug.DrawLine(
				new Vector3(mCurrentViewArea.xMin, vViewPlaneCenter.y, mCurrentViewArea.yMax),
				new Vector3(mCurrentViewArea.xMin, vViewPlaneCenter.y, mCurrentViewArea.yMin),
				Color.blue);

			// The Vector2 center turns into a Vector3 with the area's Z center in y, which is why
			// the next line reads y as Z.
			Vector3 lViewArea = mCurrentViewArea.center;

			Debug.DrawLine(new Vector3(lViewArea.x, vViewPlaneCenter.y, lViewArea.y), vViewPlaneCenter, Color.green);

			switch(vProjection)
			{
				case Projection.Orthographic:
					Debug.DrawLine(vViewPlaneCenter, vViewPlaneCenter + Vector3.up * vOrthographicZoomInfo.vCameraDistance, Color.green);
					break;

				case Projection.Perspective:
					Debug.DrawLine(vViewPlaneCenter, vViewPlaneCenter + Vector3.up * vPerspectiveZoomInfo.vViewDistance, Color.green);
					break;
			}

			Debug.DrawLine(mCurrentViewArea.center, mCurrentZoomPosition, Color.red);
		}

		if(vIsUpdateVisibleObjects) _UpdateVisibleObjectVisibility();
	}

	void OnDestroy()
	{
		if(main == this)
		{
			main_destroyed = this;
		}
	}

	/// <summary>
	/// Casts through the first gathered camera, so rays follow that camera's viewport and
	/// projection.
	/// </summary>
	public Ray ScreenPointToRay(Vector3 pPosition)
	{
		return mCameras[0].ScreenPointToRay(pPosition);
	}

	/// <summary>
	/// Starts the zoom pulse at the drag start point; only the perspective coroutine changes the
	/// zoom.
	/// </summary>
	public void DragStart(Plane pDragPlane, Vector2 pDragStartPoint)
	{
		if(vIsInstantZoom)
		{
			mInstantZoomPlane = pDragPlane;
			mInstantZoomPoint = pDragStartPoint;

			if(vIsInstantZoom)
			{
				switch( vProjection )
				{
					case Projection.Orthographic:
						StartCoroutine(_InstantOrthographicZoom());
						break;

					case Projection.Perspective:
						StartCoroutine(_InstantPerspectiveZoom());
						break;
				}
			}
		}
	}

	/// <summary>
	/// Moves the view center by the world distance between two plane hits. For example, hits at
	/// (2,0,3) and (3,0,5) with scale 1 shift the center by +1 in X and +2 in Z. Y is ignored, and
	/// a ray that misses the plane aborts the move.
	/// </summary>
	public void DragMove(Plane pDragPlane, Vector2 pDragLastPoint, Vector2 pDragMovePoint, float pDragDelay, int pTouchCount)
	{
		if(mCameras.Length == 0) return;

		Vector3 lLastTouchPosition;
		if(!GetTouchPosition(pDragPlane, pDragLastPoint, out lLastTouchPosition)) return;
		Vector3 lMoveTouchPosition;
		if(!GetTouchPosition(pDragPlane, pDragMovePoint, out lMoveTouchPosition)) return;

		Vector3 lDragOffset = lMoveTouchPosition - lLastTouchPosition;
		lDragOffset *= vDragMoveScale;

		vViewPlaneCenter.x += lDragOffset.x;
		vViewPlaneCenter.z += lDragOffset.z;
		mCurrentZoomPosition.x += lDragOffset.x;
		mCurrentZoomPosition.z += lDragOffset.z;

		if(vIsInstantZoom)
		{
			mInstantZoomPlane = pDragPlane;
			// The midpoint of the previous and current screen points becomes the pulse's zoom
			// anchor, so the pulse follows the drag.
			mInstantZoomPoint = (pDragLastPoint + pDragMovePoint) * 0.5f;
		}
	}

	/// <summary>
	/// Sets the flag that _InstantPerspectiveZoom polls before ramping the zoom back to its
	/// starting value.
	/// </summary>
	public void DragEnd(Plane pDragPlane, Vector2 pDragEndPoint)
	{
		if(vIsInstantZoom)
		{
			mInstantZoomPlane = pDragPlane;
			mInstantZoomPoint = pDragEndPoint;
			mRestoreInstantZoom = true;
		}
	}

	/// <summary>
	/// Samples the ground point under the zoom center, changes the percent, and re-places the
	/// cameras immediately. It then samples again through the new pose and shifts the center by the
	/// difference so that ground point stays under the zoom center.
	/// </summary>
	public void Zoom(Plane pZoomPlane, Vector2 pZoomCenterPoint, float pZoomDelta)
	{
		if(mCameras.Length == 0) return;

		Vector3 lCachedTouchPosition;
		switch(vProjection)
		{
			case Projection.Orthographic:
				// A negative product means zooming in, which does nothing at 0. A positive product
				// zooms out, which does nothing at 100. Both checks run before any state changes.
				if(pZoomDelta * vOrthographicZoomInfo.vZoomSpeed < 0.0f)
				{
					if(vZoomOutPercent <= 0.0f) return;
				}
				else
				{
					if(vZoomOutPercent >= cMaxZoomOutPercent) return;
				}

				if(!GetTouchPosition(pZoomPlane, pZoomCenterPoint, out lCachedTouchPosition)) return;

				vZoomOutPercent += vOrthographicZoomInfo.vZoomSpeed * pZoomDelta;
				_UpdateZoomState();
				_TransformOrthograpicCameras();
				mIsZoomed = vZoomOutPercent < cMaxZoomOutPercent;
				break;

			case Projection.Perspective:
				if(pZoomDelta * vPerspectiveZoomInfo.vZoomSpeed < 0.0f)
				{
					if(vZoomOutPercent <= 0.0f) return;
				}
				else
				{
					if(vZoomOutPercent >= cMaxZoomOutPercent) return;
				}

				if(!GetTouchPosition(pZoomPlane, pZoomCenterPoint, out lCachedTouchPosition)) return;

				vZoomOutPercent += vPerspectiveZoomInfo.vZoomSpeed * pZoomDelta;
				_UpdateZoomState();
				_TransformPerspectiveCameras();
				mIsZoomed = vZoomOutPercent < cMaxZoomOutPercent;
				break;

			default:
				lCachedTouchPosition = mCurrentZoomPosition;
				break;
		}

		Vector3 lTouchPosition;
		// For example, a point hit at (5,0,5) before the zoom and (7,0,4) after it moves the
		// center by (-2, 0, +1).
		if(!vIsCenteringZoom && GetTouchPosition(pZoomPlane, pZoomCenterPoint, out lTouchPosition)) _CorrectZoomCenter(lCachedTouchPosition, lTouchPosition);
	}

	/// <summary>
	/// Sets an absolute percent instead of a delta, then applies the same anchor correction as Zoom
	/// without the centering option.
	/// </summary>
	public void SetOrthographicZoom(Plane pZoomPlane, Vector2 pZoomCenterPoint, float pZoomOutPercent)
	{
		if(mCameras.Length == 0) return;

		Vector3 lCachedTouchPosition;
		if(!GetTouchPosition(pZoomPlane, pZoomCenterPoint, out lCachedTouchPosition)) return;

		vZoomOutPercent = pZoomOutPercent;
		_UpdateZoomState();
		_TransformOrthograpicCameras();
		mIsZoomed = vZoomOutPercent < cMaxZoomOutPercent;

		Vector3 lTouchPosition;
		if(GetTouchPosition(pZoomPlane, pZoomCenterPoint, out lTouchPosition))
		{
			_CorrectZoomCenter(lCachedTouchPosition, lTouchPosition);
		}
	}

	public void SetPerspectiveZoom(Plane pZoomPlane, Vector2 pZoomCenterPoint, float pZoomOutPercent)
	{
		if(mCameras.Length == 0) return;

		Vector3 lCachedTouchPosition;
		if(!GetTouchPosition(pZoomPlane, pZoomCenterPoint, out lCachedTouchPosition)) return;

		vZoomOutPercent = pZoomOutPercent;
		_UpdateZoomState();
		_TransformPerspectiveCameras();
		mIsZoomed = vZoomOutPercent < cMaxZoomOutPercent;

		Vector3 lTouchPosition;
		if(GetTouchPosition(pZoomPlane, pZoomCenterPoint, out lTouchPosition))
		{
			_CorrectZoomCenter(lCachedTouchPosition, lTouchPosition);
		}
	}

	/// <summary>
	/// Callers treat false, a ray that misses the plane, as a reason to abort without changing any
	/// state.
	/// </summary>
	public bool GetTouchPosition(Plane pTouchPlane, Vector2 pTouchPoint, out Vector3 oTouchPosition)
	{
		return CameraUtil.GetTouchPosition(mCameras[0], pTouchPlane, pTouchPoint, out oTouchPosition);
	}

	/// <summary>
	/// Must run as a coroutine: it saves each camera's target, points all cameras at the given
	/// texture for one frame, then restores the saved targets in index order.
	/// </summary>
	public System.Collections.IEnumerator Capture(RenderTexture pCaptureImage)
	{
		for(int i = 0 ; i < mCameras.Length ; ++i)
		{
			mCameraRenderTextures[i] = mCameras[i].targetTexture;
		}

		for(int i = 0 ; i < mCameras.Length ; ++i)
		{
			mCameras[i].targetTexture = pCaptureImage;
		}

		yield return null;

		for(int i = 0 ; i < mCameras.Length ; ++i)
		{
			mCameras[i].targetTexture = mCameraRenderTextures[i];
		}
	}

	// Other Functions

	public void AddVisibleObject(GameObject pGameObject)
	{
		mVisibleObjectList.AddLast(pGameObject);
	}

	/// <summary>
	/// The timer is the delay times the scale. With a delay of 1, Shake(2) gives 2 seconds, and the
	/// size stays at full until the timer drops below 1.
	/// </summary>
	public void Shake(float pShakeScale)
	{
		mShakeTimer = vShakeDelay * pShakeScale;
	}

	// Private

	private void _SetViewport(Rect pViewport)
	{
		for(int i = 0 ; i < mCameras.Length ; ++i)
			mCameras[i].rect = pViewport;

		vRect = pViewport;
	}

	private void _SetProjection(Projection pProjection, bool pProjectionChange)
	{
		for(int i = 0 ; i < mCameras.Length ; ++i)
			mCameras[i].orthographic = pProjection == Projection.Orthographic;

		vProjection = pProjection;
	}

	private System.Collections.IEnumerator _InstantOrthographicZoom()
	{
		yield return null;
	}

	/// <summary>
	/// Ramps the zoom from the start percent toward start plus the offset over cInstantZoomDelay,
	/// holds until DragEnd sets the restore flag, then ramps back. For example, from 80 with offset
	/// -50, halfway through the ramp gives 55.
	/// </summary>
	private System.Collections.IEnumerator _InstantPerspectiveZoom()
	{
		// Clears a restore flag left from an earlier DragEnd so the pulse does not end at once.
		mRestoreInstantZoom = false;

		float lInstantZoomStartFactor = vZoomOutPercent;
		float lInstantZoomEndFactor = vZoomOutPercent + vPerspectiveZoomInfo.vInstantZoomOutPercentOffset;

		float lInstantZoomTimer = 0.0f;

		do
		{
			lInstantZoomTimer += Time.deltaTime;
			if(lInstantZoomTimer > cInstantZoomDelay) lInstantZoomTimer = cInstantZoomDelay;

			float lInstantZoomLerpFactor = lInstantZoomTimer / cInstantZoomDelay;
			float lInstantZoomOutPercent = Mathf.Lerp(lInstantZoomStartFactor, lInstantZoomEndFactor, lInstantZoomLerpFactor);

			SetPerspectiveZoom(mInstantZoomPlane, mInstantZoomPoint, lInstantZoomOutPercent);

			// An early DragEnd leaves the timer part way, and the ramp back starts from that
			// partial value, so it takes the same time it took to get there.
			if(mRestoreInstantZoom) break;

			yield return null;
		}
		while(lInstantZoomTimer < cInstantZoomDelay);

		while(mRestoreInstantZoom == false)
		{
			yield return null;
		}

		do
		{
			lInstantZoomTimer -= Time.deltaTime;
			if(lInstantZoomTimer < 0.0f) lInstantZoomTimer = 0.0f;

			float lInstantZoomLerpFactor = lInstantZoomTimer / cInstantZoomDelay;
			float lInstantZoomOutPercent = Mathf.Lerp(lInstantZoomStartFactor, lInstantZoomEndFactor, lInstantZoomLerpFactor);

			SetPerspectiveZoom(mInstantZoomPlane, mInstantZoomPoint, lInstantZoomOutPercent);

			yield return null;
		}
		while(lInstantZoomTimer > 0.0f);
	}

	/// <summary>
	/// Moves the center opposite to how far the anchor's ground point drifted, then stores the new
	/// hit as the current zoom position.
	/// </summary>
	private void _CorrectZoomCenter(Vector3 pOldZoomCenterPosition, Vector3 pNewZoomCenterPlanePosition)
	{
		Vector3 lPositionOffset = pNewZoomCenterPlanePosition - pOldZoomCenterPosition;
		vViewPlaneCenter.x -= lPositionOffset.x;
		vViewPlaneCenter.z -= lPositionOffset.z;
		mCurrentZoomPosition = pNewZoomCenterPlanePosition;
	}

	/// <summary>
	/// Clamps the zoom to 0 to 100 and derives view offset, view size or distance, view area,
	/// pitch, field of view and shadow distance from it.
	/// </summary>
	private void _UpdateZoomState()
	{
		if(vZoomOutPercent < 0.0f)
		{
			vZoomOutPercent = 0.0f;
		}
		else if(vZoomOutPercent > cMaxZoomOutPercent)
		{
			vZoomOutPercent = cMaxZoomOutPercent;
		}

		float lLerpValue = vZoomOutPercent / cMaxZoomOutPercent;

		switch(vProjection)
		{
			case Projection.Orthographic:
				vViewOffset = Vector3.Lerp(vOrthographicZoomInfo.vCloseViewOffset, vOrthographicZoomInfo.vFarViewOffset, lLerpValue);
				// The squared factor makes size change slowly near close zoom: at 50 percent the
				// factor is 0.25, giving 2 + 9 × 0.25 = 4.25 with the defaults.
				vOrthographicZoomInfo.vViewSize = Mathf.Lerp(vOrthographicZoomInfo.vCloseViewSize, vOrthographicZoomInfo.vFarViewSize, lLerpValue * lLerpValue);
				mCurrentViewArea = MathLib.Lerp(vOrthographicZoomInfo.vCloseViewArea, vOrthographicZoomInfo.vFarViewArea, lLerpValue);
				break;

			case Projection.Perspective:
				vViewOffset = Vector3.Lerp(vPerspectiveZoomInfo.vCloseViewOffset, vPerspectiveZoomInfo.vFarViewOffset, lLerpValue);
				vPerspectiveZoomInfo.vViewDistance = Mathf.Lerp(vPerspectiveZoomInfo.vCloseViewDistance, vPerspectiveZoomInfo.vFarViewDistance, lLerpValue * lLerpValue);
				mCurrentViewArea = MathLib.Lerp(vPerspectiveZoomInfo.vCloseViewArea, vPerspectiveZoomInfo.vFarViewArea, lLerpValue);
				mViewPitchOffset = Mathf.Lerp(vPerspectiveZoomInfo.vCloseViewPitchOffset, vPerspectiveZoomInfo.vFarViewPitchOffset, lLerpValue);
				vPerspectiveZoomInfo.vFieldOfView = Mathf.Lerp(vPerspectiveZoomInfo.vCloseFieldOfView, vPerspectiveZoomInfo.vFarFieldOfView, lLerpValue);
				break;
		}

		QualitySettings.shadowDistance = Mathf.Lerp(vZoomInShadowDistance, vZoomOutShadowDistance, lLerpValue);

		if(mLastZoomOutPercent != vZoomOutPercent)
		{
			mLastZoomOutPercent = vZoomOutPercent;

			if(mOnZoomChangedDelegate != null)
			{
				mOnZoomChangedDelegate();
			}
		}
	}

	/// <summary>
	/// Clamps X and Z into the rectangle and keeps Y. An axis whose extent is zero or inverted
	/// collapses to the rectangle's center.
	/// </summary>
	private Vector3 _GetClippedViewPlanePosition(Rect pViewArea, Vector3 pViewPlanePosition)
	{
		Vector3 lMinViewPlanePosition = new Vector3(pViewArea.xMin, pViewPlanePosition.y, pViewArea.yMin);
		Vector3 lMaxViewPlanePosition = new Vector3(pViewArea.xMax, pViewPlanePosition.y, pViewArea.yMax);
		Vector3 lCenterViewPlanePosition = (lMinViewPlanePosition + lMaxViewPlanePosition) * 0.5f;

		Vector3 lClippedViewPlanePosition = pViewPlanePosition;
		if(lMinViewPlanePosition.x < lMaxViewPlanePosition.x)
		{
			if(lClippedViewPlanePosition.x < lMinViewPlanePosition.x) lClippedViewPlanePosition.x = lMinViewPlanePosition.x;
			else if(lClippedViewPlanePosition.x > lMaxViewPlanePosition.x) lClippedViewPlanePosition.x = lMaxViewPlanePosition.x;
		}
		else
		{
			lClippedViewPlanePosition.x = lCenterViewPlanePosition.x;
		}

		if(lMinViewPlanePosition.z < lMaxViewPlanePosition.z)
		{
			if(lClippedViewPlanePosition.z < lMinViewPlanePosition.z) lClippedViewPlanePosition.z = lMinViewPlanePosition.z;
			else if(lClippedViewPlanePosition.z > lMaxViewPlanePosition.z) lClippedViewPlanePosition.z = lMaxViewPlanePosition.z;
		}
		else
		{
			lClippedViewPlanePosition.z = lCenterViewPlanePosition.z;
		}

		return lClippedViewPlanePosition;
	}

	/// <summary>
	/// The view center plus the XZ view offset gives the camera center. The rig sits
	/// vCameraDistance behind it along its forward axis, so it faces that point.
	/// </summary>
	private void _TransformOrthograpicCameras()
	{
		mTransform.rotation = Quaternion.Euler(vViewAngles); 
		Vector3 lCameraDistance = new Vector3(0, 0, -vOrthographicZoomInfo.vCameraDistance);

		mCameraCenter = vViewPlaneCenter + new Vector3(vViewOffset.x, 0.0f, vViewOffset.z);
		mTransform.position = mCameraCenter + (mTransform.rotation * lCameraDistance);

		// Shake applies only in play mode while TimeUtil reports time not paused.
		if(Application.isPlaying && TimeUtil.@get.aIsTimePaused == false)
		{
			mTransform.position += _GetShakeVector();
		}

		for(int i = 0 ; i < mCameras.Length ; ++i)
		{
			Camera	 lCamera = mCameras[i];
			lCamera.nearClipPlane = vOrthographicZoomInfo.vNearClipPlane;
			lCamera.farClipPlane = vOrthographicZoomInfo.vFarClipPlane;
			lCamera.orthographicSize = vOrthographicZoomInfo.vViewSize;
		}
	}

	private void _TransformPerspectiveCameras()
	{
		Vector3 lViewPitchOffsetViewAngles = vViewAngles;
		lViewPitchOffsetViewAngles.x += mViewPitchOffset;
		// Pitch is the base pitch plus the zoom-dependent offset. Because the position is derived
		// from this rotation, pitch also moves the camera around the center.
		mTransform.rotation = Quaternion.Euler(lViewPitchOffsetViewAngles);
		Vector3 lCameraDistance = new Vector3(0, 0, -vPerspectiveZoomInfo.vViewDistance);


		Vector3 lFarViewCenter;
		float lSlideLerpValue;
		// The slide factor is (zoom - threshold) / (100 - threshold). With a threshold of 80, zoom
		// 90 gives 0.5, halfway to the far target.
		if(vIsFarViewCentering && vZoomOutPercent > vPerspectiveZoomInfo.vFarViewSlideZoomOutPercent)
		{
			lFarViewCenter = new Vector3(
				(vPerspectiveZoomInfo.vFarViewArea.xMin + vPerspectiveZoomInfo.vFarViewArea.xMax) * 0.5f,
				vViewPlaneCenter.y,
				(vPerspectiveZoomInfo.vFarViewArea.yMin + vPerspectiveZoomInfo.vFarViewArea.yMax) * 0.5f
				);
			lFarViewCenter += vPerspectiveZoomInfo.vFarViewCneteringOffset;
			lSlideLerpValue = (vZoomOutPercent - vPerspectiveZoomInfo.vFarViewSlideZoomOutPercent) / (cMaxZoomOutPercent - vPerspectiveZoomInfo.vFarViewSlideZoomOutPercent);
			mCameraCenter = Vector3.Lerp(vViewPlaneCenter, lFarViewCenter, lSlideLerpValue);
		}
		else
		{
			mCameraCenter = vViewPlaneCenter;
		}

		// Y following lives here, so it has no effect in orthographic mode. The center's Y is
		// copied in to override the slide's blended Y.
		if(vIsLinkTransformY && vLinkTransform != null)
		{
			vViewPlaneCenter.y = Mathf.Lerp(vViewPlaneCenter.y, vLinkTransform.position.y, vLinkApproachFactor * Time.deltaTime);
			mCameraCenter.y = vViewPlaneCenter.y;
		}
		mCameraCenter += vViewOffset;

		mTransform.position = mCameraCenter + (mTransform.rotation * lCameraDistance);

		if(Application.isPlaying && TimeUtil.@get.aIsTimePaused == false)
		{
			mTransform.position += _GetShakeVector();
		}

		float lCameraFieldOfView = 0.0f;
		switch(vPerspectiveZoomInfo.vFieldOfViewFit)
		{
			case FieldOfViewFit.Width:
				float lViewPortWidth = mLastUpdateViewport.width * Screen.width;
				float lViewPortHeight = mLastUpdateViewport.height * Screen.height;
				// For example, a 1920×1080 viewport with 30 degrees gives 30 × 1080 / 1920 =
				// 16.875.
				lCameraFieldOfView = vPerspectiveZoomInfo.vFieldOfView * (lViewPortHeight / lViewPortWidth);
				break;

			case FieldOfViewFit.Height:
			default:
				lCameraFieldOfView = vPerspectiveZoomInfo.vFieldOfView;
				break;
		}

		for(int i = 0 ; i < mCameras.Length ; ++i)
		{
			Camera lCamera = mCameras[i];
			lCamera.nearClipPlane = vPerspectiveZoomInfo.vNearClipPlane;
			lCamera.farClipPlane = vPerspectiveZoomInfo.vFarClipPlane;
			lCamera.fieldOfView = lCameraFieldOfView;
		}
	}

	/// <summary>
	/// Runs only after the view center has moved farther than vVisibleObjectUpdateDistance on XZ
	/// since the last pass. Objects within vVisibleObjectActivateDistance are activated; the rest
	/// are deactivated, or removed and destroyed.
	/// </summary>
	private void _UpdateVisibleObjectVisibility()
	{
		float lObjectUpdateIntervalSquare = vVisibleObjectUpdateDistance * vVisibleObjectUpdateDistance;

		Vector3 lDistance = mVisibleObjectUpdatePosition - vViewPlaneCenter;
		float lDistanceSquare = (lDistance.x * lDistance.x) + (lDistance.z * lDistance.z);

		if(lDistanceSquare > lObjectUpdateIntervalSquare)
		{
			float lVisibleObjectActivateIntervalSquare = vVisibleObjectActivateDistance * vVisibleObjectActivateDistance;
			{
				var lNode = mVisibleObjectList.First;

				while(lNode != null)
				{
					GameObject   lObject = lNode.Value;
					// The next node is taken before any removal so the walk can continue after its
					// node is unlinked.
					var lNextNode = lNode.Next;

					Vector3 lObjectDistance = lObject.transform.position - vViewPlaneCenter;
					float lObectDistanceSquare = (lObjectDistance.x * lObjectDistance.x) + (lObjectDistance.z * lObjectDistance.z);

					bool lIsVisiblityInDistance = lObectDistanceSquare <= lVisibleObjectActivateIntervalSquare;
					if(lIsVisiblityInDistance)
					{
						lObject.SetActive(true);
					}
					else
					{
						if(vIsDestroyInvisibleObjects == false)
						{
							lObject.SetActive(false);
						}
						else
						{
							lNode.List.Remove(lNode);

							UnityEngine.Object.Destroy(lObject);
						}
					}

					lNode = lNextNode;
				}
			}

			// Resets the reference point only after a full pass, so the next pass needs another
			// move of that distance.
			mVisibleObjectUpdatePosition = vViewPlaneCenter;
		}
	}

	private Vector3 _GetShakeVector()
	{
		// Scales vShakeMaxSize by the remaining time, capped at one delay: with a max of 0.5, a
		// delay of 1 and 0.5 s left, the size is 0.25. vShakeDelay divides here, so it must not be
		// zero.
		float lShakeSize = vShakeMaxSize * Mathf.Min(mShakeTimer, vShakeDelay) / vShakeDelay;
		// Spins an up vector by a random roll and then by the rig rotation, giving a random offset
		// across the view direction.
		Vector3 lShakeVector = mTransform.rotation * Quaternion.Euler(0, 0, UnityEngine.Random.Range(0.0f, 360.0f)) * new Vector3(0, lShakeSize, 0);
		return lShakeVector;
	}

	private Transform   mTransform;

	/// <summary>
	/// Filled once in Start; index 0 serves rays, touch positions and aMainCamera.
	/// </summary>
	private Camera[]	mCameras;
	private Transform[]	mSharingCameraTransforms;
	/// <summary>
	/// Holds each camera's own target texture while Capture redirects it.
	/// </summary>
	private RenderTexture[] mCameraRenderTextures;

	private Rect   mLastUpdateViewport;

	/// <summary>
	/// Allowed region for the view center at the current zoom; X spans world X and Y spans world Z.
	/// </summary>
	private Rect   mCurrentViewArea;
	/// <summary>
	/// Ground point last used as zoom anchor; drags shift it along with the center.
	/// </summary>
	private Vector3 mCurrentZoomPosition;

	private Plane  mInstantZoomPlane;
	private Vector2 mInstantZoomPoint;
	/// <summary>
	/// Set by DragEnd and read by the pulse coroutine to start ramping back.
	/// </summary>
	private bool   mRestoreInstantZoom;

	private float  mLastZoomOutPercent;
	private float  mViewPitchOffset;

	private bool   mIsZoomed;
	/// <summary>
	/// Visibility options read by _UpdateVisibleObjectVisibility; with destroy enabled, objects out
	/// of range leave the list for good.
	/// </summary>
	public bool vIsUpdateVisibleObjects  = true;
	public bool vIsDestroyInvisibleObjects  = true;
	public float vVisibleObjectActivateDistance = 150.0f;
	public float vVisibleObjectUpdateDistance = 50.0f;

	private Projection mLastUpdateProjection;

	private Vector3 mCameraCenter;
	public float vDragMoveScale = 1.0f;
	
	private System.Collections.Generic.LinkedList<GameObject> mVisibleObjectList;
	private Vector3					mVisibleObjectUpdatePosition;

	public float vShakeMaxSize = 0.5f;
	public float vShakeDelay = 1.0f;

	private float					mShakeTimer;

	private OnZoomChangedDelegate	mOnZoomChangedDelegate;
}
