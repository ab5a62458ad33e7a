using System;
using UnityEngine;
using UnityEngine.Events;

namespace DalnoRa.Core
{
    /// <summary>
    /// Base of all popups. A popup is opened by BaseScene.OpenPopup and removed by Close.
    /// </summary>
    public class Popup : MonoBehaviour
    {
        /// <summary>
        /// The scene that opened this popup; set by OpenPopup after the popup is built.
        /// </summary>
        [NonSerialized]
        public BaseScene parentScene;

        /// <summary>
        /// Raised once by Close, after the popup's object is marked for destruction.
        /// </summary>
        public UnityEvent onClose = new UnityEvent();

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        public void Close()
        {
            Destroy(gameObject);
            onClose.Invoke();
        }
    }
}
