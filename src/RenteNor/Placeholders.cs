// Placeholders for the game's own RenteNor namespaces that src/ imports but uses nothing from.
namespace RenteNor.Core
{
    /// <summary>
    /// Target of an unused alias (SettingGamePopup.cs:7).
    /// </summary>
    public static class UDebug
    {
    }
}

namespace RenteNor.Channel
{
    internal static class Placeholder
    {
    }
}

namespace RenteNor.Core.Tools
{
    internal static class Placeholder
    {
    }
}

namespace RenteNor.Data
{
    internal static class Placeholder
    {
    }
}

namespace RenteNor.Debug
{
    internal static class Placeholder
    {
    }
}

namespace RenteNor.Ind
{
    internal static class Placeholder
    {
    }
}

namespace RenteNor.Resource.AssetLoad
{
    internal static class Placeholder
    {
    }
}

namespace RenteNor.Tools
{
    internal static class Placeholder
    {
    }
}

namespace RenteNor.Utils.Logger
{
    internal static class Placeholder
    {
    }
}
