// Stand-in for UnityEngine.Events' UnityEvent (engine not available here): listeners added in code (as the inspector would) and invoked in order.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call) { calls += call; }

        public void Invoke() { calls?.Invoke(); }
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) { calls += call; }

        public void Invoke(T0 arg0) { calls?.Invoke(arg0); }
    }
}
