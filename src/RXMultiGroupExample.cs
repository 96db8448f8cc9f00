/*
 * Builds ten data groups on one session, each fed by its own one-second timer, and wires each
 * group to receive matching added streams. The session is configured and initialized first, then
 * the groups are created and subscribed. The program waits for Enter, deletes every group, and
 * waits again before the session is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;

using GarnoNia.Nirvana.Reactive;

using reactive = System.Reactive.Linq;

namespace GarnoNia.Nirvana.Examples
{
    class RXMultiGroupExample
    {
        static void Main(string[] args)
        {
            // args[0] is required; running without an argument throws before any session exists.
            using(var session = new Session(args[0])) 
            {
                session.DataGroups.EnableAdmin = true;
                session.Initialize();

                session.AsynchronousExceptionRaised += (s, e) => Console.WriteLine("errror!");

                Console.WriteLine("Initialized");

                var groups = new List<IDataGroup>();
                for(var i=0;i<10;i++) 
                    groups.Add(NirvanaRx.CreateDataGroup(session.DataGroups, Producer(i), "DataGroup_" + i));

                // Each group subscribes separately, so a stream passing the filter is added to all
                // ten groups.
                foreach (var grp in groups)
                    NirvanaRx.ToStreamAddedObservable(session.DataGroups)
                        .Where(x => x.Group.Name == "")
                        .Select(x => x.Stream)
                        .Subscribe(grp.AddStream);

                Console.ReadLine();
                foreach (var grp in groups)
                {
                    session.DataGroups.DeleteDataGroup(grp.Name);
                    Console.WriteLine(grp.Name + " deleted...");
                }

                Console.ReadLine();
            }
        }
        /// <summary>
        /// Interval counts from 0, so for i = 3 the first message, after one second, is
        /// "DataGroup_3: 0". Do logs the same text before Select wraps it.
        /// </summary>
        public static IObservable<IMessage> Producer(int i)
        {
           return reactive.Observable.Interval(TimeSpan.FromSeconds(1.0))
                .Do(x => Console.WriteLine("DataGroup_"+i+": "+x))
                .Select(x => new Message("DataGroup_"+i+": "+x.ToString(), null));
        }
    }
}
