/*
 * Checks that the client stored in a session file built with no actions reaches the session read
 * model, once the session data store and session model assemblies are loaded into a module
 * session.
 */
using System;
using System.Linq;
using IxbeVel.Session.SessionModel.Interface;
using NUnit.Framework;
using Tests.Shared;

namespace ModulesAudiometry.Tests
{
    [TestFixture]
    public class SessionTests
    {
        [Test]
        public void ClientOfTheSessionFileReachesTheSessionReadModel()
        {
            var sessionTime = new DateTime(2021, 3, 4, 9, 0, 0);
            using (var session = new ModuleSession("IxbeVel.Session.GndSessionDataStore.dll", "IxbeVel.Session.SessionModel.dll"))
            {
                session.Load(ModuleSession.File(sessionTime));

                var repository = session.Container.Resolve<ISessionRepository>();
                // The file holds one session, so Single takes its only descriptor, and the read
                // model's data set carries the client that the asserts check.
                var client = repository.GetReadModel(repository.GetDescriptors().Single().Value).DataSet.Client;

                Assert.AreEqual("4711", client.ClientIdentifier);
                Assert.AreEqual("Ada", client.ClientName.FirstName);
                Assert.AreEqual("Lovelace", client.ClientName.LastName);
                Assert.AreEqual(Gender.NotAssigned, client.Gender);
            }
        }
    }
}
