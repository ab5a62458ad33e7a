/*
 * Forwards ad load errors to an optional delegate; when none is set, errors are ignored.
 */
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
