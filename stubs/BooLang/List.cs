// Stand-in for Boo.Lang.List<T> from Boo.Lang.dll (shipped with older Unity editors).
namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T>
    {
    }
}
