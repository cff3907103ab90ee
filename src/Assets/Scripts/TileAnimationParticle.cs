/*
 * Sets which tile of a sheet the particle system's texture-sheet animation starts on.
 */
using UnityEngine;

public class TileAnimationParticle : MonoBehaviour {
    public ParticleSystem vParticleSystem;

    void Awake() {
        if (vParticleSystem == null)
            Debug.Log("vParticleSystem is empty - " + this);
    }

    public void UpdateTile(int pTileIdx) {
        ParticleSystem.TextureSheetAnimationModule lTextureSheetAnimation = vParticleSystem.textureSheetAnimation;
        float lMaxTileIndex = lTextureSheetAnimation.numTilesX * lTextureSheetAnimation.numTilesY;
        // startFrame is a 0 to 1 fraction of the sheet. With a 4×4 sheet, tile 4 gives 4 / 16 =
        // 0.25.
        lTextureSheetAnimation.startFrame = pTileIdx / lMaxTileIndex;
    }
}
