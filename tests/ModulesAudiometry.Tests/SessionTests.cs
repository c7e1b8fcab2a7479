using System;
using System.Linq;
using IxbeVel.Session.SessionModel.Interface;
using NUnit.Framework;

namespace ModulesAudiometry.Tests
{
    [TestFixture]
    public class SessionTests
    {
        [Test]
        public void ClientOfTheSessionFileReachesTheSessionReadModel()
        {
            var sessionTime = new DateTime(2021, 3, 4, 9, 0, 0);
            using (var session = new Session())
            {
                session.Load(Session.File(sessionTime, new Tuple<DateTime, object>[0]));

                var repository = session.Container.Resolve<ISessionRepository>();
                var client = repository.GetReadModel(repository.GetDescriptors().Single().Value).DataSet.Client;

                Assert.AreEqual("4711", client.ClientIdentifier);
                Assert.AreEqual("Ada", client.ClientName.FirstName);
                Assert.AreEqual("Lovelace", client.ClientName.LastName);
                Assert.AreEqual(Gender.NotAssigned, client.Gender);
            }
        }
    }
}
