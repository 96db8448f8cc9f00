/*
 * Creates a named data group and publishes every message from the observable to it until that
 * group is deleted. It also wraps the groups' stream-added event as an observable.
 */
using System;
using System.Net.Sockets;
using System.Reactive.Linq;

namespace GarnoNia.Nirvana.Reactive
{
    public static class NirvanaRx
    {
        public static IDataGroup CreateDataGroup(DataGroups groups, IObservable<IMessage> messages, string name)
        {
            var group = groups.CreateDataGroup(name);
            // Deleting a different group leaves the subscription running. Only the deletion of
            // this group ends it, which also removes the Deleted handler.
            messages.TakeUntil(Observable.FromEvent<IDataGroup>(h => groups.Deleted += h, h => groups.Deleted -= h).Where(g => g == group))
                .Subscribe(group.Publish);
            return group;
        }

        public static IObservable<(IDataGroup Group, Socket Stream)> ToStreamAddedObservable(DataGroups groups)
        {
            return Observable.FromEvent<(IDataGroup, Socket)>(h => groups.StreamAdded += h, h => groups.StreamAdded -= h);
        }
    }
}
