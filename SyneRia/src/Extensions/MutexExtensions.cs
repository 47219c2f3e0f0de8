/*
 * Waits up to the timeout to own the mutex and returns false when the wait times out.
 */
using System.Threading;

namespace SyneRia.Extensions
{
    public static class MutexExtensions
    {
        public static bool Lock(this Mutex self,int millisecondsTimeout)
        {
            try
            {
                // An abandoned mutex is still acquired by this wait, so true means the caller owns
                // it and must release it.
                return self.WaitOne(millisecondsTimeout);
            }
            catch(AbandonedMutexException)
            {                
                // アボートはいずれにしても認める.
                return true;
            }

        }

    }
}
