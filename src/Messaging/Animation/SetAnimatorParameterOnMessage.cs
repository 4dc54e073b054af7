/*
 * Sets one Animator parameter when a matching message arrives and leaves the actual write to
 * subclasses through ApplyParameter. Awake caches the Animator and the hashed parameter name.
 * OnEnable registers a handler without a value and a handler with a value with MessageRouter for
 * Message, and OnDisable removes the same pair. Each handler ignores messages that are not equal
 * to Message.
 */
using UnityEngine;

namespace Branevia.Messaging.Animation
{
    [RequireComponent(typeof(Animator))]
    public abstract class SetAnimatorParameterOnMessage<TMessage, TParam> : MonoBehaviour
        where TMessage : System.IComparable
    {
        public TMessage Message;
        public string ParameterToSet;
        public TParam ValueToSet;
        public bool GetValueFromMessage;

        protected Animator Animator;
        protected int AnimatorParamHash;

        protected abstract void ApplyParameter(TParam value);

        public virtual void Awake()
        {
            Animator = GetComponent<Animator>();
            // The name is hashed only once, so changing ParameterToSet after Awake does not change
            // which parameter the cached hash refers to.
            AnimatorParamHash = Animator.StringToHash(ParameterToSet);
        }

        private TParam GetValueToApply(TParam param = default(TParam))
        {
            // When GetValueFromMessage is set but the message carried no value, param is
            // default(TParam), for example 0 for int or false for bool, instead of ValueToSet.
            return GetValueFromMessage ? param : ValueToSet;
        }

        private void OnMessage(TMessage msg)
        {
            if (!msg.Equals(Message))
                return;

            ApplyParameter(GetValueToApply());
        }

        private void OnMessageParam(TMessage msg, TParam param)
        {
            if (!msg.Equals(Message))
                return;

            ApplyParameter(GetValueToApply(param));
        }

        public virtual void OnEnable()
        {
            MessageRouter.AddListener<TMessage>(Message, OnMessage);
            MessageRouter.AddListener<TMessage, TParam>(Message, OnMessageParam);
        }

        public virtual void OnDisable()
        {
            MessageRouter.RemoveListener<TMessage>(Message, OnMessage);
            MessageRouter.RemoveListener<TMessage, TParam>(Message, OnMessageParam);
        }
    }
}
