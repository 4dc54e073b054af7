/*
 * Holds a value created by a delegate on the first read of Value, optionally handed to a dispose
 * delegate. HasValue tracks whether the value exists. Dispose resets it, so the next read of Value
 * creates a fresh instance.
 */
using System;
using JetBrains.Annotations;

namespace Branevia.Util
{
    public class LazyObject<T> : IDisposable
    {
        public delegate T InitializeDelegate();
        public delegate void DisposeDelegate(T instance);

        private readonly InitializeDelegate _initializeDelegate;
        private readonly DisposeDelegate _disposeDelegate;
        
        private T _value;

        public LazyObject(InitializeDelegate initializeDelegate)
        {
            _initializeDelegate = initializeDelegate;
            _disposeDelegate = null;
        }

        public LazyObject(InitializeDelegate initializeDelegate, DisposeDelegate disposeDelegate)
        {
            _initializeDelegate = initializeDelegate;
            _disposeDelegate = disposeDelegate;
        }

        public bool HasValue { get; private set; }

        [CanBeNull]
        public T Value
        {
            get
            {
                if (!HasValue)
                {
                    // HasValue is set before the initializer runs, so a Value read made inside the
                    // initializer returns the current field instead of recursing.
                    HasValue = true;
                    _value = _initializeDelegate();
                }

                return _value;
            }
        }

        public void Dispose()
        {
            if (!HasValue)
                return;

            HasValue = false;
            if (_disposeDelegate != null)
            {
                _disposeDelegate(_value);
            }
        }
    }
}
