using UnityEngine;
using Spine;
using Spine.Unity;
using WXB;

/// <summary>
/// Character with no members of its own; all its behaviour comes from Character.
/// </summary>
public class Spirit : Character
{
}
