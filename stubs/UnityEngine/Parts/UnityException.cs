// Stand-in for Unity's UnityException: the exception type the engine (and scripts) throw.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
