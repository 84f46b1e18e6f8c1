/*
 * A BaseUnit subtype that adds no members of its own.
 */
using UnityEngine;
using System.Xml.Serialization;

public class BoostUnit : BaseUnit
{
}
