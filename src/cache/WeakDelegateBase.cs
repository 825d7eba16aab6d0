using System;
using System.Reflection;

namespace ZallaRia.cache
{
    /// <summary>
    /// A weak reference to a delegate, that can be invoked and compared.
    /// </summary>
    public class WeakDelegateBase : WeakReference
    {
        /// <summary>
        /// Creates a new WeakDelegateBase that points to a delegate.
        /// </summary>
        /// <param name="handler">The handler to store a weak reference to.</param>
        public WeakDelegateBase(Delegate handler) : base(handler.Target)
        {
            // Only the target is held weakly; the MethodInfo is kept strongly. A static handler
            // has a null target.
            Method = handler.Method;
        }
        /// <summary>
        /// Gets the method of the delegate stored.
        /// </summary>
        public MethodInfo Method { get; private set; }
        /// <summary>
        /// Invokes the delegate without type safety.
        /// </summary>
        /// <param name="parameters">The parameters to send to the delegate.</param>
        public void Invoke(object[] parameters)
        {
            
            // Copied to a local so the target cannot be collected between the check and the call.
            var target = Target;
            // Static methods always run; an instance method is silently skipped once its target
            // has been collected.
            if (target != null || Method.IsStatic)
            {
                Method.Invoke(target, parameters);
            }
        }
    }
}
