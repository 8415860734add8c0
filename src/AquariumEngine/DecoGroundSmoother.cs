/*
 * Switches a decoration's material between a default shader and a sand-blending shader, based on
 * the current aquarium's gravel textures. The material is fetched lazily as a per-renderer
 * instance and is destroyed with this component. RefreshGroundSmooth reads the gravel prototype,
 * picks a texture by the decoration's gravel type and pushes the blend settings into the shader.
 */
using UnityEngine;

namespace AquariumEngine
{
public class DecoGroundSmoother : MonoBehaviour
{
    public float sandStart;
    public float sandRange = 1f;
    protected Decoration _decoration;
    protected Material _myMaterial;

    public Decoration decoration
    {
        get { if (_decoration == null) _decoration = GetComponentInParent<Decoration>(); return _decoration; }
    }
    
    /// <summary>
    /// Checks a MeshRenderer first and a SkinnedMeshRenderer second; with neither present it stays
    /// null.
    /// </summary>
    public Material myMaterial
    {
        get
        {
            if (_myMaterial == null)
            {
                var myMeshRenderer = GetComponent<MeshRenderer>();
                if(myMeshRenderer != null)
                {
                    // material gives this renderer its own instance, so shader changes affect
                    // only this object.
                    this._myMaterial = myMeshRenderer.material;
                    return _myMaterial;
                }
                var mySkinnedRenderer = GetComponent<SkinnedMeshRenderer>();
                if (mySkinnedRenderer != null)
                {
                    this._myMaterial = mySkinnedRenderer.material;
                }
            }
            return _myMaterial;
        }
    }



    public void RefreshGroundSmooth()
    {
            Texture texMain = Aquarium.currentAquarium.gravel.prototype.textureSmoothA;
        Texture texLight = Aquarium.currentAquarium.gravel.prototype.textureSmoothB;
        if (texMain == null && texLight == null) // aquarium empty deco is empty
        {
            myMaterial.shader = GameManager.Instance.DefaultDecoShader;
            return;

        }
        // A gravel type above 0.5 picks textureSmoothA, otherwise textureSmoothB; for example 0.7
        // selects A.
        var sandTexture = (decoration.GetGravelType() > 0.5f) ? texMain : texLight;
        // Only one texture may be set, so the chosen one can still be null; fall back then.
        if (sandTexture == null)
        {
            myMaterial.shader = GameManager.Instance.DefaultDecoShader;
            return;
        }
        myMaterial.shader = GameManager.Instance.SmoothDecoShader;
        myMaterial.SetTexture("_SandTex", sandTexture);
        myMaterial.SetFloat("_SandStart", this.sandStart);
        myMaterial.SetFloat("_SandRange", this.sandRange);
    }

    /// <summary>
    /// Instanced materials are not freed automatically, so the copy made by myMaterial is destroyed
    /// here.
    /// </summary>
    private void OnDestroy()
    {
        if (_myMaterial != null) Destroy(_myMaterial);
    }

}
}
