/*
 * Pushes Progress into the texture material's _Progress shader value every frame.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    public UITexture Tex;
    public float Progress;
    void Update()
    {
        Tex.material.SetFloat("_Progress", Progress);
    }
}
