/*
 * Animates a water surface by cycling the renderer's main texture through an array of frames. It
 * tiles the texture by the object's x and z scale times tilesPerUnit.
 */
using System.Collections;
using UnityEngine;

public class Water : MonoBehaviour {
    public Texture[] textures;
    private int animationWaterFrame;

    public float framesPerSecond = 10.0f;
    public float tilesPerUnit = 1.0f;
    void Start()
    {  
        StartCoroutine(WaterAnim());   
        renderer.material.SetTextureScale("_MainTex", new Vector2(transform.localScale.x * tilesPerUnit, transform.localScale.z * tilesPerUnit)); 
    }
    
    IEnumerator WaterAnim()
    {
        while (true)
        {
            // The frame index is advanced before use, so with two or more textures the first frame
            // shown is index 1 and index 0 follows the last.
            animationWaterFrame++;

            if (animationWaterFrame >= textures.Length)
                animationWaterFrame = 0;

            renderer.material.mainTexture = textures[animationWaterFrame];

            yield return new WaitForSeconds(1f / framesPerSecond);
        }
    }
}
