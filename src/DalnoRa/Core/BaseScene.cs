using System;
using UnityEngine;

namespace DalnoRa.Core
{
    /// <summary>
    /// Base of the scene roots. Popups are built from prefabs under the scene's transform.
    /// </summary>
    public class BaseScene : MonoBehaviour
    {
        /// <summary>
        /// Builds the popup prefab at the Resources path under this scene, over any popups already
        /// open, and hands its T component to onOpened.
        /// </summary>
        public void OpenPopup<T>(string path, Action<T> onOpened = null, bool keepOpenPopups = true) where T : Popup
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Debug.LogError("Popup prefab not found: " + path);
                return;
            }

            GameObject popupObject = Instantiate(prefab);
            popupObject.transform.SetParent(transform, false);
            T popup = popupObject.GetComponent<T>();
            popup.parentScene = this;
            if (onOpened != null)
            {
                onOpened(popup);
            }
        }
    }
}
