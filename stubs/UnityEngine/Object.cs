// Stand-in for Unity's engine core (UnityEngine.CoreModule): the object model. Seed shells; [unity-core] fills them.
namespace UnityEngine
{
    public partial class Object
    {
    }

    public partial class Component : Object
    {
    }

    public partial class Behaviour : Component
    {
    }

    public partial class MonoBehaviour : Behaviour
    {
    }

    public partial class ScriptableObject : Object
    {
    }

    public sealed partial class GameObject : Object
    {
    }

    public partial class Transform : Component
    {
    }

    public sealed partial class RectTransform : Transform
    {
    }
}
