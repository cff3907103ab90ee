/*
 * Keeps per-stage materials, textures and ambient colors, and blends the scene from one stage to
 * the next over time. Awake checks the inspector data, registers each source material in lookup
 * dictionaries and builds one instance material per set that shows the starting stage. Callers
 * fetch those instances through FindMaterialTransitionSet or TryApplyTransition and hand them to
 * renderers. UpdateTransition maps a numeric factor to a stage index. When the index changes, it
 * starts a coroutine that moves every instance material, texture blend factor and the ambient
 * light from the old stage to the new one over vTransitionDelay seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// MaterialTransition 사용 예제
// - 두개 이상 Shader 를 Interpolation 즉 Transition 을 해준다
// - 새로운 Shader 개발 시에, 기존의 Shader 사이를 실시간으로 채울 수 있다
//
// MaterialTransitionManager manager;
// MaterialTransitionManager.MaterialTransitionSet lTransitionSet1;
// MaterialTransitionManager.MaterialTransitionSet lTransitionSet2;
// Renderer lRendererAni1 = ?;
// Renderer lRendererAni2 = ?; 
// Renderer lRendererAni3 = ?;
// 
// Manager 획득:
// manager = MaterialTransitionManager.main;
// 
// Transition 정보 획득:
// lTransitionSet1 = manager.FindMaterialTransitionSet(Character.renderer.sharedMaterial);
// lTransitionSet2 = manager.FindMaterialTransitionSet(Effect.renderer.sharedMaterial);
// 
// Program 에서 바로 적용:
// lRendererAni1.material = lTransitionSet1.aSceneMaterial
// lRendererAni2.material = lTransitionSet2.aSceneMaterial
// 
// TryApplyTransition() 를 통한 투명적 적용:
// manager.TryApplyTransition(lRendererAni3)
//
// Transition 적용 시점 조정:
// manager.UpdateTransition(0); // 적용 시작
// manager.UpdateTransition(100); // 적용 중지
//
// Transition 도중 Shader 의 속성 변경:
// if (lTransitionSet1.aIsUpdating)
//     lTransitionSet1.aSceneMaterial.SetFloat(OUTLINE_WIDTH, lPower);
public class MaterialTransitionManager : MonoBehaviour {
    /// <summary>
    /// The single live manager, set by the first instance to wake and cleared only by that
    /// instance's OnDestroy.
    /// </summary>
    static MaterialTransitionManager sMain;

    /// <summary>
    /// Stage boundaries in ascending order; the array length sets the stage count, and every
    /// per-stage array below must have that many entries.
    /// </summary>
    public float[] vTransitionThresholds = new float[] { 60.0f, 120.0f, 180.0f };           // 단계별 전환 시점, 예) 60, 120, 180
    public float vTransitionDelay = 5;                                                      // 전환 시간
    /// <summary>
    /// Read only in Awake to pick the starting stage; later stages come from UpdateTransition.
    /// </summary>
    public float vTransitionFactor;                                                         // 전환 시점

    /// <summary>
    /// Indexed by stage index, like every other per-stage array.
    /// </summary>
    public Color[] vAmbientColors = new Color[] {                                           // 전환 단계별 환경색
        new Color(0.7f, 0.7f, 0.7f),
        new Color(0.7f, 0.64f, 0.69f),
        new Color(0.66f, 0.65f, 0.8f)
    };

    public MaterialTransitionSet[] vMaterialTransitionSets;                                 // Material 전환 정보
    public TextureTransitionSet[] vTextureTransitionSets;                                   // Texture 전환 정보

    [System.Serializable]
    public class MaterialTransitionSet {
        /// <summary>
        /// One material per stage, all sharing a shader; Awake replaces each entry with a copy.
        /// </summary>
        public Material[] vLerpMaterials;

        /// <summary>
        /// Created in Awake and rewritten every frame while a transition runs.
        /// </summary>
        public Material aSceneMaterial { get; internal set; }                               // 씬에서 사용되는 Instance Material
        /// <summary>
        /// True while this manager's blending coroutine is running.
        /// </summary>
        public bool aIsUpdating { get; internal set; }                                      // 전환 처리 수행 여부
    }

    [System.Serializable]
    public class TextureTransitionSet {
        /// <summary>
        /// Template material whose shader blends a source and a destination texture by a float
        /// property; it is also the lookup key for this set.
        /// </summary>
        public Material vTransitionMaterial;
        public Texture[] vLerpTextures;
        public string vShaderSrcTextureProperty = "_sky0";                                  // 기존 단계 Texture 속성 이름
        public string vShaderDstTextureProperty = "_sky1";                                  // 전환 단계 Texture 속성 이름
        public string vShaderLerpProperty = "_blendPow1";                                   // Interpolation Factor 속성 이름
        public float vShaderLerpMin = 0.0f;                                                 // Interpolation Factor 값 범위 최저
        public float vShaderLerpMax = 1.0f;                                                 // Interpolation Factor 값 범위 최고

        public Material aSceneMaterial;                                                     // 씬에서 사용되는 Instance Material
    }

    /// <summary>
    /// Keyed by the original stage materials as assigned in the inspector, so a renderer's
    /// sharedMaterial can be matched before it is replaced.
    /// </summary>
    Dictionary<Material, MaterialTransitionSet> mMaterialTransitionSetDictionary;
    Dictionary<Material, TextureTransitionSet> mTextureTransitionSetDictionary;

    int mTransitionCount;
    /// <summary>
    /// Stage currently shown, or the target stage while a transition runs.
    /// </summary>
    int mLastTransitionIdx;

    public static MaterialTransitionManager main { get { return sMain; } }

    void Awake() {
        if (sMain == null) {                                                                // MaterialTransition(Scene) 가 없을 수도 있으니, 전역 Manager 를 생성해준다
            sMain = this;
            // Only root objects can be kept across scene loads, and only while playing.
            if (Application.isPlaying && transform.parent == null)
                DontDestroyOnLoad(gameObject);
        }
        else if (sMain != this) {                                                           // 전역 Manager 가 여러개 있다면, 추가된 것들은 파괴한다
            // Returning here keeps the duplicate from building dictionaries and instance
            // materials.
            DestroyObject(gameObject);
            return;
        }

        mMaterialTransitionSetDictionary = new Dictionary<Material, MaterialTransitionSet>();
        mTextureTransitionSetDictionary = new Dictionary<Material, TextureTransitionSet>();

        mTransitionCount = vTransitionThresholds.Length;
        // With the default thresholds and a factor of 0, this gives stage 0.
        mLastTransitionIdx = _GetTransitionIdx(vTransitionFactor);

        for (int i = 0; i < vMaterialTransitionSets.Length; ++i) {                          // 전환 수행 여부 확인 및 Instance Material 생성
            MaterialTransitionSet lTransitionSet = vMaterialTransitionSets[i];

            // Mismatches are only logged, and setup goes on.
            if (lTransitionSet.vLerpMaterials.Length != mTransitionCount)
                Debug.LogError("vMaterialTransitionSets[" + i + "].vLerpMaterials.Length mismatch - " + this);
            for (int j = 0; j < mTransitionCount; ++j) {
                if (lTransitionSet.vLerpMaterials[j] == null)
                    Debug.LogError("vMaterialTransitionSets[" + i + "].vLerpMaterials[" + j + "] is empty - " + this);
                if (j > 0 && lTransitionSet.vLerpMaterials[j].shader != lTransitionSet.vLerpMaterials[0].shader)
                    Debug.LogError("vMaterialTransitionSets[" + i + "].vLerpMaterials[" + j + "] shader mismatch - " + this);
                // A material used in two sets, or twice in one set, is logged here, and then
                // Dictionary.Add throws on the repeated key, ending Awake.
                if (mMaterialTransitionSetDictionary.ContainsKey(lTransitionSet.vLerpMaterials[j]))
                    Debug.LogError("vMaterialTransitionSets[" + i + "].vLerpMaterials[" + j + "] shares existing one - " + this);

                // Registers the original material before its array slot is overwritten, so lookups
                // use the asset that renderers already reference.
                mMaterialTransitionSetDictionary.Add(lTransitionSet.vLerpMaterials[j], lTransitionSet);
                // From here on, lerps read from these copies rather than from the shared assets.
                lTransitionSet.vLerpMaterials[j] = new Material(lTransitionSet.vLerpMaterials[j]);
            }

            // The scene material starts as a copy of the starting stage's material.
            lTransitionSet.aSceneMaterial = new Material(lTransitionSet.vLerpMaterials[mLastTransitionIdx]);
            lTransitionSet.aSceneMaterial.name += " (MaterialTransition)";
        }

        for (int i = 0; i < vTextureTransitionSets.Length; ++i) {
            TextureTransitionSet lTransitionSet = vTextureTransitionSets[i];

            if (lTransitionSet.vLerpTextures.Length != mTransitionCount)
                Debug.LogError("vTextureTransitionSets[" + i + "].vLerpTextures.Length mismatch - " + this);
            if (lTransitionSet.vTransitionMaterial == null)
                Debug.LogError("vTextureTransitionSets[" + i + "].vTransitionMaterial is empty - " + this);
            if (string.IsNullOrEmpty(lTransitionSet.vShaderSrcTextureProperty))
                Debug.LogError("vTextureTransitionSets[" + i + "].vShaderSrcTextureProperty is empty - " + this);
            if (string.IsNullOrEmpty(lTransitionSet.vShaderDstTextureProperty))
                Debug.LogError("vTextureTransitionSets[" + i + "].vShaderDstTextureProperty is empty - " + this);
            if (string.IsNullOrEmpty(lTransitionSet.vShaderLerpProperty))
                Debug.LogError("vTextureTransitionSets[" + i + "].vShaderLerpProperty is empty - " + this);
            for (int j = 0; j < mTransitionCount; ++j) {
                if (lTransitionSet.vLerpTextures[j] == null)
                    Debug.LogError("vTextureTransitionSets[" + i + "].vLerpTextures[" + j + "] is empty - " + this);
            }
            if (mTextureTransitionSetDictionary.ContainsKey(lTransitionSet.vTransitionMaterial))
                Debug.LogError("vTextureTransitionSets[" + i + "].vTransitionMaterial shares existing one - " + this);
            if (mMaterialTransitionSetDictionary.ContainsKey(lTransitionSet.vTransitionMaterial))
                Debug.LogError("vTextureTransitionSets[" + i + "].vTransitionMaterial shares vMaterialTransitionSets[] one - " + this);

            // A key already logged as shared throws here as well.
            mTextureTransitionSetDictionary.Add(lTransitionSet.vTransitionMaterial, lTransitionSet);

            lTransitionSet.aSceneMaterial = new Material(lTransitionSet.vTransitionMaterial);
            lTransitionSet.aSceneMaterial.name += " (TextureTransition)";
            // Source and destination both hold the starting texture and the blend factor is 0, so
            // the material shows that stage until a transition sets a new destination.
            lTransitionSet.aSceneMaterial.SetTexture(lTransitionSet.vShaderSrcTextureProperty, lTransitionSet.vLerpTextures[mLastTransitionIdx]);
            lTransitionSet.aSceneMaterial.SetTexture(lTransitionSet.vShaderDstTextureProperty, lTransitionSet.vLerpTextures[mLastTransitionIdx]);
            lTransitionSet.aSceneMaterial.SetFloat(lTransitionSet.vShaderLerpProperty, 0);
        }

        RenderSettings.ambientLight = vAmbientColors[mLastTransitionIdx];
    }

    void OnDestroy() {
        // Destroying a duplicate leaves the existing manager registered.
        if (sMain == this)
            sMain = null;
    }

    /// <summary>
    /// With thresholds 60, 120 and 180, calling with 0 and then 100 blends stage 0 into stage 1,
    /// and a later call with 110 does nothing because the stage is unchanged.
    /// </summary>
    public void UpdateTransition(float pTransitionFactor) {
        int lTransitionIdx = _GetTransitionIdx(pTransitionFactor);
        if (mLastTransitionIdx == lTransitionIdx)
            return;

        StartCoroutine(_UpdateTransition(mLastTransitionIdx, lTransitionIdx));

        // Updated at once, so the next call compares against the target stage even while the blend
        // is still running.
        mLastTransitionIdx = lTransitionIdx;
    }

    /// <summary>
    /// Returns null when the material is not a registered stage material; texture sets are not
    /// searched.
    /// </summary>
    public MaterialTransitionSet FindMaterialTransitionSet(Material pFindMaterial) {
        MaterialTransitionSet lTransitionSet;
        if (mMaterialTransitionSetDictionary.TryGetValue(pFindMaterial, out lTransitionSet))
            return lTransitionSet;

        return null;
    }

    public void TryApplyTransition(Renderer pFindingRenderer) {                             // 전환 가능하면 렌더러 Material 을 대체한다
        // Looks up by sharedMaterial and checks material sets before texture sets. A renderer with
        // no material, or with an unregistered one, is left untouched.
        Material lMaterial = pFindingRenderer.sharedMaterial;
        if (lMaterial == null)
            return;
        MaterialTransitionSet lMaterialTransitionSet;
        if (mMaterialTransitionSetDictionary.TryGetValue(lMaterial, out lMaterialTransitionSet)) {
            pFindingRenderer.material = lMaterialTransitionSet.aSceneMaterial;
            return;
        }

        TextureTransitionSet lTextureTransitionSet;
        if (mTextureTransitionSetDictionary.TryGetValue(lMaterial, out lTextureTransitionSet)) {
            pFindingRenderer.material = lTextureTransitionSet.aSceneMaterial;
            return;
        }
    }

    /// <summary>
    /// Returns the first stage whose threshold is above the factor. The last threshold is never
    /// compared, so any factor at or above the second-to-last one gives the last stage. With 60,
    /// 120 and 180: 30 gives 0, 60 gives 1, and both 150 and 500 give 2.
    /// </summary>
    int _GetTransitionIdx(float pTransitionFactor) {
        for (int i = 0; i < mTransitionCount - 1; ++i) {
            if (pTransitionFactor < vTransitionThresholds[i])
                return i;
        }

        return mTransitionCount - 1;
    }

    /// <summary>
    /// Sets each texture set's source and destination textures once. Then, each frame, it advances
    /// a timer clamped to vTransitionDelay and applies the same 0-to-1 factor to the material
    /// lerps, the texture blend properties and the ambient light.
    /// </summary>
    IEnumerator _UpdateTransition(int pLastTransitionIdx, int pNewTransitionIdx) {
        for (int i = 0; i < vMaterialTransitionSets.Length; ++i)
            vMaterialTransitionSets[i].aIsUpdating = true;

        for (int i = 0; i < vTextureTransitionSets.Length; ++i) {
            TextureTransitionSet lTransitionSet = vTextureTransitionSets[i];
            lTransitionSet.aSceneMaterial.SetTexture(lTransitionSet.vShaderSrcTextureProperty, lTransitionSet.vLerpTextures[pLastTransitionIdx]);
            lTransitionSet.aSceneMaterial.SetTexture(lTransitionSet.vShaderDstTextureProperty, lTransitionSet.vLerpTextures[pNewTransitionIdx]);
        }

        float lTransitionTimer = 0.0f;
        do {
            // Frames with zero delta, such as while Time.timeScale is 0, advance nothing and are
            // skipped without reapplying the blend.
            while (Time.deltaTime == 0.0f)                                                  // Time.deltaTime 이 0이면 건너 뛴다
                yield return null;

            lTransitionTimer += Time.deltaTime;
            // Clamping makes the last frame apply a factor of exactly 1 before the loop condition
            // ends the coroutine.
            if (lTransitionTimer > vTransitionDelay)
                lTransitionTimer = vTransitionDelay;

            // With a 5-second delay and 0.02-second frames, the factor is 0.004 after the first
            // frame and reaches 1 after about 250 frames.
            float lLerpFactor = lTransitionTimer / vTransitionDelay;

            for (int i = 0; i < vMaterialTransitionSets.Length; ++i) {
                // Material.Lerp expects both materials to share a shader, which Awake checks for
                // every stage material.
                vMaterialTransitionSets[i].aSceneMaterial.Lerp(vMaterialTransitionSets[i].vLerpMaterials[pLastTransitionIdx],
                                                                vMaterialTransitionSets[i].vLerpMaterials[pNewTransitionIdx],
                                                                lLerpFactor);
            }

            for (int i = 0; i < vTextureTransitionSets.Length; ++i) {
                TextureTransitionSet lTransitionSet = vTextureTransitionSets[i];
                // Maps the 0-to-1 factor into the shader's own range; with min 0 and max 2, a
                // factor of 0.5 writes 1.
                float lSmoothedLerpFactor = Mathf.Lerp(lTransitionSet.vShaderLerpMin, lTransitionSet.vShaderLerpMax, lLerpFactor);
                lTransitionSet.aSceneMaterial.SetFloat(lTransitionSet.vShaderLerpProperty, lSmoothedLerpFactor);
            }

            RenderSettings.ambientLight = Color.Lerp(vAmbientColors[pLastTransitionIdx], vAmbientColors[pNewTransitionIdx], lLerpFactor);

            yield return null;
        } while (lTransitionTimer < vTransitionDelay);

        // Cleared only on the frame after the one that applied factor 1.
        for (int i = 0; i < vMaterialTransitionSets.Length; ++i)
            vMaterialTransitionSets[i].aIsUpdating = false;
    }
}
