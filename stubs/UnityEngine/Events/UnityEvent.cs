// Stand-in for UnityEngine.Events. Seed shells; [unity-core] fills them.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract partial class UnityEventBase
    {
    }

    public partial class UnityEvent : UnityEventBase
    {
    }

    public partial class UnityEvent<T0> : UnityEventBase
    {
    }
}
