/*
 * Base for singleton managers; its virtual Init does nothing by default.
 */
using RenteNor.Singleton;
using UnityEngine;

namespace AlroZa {
    public abstract class Manager<T> : Singleton<T>, IManager where T :  Manager<T>, new() {
        public virtual void Init() {
        }
    }
}
