/*
 * Draws the screen through an outline material fed with GameplayCamera's texture, or copies it
 * unchanged when either is missing. Line thickness scales with screen width, e.g. 8 at 1440 px and
 * 4 at 720.
 */
using UnityEngine;

public class OutlinePostEffect : MonoBehaviour
{
    public Material OutlineMaterial;
    // Start is called before the first frame update
    void Start()
    {
        OutlineMaterial.SetFloat("_LineThicknessX", Screen.width * 8f / 1440f);
        OutlineMaterial.SetFloat("_LineThicknessY", Screen.width * 8f / 1440f);
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (OutlineMaterial != null && GameplayCamera.I != null)
        {
            OutlineMaterial.SetTexture("_OutlineSource", GameplayCamera.I.rt);
            Graphics.Blit(source, destination, OutlineMaterial, 0);
        }
        else
        {
            Graphics.Blit(source, destination);
        }
    }
}
