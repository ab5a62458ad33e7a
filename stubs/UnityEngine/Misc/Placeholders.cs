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
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }

        public string oldName { get; }
    }
}

namespace UnityEngine.UI.Extensions
{
    internal class ExtensionsPlaceholder
    {
    }
}
