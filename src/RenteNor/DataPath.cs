/*
 * An interface exposing one read-only string, Path, for implementers to supply.
 */
namespace RenteNor
{
    public interface DataPath
    {
        string Path { get; }
    }
}
