/*
 * Runs the camera image through TransitionMaterial, in edit mode too; with no material set,
 * nothing is copied to dst.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SimpleBlit : MonoBehaviour
{
    public Material TransitionMaterial;

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        if(TransitionMaterial != null)
        {
            Graphics.Blit(src, dst, TransitionMaterial);            
        }
    }
}
