/*
 * Animates a water material by stepping through atlas sprites named prefiks plus a number, from
 * startIndex to finalIndex inclusive. Each sprite's x and y, multiplied by tileCountSqrt, go to
 * the shader's _U and _V.
 */
using UnityEngine;
using System.Collections;

public class WaterAnimator : MonoBehaviour {

    public UIAtlas atlas;
    public int tileCountSqrt = 4;
    public float framesPerSecond = 10.0f;
    public string prefiks = string.Empty;
    public int startIndex = 1;
    public int finalIndex = 32;

    private int currentFrame;

    /// <summary>
    /// Sets the first frame in Awake so the material is correct before the coroutine's first pass.
    /// </summary>
    void Awake()
    {
        currentFrame = startIndex;
        
        renderer.material.SetFloat( "_TileCountSqrt", tileCountSqrt);
        renderer.material.SetFloat( "_U", atlas.GetSprite( prefiks + currentFrame ).x  * tileCountSqrt);
        renderer.material.SetFloat( "_V", atlas.GetSprite( prefiks + currentFrame ).y * tileCountSqrt);
    }

    void Start()
    {
        StartCoroutine(WaterAnim());
    }

    IEnumerator WaterAnim()
    {
        while (true)
        {
            renderer.material.SetFloat( "_U", atlas.GetSprite( prefiks + currentFrame.ToString() ).x  * tileCountSqrt);
            renderer.material.SetFloat( "_V", atlas.GetSprite( prefiks + currentFrame.ToString() ).y  * tileCountSqrt);

            currentFrame++;
            // Wraps to startIndex after finalIndex: with 1 and 32, frame 33 becomes 1.
            if (currentFrame > finalIndex)
                currentFrame = startIndex;


            yield return new WaitForSeconds(1f / framesPerSecond);
        }
    }
}
