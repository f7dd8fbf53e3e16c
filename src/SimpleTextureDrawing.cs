/*
 * Each GUI pass draws the first two render textures as 300-pixel squares stacked at the right
 * screen edge through aMaterial.
 */
using UnityEngine;

public class SimpleTextureDrawing : MonoBehaviour
{
    public Material aMaterial;
    public RenderTexture[] aTextures;

    void OnGUI()
    {
        Graphics.DrawTexture(new Rect(Screen.width - 300, -2, 300, 300), aTextures[0], aMaterial);
        Graphics.DrawTexture(new Rect(Screen.width - 300, 302, 300, 300), aTextures[1], aMaterial);
    }
}
