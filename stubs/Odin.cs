// Stand-in for Odin Inspector and Odin Serializer (Sirenix): the base class and attributes the game
// uses. [OdinSerialize] fields are copied by the engine stand-in's Instantiate.
using System;

namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : UnityEngine.MonoBehaviour { }

    /// <summary>Marks an editor button; the host calls such methods while it builds a scene.</summary>
    public class ButtonAttribute : Attribute { }
}

namespace Sirenix.Serialization
{
    public class OdinSerializeAttribute : Attribute { }
}
