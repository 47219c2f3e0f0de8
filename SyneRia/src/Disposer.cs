/*
 * A value-type IDisposable whose Dispose passes the stored value to the stored action, so a using
 * block can run cleanup on exit; each Dispose call runs the action again.
 */
using System;

namespace SyneRia
{
    public struct Disposer<T>
        : IDisposable
    {
        private readonly Action<T> action;
        private readonly T src;


        public Disposer(T src, Action<T> action)
        {
            this.src = src;
            this.action = action;
        }


        public void Dispose()
        {
            this.action(this.src);
        }
    }
}
