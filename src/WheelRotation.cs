/*
 * Spins the wheel by setting a pending angle in Reposition and letting FixedUpdate damp it toward
 * zero, rotating the transform by each step's decrease. Once a submitted spin has under 0.7
 * degrees left, EndOfWheelAnimation is emitted once.
 */
using UnityEngine;

public class WheelRotation : MonoBehaviour
{
  public int[] wheelConfig = new int[] { 1, 2, 3, 4, 3, 2, 1, 2, 3, 4 };

  public float smoothTime = 2f;

  public float speed = 360f;

  public float maxSpeed = 1f;

  public int rotationCount = 2;

  private float current;

  private float velocity;

  private bool submited;

  private bool isFirst = true;

  /// <summary>
  /// Per wheel instance, so a newly loaded wheel starts from its initial stopping segment.
  /// </summary>
  private int _lastResult = 8;

  public void Reposition(int result)
  {
    submited = true;
    int wheelIndex = 0;
    int numberResultIndex = 0;
    float wheelSegmentAngle = 360f / wheelConfig.Length;
    // The first matching segment wins; a result absent from the config leaves wheelIndex at the
    // array length.
    for (int i = 0; i < wheelConfig.Length; i++)
    {
      if (wheelConfig[i] == result)
      {
        break;
      }

      wheelIndex++;
    }

    DebugUtils.Log(wheelIndex);
    // Example with the default ten segments of 36 degrees: result 1 maps to index 0, shift is 10 -
    // (8 - 0) = 2, and the angle is 2 * 360 + 72 = 792 degrees, plus 18 on the first spin.
    float shift = 10 - ((_lastResult - wheelIndex));
    float angle = rotationCount * 360 + shift * wheelSegmentAngle;
    if (isFirst)
    {
      angle += wheelSegmentAngle / 2f;
      isFirst = false;
    }

    _lastResult = wheelIndex;
    current = angle;
  }

  private void FixedUpdate()
  {
    float newVal = Mathf.SmoothDamp(current, 0, ref velocity, smoothTime, maxSpeed);
    transform.Rotate(Vector3.forward, -(current - newVal));
    current = newVal;
    if ((submited) && (current < 0.7))
    {
      submited = false;
      N.Emit("EndOfWheelAnimation");
    }
  }
}
