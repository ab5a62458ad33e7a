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
