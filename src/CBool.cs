using System;

namespace Csgl.Classes
{
    /// <summary>
    /// A boolean flag held by reference, with helpers that run an action on its value or on a change
    /// of it.
    /// </summary>
    public class CBool
    {
        bool value;

        public CBool() : this(false) { }
        public CBool(bool value)
        {
            this.value = value;
        }

        public static implicit operator bool(CBool b)
        {
            return b.value;
        }
        public static implicit operator CBool(bool value)
        {
            return new CBool(value);
        }

        public void On()
        {
            value = true;
        }
        public void Off()
        {
            value = false;
        }

        /// <summary>
        /// Runs the action when the flag is on.
        /// </summary>
        public void If(Action action)
        {
            if (value)
            {
                action();
            }
        }
        /// <summary>
        /// Runs the action when the flag and the condition are both on.
        /// </summary>
        public void If(bool condition, Action action)
        {
            if (value && condition)
            {
                action();
            }
        }
        /// <summary>
        /// Runs the action when the flag is off.
        /// </summary>
        public void Else(Action action)
        {
            if (!value)
            {
                action();
            }
        }
        /// <summary>
        /// When the flag is on, turns it off and runs the action.
        /// </summary>
        public void IfOff(Action action)
        {
            if (value)
            {
                value = false;
                action();
            }
        }
        /// <summary>
        /// When the flag is off, turns it on and runs the action.
        /// </summary>
        public void ElseOn(Action action)
        {
            if (!value)
            {
                value = true;
                action();
            }
        }
        /// <summary>
        /// When the new value differs from the flag, stores it and runs the action.
        /// </summary>
        public void DoChange(bool new_value, Action action)
        {
            if (value != new_value)
            {
                value = new_value;
                action();
            }
        }
    }
}
