/*
 * Shows a value from 0 to 1 as a sprite fill in one of four colours and turns the bar each frame
 * to face the camera. Setting Value redraws at once, and Start finds the sprite and the camera.
 */
using UnityEngine;

public class HUDHealthbar : MonoBehaviour
{

    public Camera MainCamera;
    public GameObject progress;

    public Color colorFull = new Color(0f, 1f, 0f);
    public Color colorMedium = new Color(1f, 1f, 0f);
    public Color colorLow = new Color(1f, 0.5f, 0f);
    public Color colorCritical = new Color(1f, 0f, 0f);

    public float Value
    {
        set
        {
            _value = value;
            // Any positive value below 0.05 is raised to 0.05 so a nearly empty bar stays visible,
            // while 0 and negative values pass through unchanged.
            if (_value < 0.05f && _value > 0f)
            {
                _value = 0.05f;
            }
            UpdateVisuals();
        }
    }

    float _value = 1;
    UISprite _sprite;

    private void Start()
    {
        if (MainCamera == null)
        {
            MainCamera = Camera.main;
        }
        if (progress != null)
        {
            _sprite = progress.GetComponent<UISprite>();
        }
        UpdateVisuals();
    }

    private void LateUpdate()
    {
        var cameraPosition = MainCamera.transform.position;
        // Uses the bar's own height so it only turns sideways toward the camera and never tilts.
        var targetPosition = new Vector3(cameraPosition.x, transform.position.y, MainCamera.transform.position.z);
        transform.LookAt(targetPosition);
    }

    private void UpdateVisuals()
    {
        if (_sprite != null)
        {
            _sprite.fillAmount = _value;

            // Colours by band: above 0.75 full, above 0.5 medium, above 0.25 low, otherwise
            // critical, so exactly 0.5 shows low.
            if(_value > 0.75)
            {
                _sprite.color = colorFull;
            }
            else if (_value > 0.5)
            {
                _sprite.color = colorMedium;
            }
            else if (_value > 0.25)
            {
                _sprite.color = colorLow;
            }
            else 
            {
                _sprite.color = colorCritical;
            }
        }
    }
}
