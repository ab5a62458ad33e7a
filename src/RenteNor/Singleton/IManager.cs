// The game's own marker interface for managers (missing from the sources).
namespace RenteNor.Singleton
{
    public interface IManager
    {
    }
}
