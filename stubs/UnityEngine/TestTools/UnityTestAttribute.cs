// Stand-in for the Unity Test Framework's UnityEngine.TestTools: the coroutine test marker.
using System;

namespace UnityEngine.TestTools
{
    [AttributeUsage(AttributeTargets.Method)]
    public class UnityTestAttribute : Attribute
    {
    }
}
