/*
 * Sends a message through the messenger on a thread-pool task, so the caller can await the send
 * instead of blocking on it.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Threading.Tasks;

namespace BrareTra.Extensions.GalaSoft {

  public static class IMessengerExtensions {

    public static Task SendAsync<T>(this IMessenger self, T para) => Task.Run(() => { self.Send<T>(para); });

  }

}
