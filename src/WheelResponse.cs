/*
 * Parses a wheel-of-fortune server reply on top of the common response fields: free and total spin
 * counts, the result position and the last prize item ids. Keys absent from the table leave the
 * defaults, zero or an empty list. The brick value is a JSON string; setting Brick re-parses it
 * into a private table, and the counter properties read from that table, returning zero or null
 * when a key is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class WheelResponse : CommonResponse
{
  public int RequestAvailableFreeSpinCount;
  public int RequestAvailableSpinCount;
  public int SpinResultIndex;

  private string _brick;

  public List<string> LastPrizeItems = new List<string>();

  private Hashtable _brickHashTable = new Hashtable();

  public string Brick
  {
    get
    {
      return _brick;
    }

    set
    {
      _brick = value;
      // Null or empty resets to an empty table, so the getters below fall back to their defaults
      // instead of reading stale values.
      if (!string.IsNullOrEmpty(value))
      {
        _brickHashTable = MiniJsonExtensions.hashtableFromJson(value);
      }
      else
      {
        _brickHashTable = new Hashtable();
      }
    }
  }

  public int FiendPrizeCount
  {
    get
    {
      if (_brickHashTable.Contains("fiendPrizeCount"))
      {
        return (int) _brickHashTable["fiendPrizeCount"];
      }

      return 0;
    }
  }

  public int FiendWinCount
  {
    get
    {
      if (_brickHashTable.Contains("requestAvailableSpinCount"))
      {
        return (int) _brickHashTable["requestAvailableSpinCount"];
      }

      return 0;
    }
  }

  public int[] CombinationWinCount
  {
    get
    {
      if (_brickHashTable.Contains("combWinCount"))
      {
        BetterList<int> result = new BetterList<int>();
        // Values come out in the hashtable's key enumeration order, which Hashtable does not tie
        // to insertion order.
        foreach (string key in ((IDictionary) _brickHashTable["combWinCount"]).Keys)
        {
          DebugUtils.LogWarning(key);
          // Each key is logged as a warning while its value is collected.
          result.Add((int) ((Hashtable) _brickHashTable["combWinCount"])[key]);
        }

        return result.ToArray();
      }

      return null;
    }
  }

  public override void FromJson(Hashtable hashTable)
  {
    base.FromJson(hashTable);
    if (hashTable.Contains("requestAvailableWheelFortuneFreeSpinsCount"))
    {
      RequestAvailableFreeSpinCount =
        (int) hashTable["requestAvailableWheelFortuneFreeSpinsCount"];
    }

    if (hashTable.Contains("requestAvailableSpinCount"))
    {
      RequestAvailableSpinCount = (int) hashTable["requestAvailableSpinCount"];
    }

    if (hashTable.Contains("wheelFortuneResultPosition"))
    {
      SpinResultIndex = (int) hashTable["wheelFortuneResultPosition"];
    }

    if (hashTable.Contains("brick"))
    {
      // Going through the setter keeps the parsed table in step with the raw string.
      Brick = (string) hashTable["brick"];
    }

    if (hashTable.Contains("lastPrizeItems"))
    {
      LastPrizeItems = MiniJsonExtensions.asList<string>((ArrayList) hashTable["lastPrizeItems"]);
    }
  }
}
