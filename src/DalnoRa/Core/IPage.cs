// The game's own page interface, missing from the sources; written from its implementers.
namespace DalnoRa.Core
{
    /// <summary>
    /// A tab page of the level-scene hub.
    /// </summary>
    public interface IPage
    {
        void Init();
        void Open();
        void Close();
    }
}
