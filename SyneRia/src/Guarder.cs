/*
 * Reentrancy guard: Do skips its action while an earlier Do on the same instance is still running,
 * and the instance converts to bool to report that. Guard sets the flag, and a Disposer clears it
 * when the using block ends, even if the action throws.
 */
using System;

namespace SyneRia
{
    /// <summary>guard program.</summary>
    public class Guarder
    {
        public static implicit operator bool(Guarder self) => self.doing;

        private bool doing = false;

        private IDisposable Guard()
        {
            this.doing = true;
            return new Disposer<Guarder>(this, s => s.doing = false);
        }

        public void Do(Action action)
        {
            if (this.doing)
            {
                return;
            }
            using (Guard())
            {
                action();
            }
        }

        /// <summary>
        /// Wraps a two-argument handler so that calls made while it is already running are dropped.
        /// </summary>
        public Action<T1, T2> Fillter<T1, T2>(Action<T1, T2> action)
            => (t1, t2) => Do(() => action(t1, t2));
    }
}
