/*
 * Drives the fortune-wheel screen. A spin sends a request through the network controller while the
 * girl animation plays, and the reply arrives through the WheelFortuneReceived notification. A
 * reply of type 200 waits the girl's wheelDelay and then turns the wheel to the result index; any
 * other type shows its exception text in a popup. When the wheel stops, EndOfWheelAnimation
 * returns the girl to idle. If the static initializeData is set before Awake, it fills the
 * free-spin count, prize icons and labels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WheelOfFortune : MonoBehaviour
{
  public GirlAnimation _girlAnimation;
  public Animator _girlAnimator;

  public UILabel _crystalsLabel;

  public UILabel _freeSpinsLabel;
  public GameObject messageBox;
  public UILabel messageBoxLabel;
  public long crystals;
  public long freeSpins;

  private bool _isStopped;

  private Server _server;

  private string _seed;

  public WheelRotation wheel;

  public static WheelResponse initializeData;

  public GameObject[] slots;

  private void OnLevelWasLoaded(int levelIndex)
  {
    if (levelIndex == Application.loadedLevel)
    {
      DebugUtils.Log("Loaded");
    }
  }

  private void OnEnable()
  {
    N.AddListener<WheelResponse>("WheelFortuneReceived", ApplyValuesFromResponse);
    N.AddListener("EndOfWheelAnimation", EndWheelAnimation);
  }

  private void OnDisable()
  {
    N.RemoveListener<WheelResponse>("WheelFortuneReceived", ApplyValuesFromResponse);
    N.RemoveListener("EndOfWheelAnimation", EndWheelAnimation);
  }

  private void Awake()
  {
    // The two-argument overload only fills counts, icons and labels; it never spins the wheel.
    if (initializeData != null)
    {
      ApplyValuesFromResponse(initializeData, true);
    }
  }

  public void EndWheelAnimation()
  {
    _girlAnimation.ResetToIdle();
  }

  private void ApplyValuesFromResponse(WheelResponse wheelResponse, bool skipThePing)
  {
    // The flag adds a warning log and changes nothing else.
    if (skipThePing)
    {
      DebugUtils.LogWarning("Called from Awake");
    }

    freeSpins = wheelResponse.RequestAvailableFreeSpinCount;
    int index = 0;
    // Each prize item's icon goes to the slot at the same position, so this needs no more items
    // than slots.
    foreach (string itemId in wheelResponse.LastPrizeItems)
    {
      slots[index].GetComponentInChildren<UISprite>().spriteName =
        WheelProductsConfig.Instance.GetPrizeIconByProductId(itemId);
      index++;
    }

    ApplyTextValues();
  }

  /// <summary>
  /// Listener for WheelFortuneReceived; the one-argument signature selects this overload.
  /// </summary>
  private void ApplyValuesFromResponse(WheelResponse wheelResponse)
  {
    if (wheelResponse.type == 200)
    {
      StartCoroutine(StartCicleOfAnimation(wheelResponse));
    }
    else
    {
      PopupStack.Instance.ShowMessage(wheelResponse.exception);
    }
  }

  private IEnumerator StartCicleOfAnimation(WheelResponse wheelResponse)
  {
    // Holding off lets the girl animation reach its cue before the wheel starts turning.
    yield return new WaitForSeconds(_girlAnimation.wheelDelay);
    wheel.Reposition(wheelResponse.SpinResultIndex);
  }

  public void EndGirlAnimation()
  {
    _girlAnimation.PressOnGirl_Wheel();
  }

  private void ApplyTextValues()
  {
    _crystalsLabel.text = "Crystals: " + crystals.ToString();
    _freeSpinsLabel.text = "Free Spins: " + freeSpins.ToString();
  }

  public void SM_Spin()
  {
    NetworkController.Instance.SM_RequestWheelFortune();
    _girlAnimation.PressOnGirl_Wheel();
  }
}
