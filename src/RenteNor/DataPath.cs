// The game's own storage base-path interface (missing from the sources).
namespace RenteNor
{
    public interface DataPath
    {
        string Path { get; }
    }
}
