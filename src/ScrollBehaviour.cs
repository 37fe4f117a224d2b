/*
 * Scrolls a material's texture offset by uvAnimationRate units per second, adding to the offset so
 * the scroll keeps going.
 */
using UnityEngine;

public class ScrollBehaviour : MonoBehaviour
{
    public int materialIndex = 0;
    public Vector2 uvAnimationRate = new Vector2(1.0f,0);
    public string textureName = "_MainTex";

    Vector2 uvOffset = Vector2.zero;

    void LateUpdate()
    {
        uvOffset += (uvAnimationRate * Time.deltaTime);
        // materialIndex must be a valid index into the renderer's materials.
        GetComponent<Renderer>().materials[materialIndex].SetTextureOffset(textureName, uvOffset);
    }
}
