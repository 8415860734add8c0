/*
 * Base for the V2 binding components. It forwards Unity's lifecycle callbacks to abstract hooks
 * and records in Started whether Start has run. EnableInternal receives that flag, so a subclass
 * can tell the first OnEnable, which Unity calls before Start, from a later re-enable.
 */
namespace CalbeVio.UI.GeneralV2
{
    using UnityEngine;

    public abstract class BindingBaseV2 : MonoBehaviour
    {
        protected bool Started;

        protected virtual void Awake()
        {
            AwakeInternal();
        }

        protected virtual void Start()
        {
            Started = true;
            StartInternal();
        }

        protected virtual void OnEnable()
        {
            EnableInternal(Started);
        }

        protected virtual void OnDisable()
        {
            DisableInternal();
        }

        protected virtual void OnDestroy()
        {
            DestroyInternal();
        }

        protected abstract void AwakeInternal();

        protected abstract void StartInternal();

        protected abstract void EnableInternal(bool started);

        protected abstract void DestroyInternal();

        protected abstract void DisableInternal();
    }
}
