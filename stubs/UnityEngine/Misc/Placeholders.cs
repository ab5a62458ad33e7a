// Stand-in for Unity namespaces the game imports without using anything from them (engine not available here).
using System;

namespace UnityEngine.Video
{
    internal class VideoPlaceholder
    {
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}

namespace UnityEngine.Networking
{
    internal class NetworkingPlaceholder
    {
    }
}

namespace UnityEngine.UI.Extensions
{
    internal class ExtensionsPlaceholder
    {
    }
}
