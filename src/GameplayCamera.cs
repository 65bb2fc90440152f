using UnityEngine;

public class GameplayCamera : MonoBehaviour
{
    public RenderTexture rt;
    public static GameplayCamera I = null;

    private Camera mCamera;

    // Start is called before the first frame update
    void Start()
    {
        mCamera = GetComponent<Camera>();
        // CopyFrom overwrites the culling mask, so the own mask is saved and restored.
        int cullMask = mCamera.cullingMask;
        mCamera.CopyFrom(Camera.main);
        mCamera.cullingMask = cullMask;
        mCamera.backgroundColor = Color.black;
        // Render target sized to the screen at startup with no depth buffer; it is read by
        // OutlinePostEffect as the outline source.
        rt = new RenderTexture(Screen.width, Screen.height, 0);
        mCamera.targetTexture = rt;
        mCamera.enabled = true;

        I = this;
    }

    void OnDestroy()
    {
        // Start may not have run, so there may be no texture yet.
        if (rt != null)
            rt.Release();
    }
}
