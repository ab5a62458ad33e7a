// The game's own ad load listener (missing from the sources).
using System;

namespace RenteNor.ad
{
    public class AdLoadListener
    {
        public Action<string, string> onErrorListener;

        public void onError(string unitId, string message)
        {
            if (onErrorListener != null)
            {
                onErrorListener(unitId, message);
            }
        }
    }
}
