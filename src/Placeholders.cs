// Namespaces of the game's missing code that src/ only imports; one placeholder type keeps each in being.
namespace DalnoRa.Common
{
    internal static class Placeholder
    {
    }
}

namespace DalnoRa.Game.Storage
{
    internal static class Placeholder
    {
    }
}

namespace DalnoRa.Packages.ThirdParty.TweenPro
{
    internal static class Placeholder
    {
    }
}

namespace ElbeRel.AudioManager
{
    internal static class Placeholder
    {
    }
}

namespace Game.Login
{
    internal static class Placeholder
    {
    }
}

namespace Network
{
    internal static class Placeholder
    {
    }
}

namespace Network.Proto
{
    internal static class Placeholder
    {
    }
}

namespace SDK
{
    internal static class Placeholder
    {
    }
}
