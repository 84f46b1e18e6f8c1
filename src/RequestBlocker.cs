/*
 * Component that only holds a reference to a Request; nothing in it acts on that reference.
 */
using UnityEngine;

public class RequestBlocker : MonoBehaviour
{
    public Request request;
}
