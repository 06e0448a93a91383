// Stand-in for IceEngine.Patterns (in-house framework): the facade that routes notification ids to registered mediators, and the mediator base.
using System.Collections.Generic;
using IceEngine.Interfaces;

namespace IceEngine.Patterns
{
    public class Notification : INotification
    {
        public int Id { get; private set; }
        public object Body { get; private set; }
        public Notification(int id, object body = null) { Id = id; Body = body; }
    }

    // Base of the mediators: list the ids of interest, handle them; OnRegister/OnRemove run when the facade adds/drops it.
    public class Mediator : IMediator, INotifier
    {
        public string Name { get; private set; }
        public Mediator() { Name = GetType().Name; }
        public Mediator(string name) { Name = name; }
        public virtual int[] ListNotificationInterests() { return new int[0]; }
        public virtual void HandleNotification(INotification notification) { }
        public virtual void OnRegister() { }
        public virtual void OnRemove() { }
        public void SendNotification(int id, object body = null) { Facade.Instance.SendNotification(id, body); }
    }

    public class Facade : INotifier
    {
        static Facade _instance;
        public static Facade Instance { get { return _instance ?? (_instance = new Facade()); } }

        readonly List<IMediator> mediators = new List<IMediator>();

        // A mediator with the same name as one already registered replaces it (the old one gets OnRemove).
        public void RegisterMediator(IMediator mediator)
        {
            RemoveMediator(mediator.Name);
            mediators.Add(mediator);
            mediator.OnRegister();
        }

        public IMediator RetrieveMediator(string name)
        {
            return mediators.Find(m => m.Name == name);
        }

        public IMediator RemoveMediator(string name)
        {
            IMediator m = RetrieveMediator(name);
            if (m != null) { mediators.Remove(m); m.OnRemove(); }
            return m;
        }

        public void SendNotification(int id, object body = null)
        {
            INotification n = new Notification(id, body);
            foreach (IMediator m in mediators.ToArray())
            {
                if (!mediators.Contains(m)) continue;
                int[] ids = m.ListNotificationInterests();
                if (ids != null && System.Array.IndexOf(ids, id) >= 0) m.HandleNotification(n);
            }
        }
    }
}
