/*
 * Declares Portal as a BaseUnit that adds nothing of its own.
 */
using UnityEngine;

public class Portal : BaseUnit {
}
