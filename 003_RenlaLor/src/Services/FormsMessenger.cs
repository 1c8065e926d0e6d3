using System;
using Xamarin.Forms;

namespace RenlaLor.Services
{
    /// <summary>
    /// Delivers messages between view models over MessagingCenter, one channel per message type.
    /// </summary>
    public class FormsMessenger
    {
        public void Subscribe<T>(object subscriber, Action<object, T> handler) where T : IMessage
        {
            MessagingCenter.Subscribe<object, T>(subscriber, typeof(T).FullName, handler);
        }
    }
}
