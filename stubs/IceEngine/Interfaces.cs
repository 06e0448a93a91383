// Stand-in for IceEngine.Interfaces (in-house framework): the notifier, notification and mediator contracts.
using System.Collections.Generic;

namespace IceEngine.Interfaces
{
    public interface INotifier
    {
        void SendNotification(int id, object body = null);
    }

    public interface INotification
    {
        int Id { get; }
        object Body { get; }
    }

    public interface IMediator
    {
        string Name { get; }
        int[] ListNotificationInterests();
        void HandleNotification(INotification notification);
        void OnRegister();
        void OnRemove();
    }
}
