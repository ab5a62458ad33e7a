/*
 * A marker interface with no members for implementers to satisfy.
 */
namespace RenteNor.Singleton
{
    public interface IManager
    {
    }
}
