/*
 * Lets a bool choose between delegates. If runs or returns one of two branches, When runs an
 * action only on true, and IfOrDefault returns default(TR) on false. Only the chosen delegate is
 * invoked, so the other branch's side effects never happen.
 */
namespace SyneRia.Extensions
{
    using System;

    public static class BoolExtensions
    {
        public static void If(this bool self, Action onTrue, Action onFalse)
        {
            if (self)
            {
                onTrue();
            }
            else
            {
                onFalse();
            }
        }

        public static void When(this bool self, Action onTrue)
        {
            if (self)
            {
                onTrue();
            }
        }

        public static TR If<TR>(this bool self, Func<TR> onTrue, Func<TR> onFalse)
        {
            if (self)
            {
                return onTrue();
            }
            else
            {
                return onFalse();
            }
        }

        public static TR IfOrDefault<TR>(this bool self, Func<TR> onTrue)
        {
            if (self)
            {
                return onTrue();
            }
            else
            {
                // For reference types this is null, and for int it is 0.
                return default(TR);
            }
        }
    }
}
