using System;

namespace Csgl.Ext
{
    /// <summary>
    /// Runs actions on conditions and on references that are set.
    /// </summary>
    public static class Ext
    {
        /// <summary>
        /// Runs the action when the condition holds.
        /// </summary>
        public static void If(this bool condition, Action action)
        {
            if (condition)
            {
                action();
            }
        }
        /// <summary>
        /// Runs the first action when the condition holds, else the second.
        /// </summary>
        public static void Do(this bool condition, Action on_true, Action on_false)
        {
            if (condition)
            {
                on_true();
            }
            else
            {
                on_false();
            }
        }
        /// <summary>
        /// Runs the action when the two values are equal.
        /// </summary>
        public static void DoEq(this double value, double other, Action action)
        {
            (value == other).If(action);
        }
        /// <summary>
        /// Runs the action when the object isn't null.
        /// </summary>
        public static void If(this object obj, Action action)
        {
            (obj != null).If(action);
        }
        /// <summary>
        /// Runs the action when the delegate has a subscriber.
        /// </summary>
        public static void On(this Delegate handler, Action action)
        {
            (handler != null).If(action);
        }
    }
}
