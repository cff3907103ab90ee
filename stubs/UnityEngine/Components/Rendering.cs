// Stand-in for Unity's rendering components and assets (Unity is not available here; nothing is drawn): Camera with
// its projections, renderers handing out per-renderer material copies, materials keeping their properties, textures,
// sprites, particle system modules, and the render and quality settings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// Copies the private state of an engine component onto its instantiated copy (Unity copies all it serializes).
	internal static class StandInCopy
	{
		public static void Fields(object pFrom, object pTo, Dictionary<object, object> pMap)
		{
			for (Type lType = pFrom.GetType(); lType.Assembly == typeof(Object).Assembly && lType != typeof(EventSystems.UIBehaviour) && lType != typeof(Behaviour) && lType != typeof(Component); lType = lType.BaseType)
				foreach (FieldInfo lField in lType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object lValue = lField.GetValue(pFrom);
					if (lValue is Array lArray)
					{
						Array lCopy = (Array)lArray.Clone();
						for (int i = 0; i < lCopy.Length; i++) if (lCopy.GetValue(i) is Object lItem && pMap.TryGetValue(lItem, out object lMappedItem)) lCopy.SetValue(lMappedItem, i);
						lValue = lCopy;
					}
					else if (lValue is Object lObject) lValue = pMap.TryGetValue(lObject, out object lMapped) ? lMapped : lObject;
					else if (lValue != null && !(lValue is string) && !lValue.GetType().IsValueType) lValue = Activator.CreateInstance(lValue.GetType(), true);
					lField.SetValue(pTo, lValue);
				}
		}
	}

	public class Camera : Behaviour, IClonedByEngine
	{
		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera lCamera in FindObjectsOfType<Camera>()) if (lCamera.enabled && lCamera.CompareTag("MainCamera")) return lCamera;
				return null;
			}
		}
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }

		Rect _PixelRect()
		{
			float lWidth = targetTexture != null ? targetTexture.width : Screen.width, lHeight = targetTexture != null ? targetTexture.height : Screen.height;
			return new Rect(rect.x * lWidth, rect.y * lHeight, rect.width * lWidth, rect.height * lHeight);
		}
		// Half the view's width and height at a distance in front of the camera (view space: x right, y up, z forward).
		Vector2 _HalfSize(float pDistance)
		{
			Rect lPixels = _PixelRect();
			float lHalfHeight = orthographic ? orthographicSize : pDistance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(lHalfHeight * lPixels.width / lPixels.height, lHalfHeight);
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 lView = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 lHalf = _HalfSize(lView.z);
			return new Vector3(lView.x / lHalf.x * 0.5f + 0.5f, lView.y / lHalf.y * 0.5f + 0.5f, lView.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 lHalf = _HalfSize(position.z);
			return transform.position + transform.rotation * new Vector3((position.x - 0.5f) * 2f * lHalf.x, (position.y - 0.5f) * 2f * lHalf.y, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 lViewport = WorldToViewportPoint(position);
			Rect lPixels = _PixelRect();
			return new Vector3(lPixels.x + lViewport.x * lPixels.width, lPixels.y + lViewport.y * lPixels.height, lViewport.z);
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect lPixels = _PixelRect();
			Vector3 lNear = ViewportToWorldPoint(new Vector3((position.x - lPixels.x) / lPixels.width, (position.y - lPixels.y) / lPixels.height, nearClipPlane));
			return new Ray(lNear, orthographic ? transform.forward : lNear - transform.position);
		}
		void IClonedByEngine.OnCloned(object pCopy, Dictionary<object, object> pMap) { StandInCopy.Fields(this, pCopy, pMap); }
	}

	public class Renderer : Component, IClonedByEngine
	{
		Material[] mMaterials;
		bool mInstanced;
		public bool enabled { get; set; } = true;
		// A renderer from a scene has a material; one that nobody gave any gets Unity's default.
		public Material[] sharedMaterials
		{
			get { return (Material[])_Shared().Clone(); }
			set { mMaterials = (Material[])value.Clone(); mInstanced = false; }
		}
		public Material sharedMaterial
		{
			get { Material[] lShared = _Shared(); return lShared.Length > 0 ? lShared[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}
		// Reading material(s) gives this renderer its own copies, as Unity does.
		public Material[] materials
		{
			get
			{
				Material[] lShared = _Shared();
				if (!mInstanced)
				{
					for (int i = 0; i < lShared.Length; i++) if (lShared[i] != null) lShared[i] = new Material(lShared[i]);
					mInstanced = true;
				}
				return (Material[])lShared.Clone();
			}
			set { mMaterials = (Material[])value.Clone(); mInstanced = true; }
		}
		public Material material
		{
			get { Material[] lMaterials = materials; return lMaterials.Length > 0 ? lMaterials[0] : null; }
			set { Material[] lMaterials = materials; if (lMaterials.Length == 0) lMaterials = new Material[1]; lMaterials[0] = value; materials = lMaterials; }
		}
		Material[] _Shared()
		{
			if (mMaterials == null) mMaterials = new[] { new Material { name = "Default-Material" } };
			return mMaterials;
		}
		void IClonedByEngine.OnCloned(object pCopy, Dictionary<object, object> pMap) { StandInCopy.Fields(this, pCopy, pMap); }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class TrailRenderer : Renderer
	{
		public void Clear() { }
	}

	public class Mesh : Object { }
	public class MeshFilter : Component
	{
		Mesh mMesh;
		public Mesh mesh { get { return mMesh ?? (mMesh = new Mesh { name = name }); } set { mMesh = value; } }
	}

	public class Shader : Object
	{
		public static int globalMaximumLOD { get; set; } = int.MaxValue;
	}

	// Properties by name; every change replaces the table, so a copy made by Instantiate never shares it.
	public class Material : Object
	{
		Dictionary<string, object> mProperties = new Dictionary<string, object>();
		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { name = source.name; shader = source.shader; mProperties = source.mProperties; }
		public Shader shader { get; set; }

		T _Get<T>(string pName, T pDefault) { return mProperties.TryGetValue(pName, out object lValue) ? (T)lValue : pDefault; }
		void _Set(string pName, object pValue) { mProperties = new Dictionary<string, object>(mProperties) { [pName] = pValue }; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Color GetColor(string name) { return _Get(name, Color.white); }
		public void SetColor(string name, Color value) { _Set(name, value); }
		public void SetFloat(string name, float value) { _Set(name, value); }
		public Texture GetTexture(string name) { return _Get<Texture>(name, null); }
		public void SetTexture(string name, Texture value) { _Set(name, value); }
		public Vector2 GetTextureOffset(string name) { return _Get(name + "_ST.offset", Vector2.zero); }
		public void SetTextureOffset(string name, Vector2 value) { _Set(name + "_ST.offset", value); }
		// Colours, floats and offsets of both materials blended; the rest taken from the second past the half.
		public void Lerp(Material start, Material end, float t)
		{
			Dictionary<string, object> lProperties = new Dictionary<string, object>(mProperties);
			foreach (string lName in start.mProperties.Keys.Union(end.mProperties.Keys))
			{
				object lFrom = start._Get<object>(lName, null), lTo = end._Get<object>(lName, null);
				if (lFrom is Color lColorA && lTo is Color lColorB) lProperties[lName] = Color.Lerp(lColorA, lColorB, t);
				else if (lFrom is float lFloatA && lTo is float lFloatB) lProperties[lName] = Mathf.Lerp(lFloatA, lFloatB, t);
				else if (lFrom is Vector2 lVectorA && lTo is Vector2 lVectorB) lProperties[lName] = Vector2.Lerp(lVectorA, lVectorB, t);
				else lProperties[lName] = t < 0.5f && lFrom != null ? lFrom : lTo;
			}
			mProperties = lProperties;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
	}
	// Keeps the image bytes it was given; reads a PNG's size from its header.
	public class Texture2D : Texture
	{
		byte[] mBytes;
		internal Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0) return false;
			mBytes = (byte[])data.Clone();
			if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			return true;
		}
		public byte[] EncodeToPNG() { return mBytes == null ? new byte[0] : (byte[])mBytes.Clone(); }
	}
	public class RenderTexture : Texture
	{
		internal RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "" : texture.name };
		}
	}

	public class Font : Object { }

	// The particle modules are handles onto their system: setting through a copy changes the system.
	public struct MinMaxCurve
	{
		public float constant { get; set; }
		public MinMaxCurve(float constant) { this.constant = constant; }
		public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
	}
	public class ParticleSystem : Component, IClonedByEngine
	{
		int mTilesX = 1, mTilesY = 1;
		MinMaxCurve mStartFrame, mStartRotationY;
		public struct TextureSheetAnimationModule
		{
			internal ParticleSystem mSystem;
			public int numTilesX { get { return mSystem.mTilesX; } set { mSystem.mTilesX = value; } }
			public int numTilesY { get { return mSystem.mTilesY; } set { mSystem.mTilesY = value; } }
			public MinMaxCurve startFrame { get { return mSystem.mStartFrame; } set { mSystem.mStartFrame = value; } }
		}
		public struct MainModule
		{
			internal ParticleSystem mSystem;
			public MinMaxCurve startRotationY { get { return mSystem.mStartRotationY; } set { mSystem.mStartRotationY = value; } }
		}
		public TextureSheetAnimationModule textureSheetAnimation { get { return new TextureSheetAnimationModule { mSystem = this }; } }
		public MainModule main { get { return new MainModule { mSystem = this }; } }
		void IClonedByEngine.OnCloned(object pCopy, Dictionary<object, object> pMap) { StandInCopy.Fields(this, pCopy, pMap); }
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
	public static class QualitySettings
	{
		public static int maximumLODLevel { get; set; }
		public static float shadowDistance { get; set; } = 150f;
	}
	public static class ScreenCapture
	{
		public static void CaptureScreenshot(string filename) { Debug.Log("[ScreenCapture] " + filename + " (nothing is drawn here)"); }
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
