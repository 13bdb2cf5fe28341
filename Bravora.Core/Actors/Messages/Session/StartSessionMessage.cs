/*
 * Messages that start a session. Each carries the session id, a map from string key to Student,
 * and the subscriber to be sent snapshots. A derived form also carries a TimeSpan.
 */
using System;
using System.Collections.Generic;

namespace Bravora.Core.Actors.Messages.Session
{
    public class StartSessionMessage
    {
        public StartSessionMessage(
            string sessionId,
            IReadOnlyDictionary<string, Student> studentManekenDictionary,
            ISessionSnapshotSubscriber subscriber)
        {
            SessionId = sessionId;
            StudentManekenDictionary = studentManekenDictionary;
            Subscriber = subscriber;
        }

        public string SessionId { get; }

        public IReadOnlyDictionary<string, Student> StudentManekenDictionary { get; }

        public ISessionSnapshotSubscriber Subscriber { get; }
    }

    public class Student
    {
        //Имя и группа студента

        public string Name { get; set; } //Name + LastName
        public string Group { get; set; }
    }

    /// <summary>
    /// Adds only a duration to the base message. Because it derives from StartSessionMessage, a
    /// type check or handler for the base type also matches it, so any handler that must tell the
    /// two apart has to test for this type first.
    /// </summary>
    public class StartSessionWithTimeMessage : StartSessionMessage
    {
        public StartSessionWithTimeMessage(
            string sessionId,
            IReadOnlyDictionary<string, Student> studentManekenDictionary,
            ISessionSnapshotSubscriber subscriber,
            TimeSpan time)
            : base(sessionId,
                  studentManekenDictionary,
                  subscriber)
        {
            Time = time;
        }

        public TimeSpan Time { get; }
    }
}
