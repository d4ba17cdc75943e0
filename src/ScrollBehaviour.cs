/*
 * Scrolls one material's named texture by adding uvAnimationRate times frame time to an offset
 * each LateUpdate.
 */
using UnityEngine;

public class ScrollBehaviour : MonoBehaviour
{
    public int materialIndex = 0;
    public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
    public string textureName = "_MainTex";
    private Vector2 uvOffset = Vector2.zero;
    private Renderer rd;

    void Start()
    {
        rd = GetComponent<Renderer>();
    }

    void LateUpdate()
    {
        // The offset keeps growing while the renderer is disabled. For example, rate (1,0) after 2
        // s gives (2,0).
        uvOffset += uvAnimationRate * Time.deltaTime;
        if (rd.enabled)
        {
            // materialIndex must be a valid index into this renderer's materials.
            rd.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
        }
    }
}
