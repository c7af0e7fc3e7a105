/*
 * Sends real mail through CommonFunctions.SendMail and looks for it in the mailbox folder named by
 * the Mailbox app setting. Each test puts a fresh Guid in its subject, so Arrived finds only that
 * run's message even when earlier runs left mail behind.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using Xunit;

namespace Common.Tests
{
    public class SendMailTests
    {
        private static string[] Arrived(string subject)
        {
            // Messages land as files in the mailbox's new folder, and Arrived matches them on
            // their Subject header.
            string newMail = Path.Combine(ConfigurationManager.AppSettings["Mailbox"], "new");
            return Directory.GetFiles(newMail).Select(File.ReadAllText).Where(m => m.Contains("Subject: " + subject)).ToArray();
        }

        [Fact]
        public void SendMailDeliversTheMessage()
        {
            string subject = "Welcome " + Guid.NewGuid();

            Assert.True(new CommonFunctions().SendMail("office@example.com", "member@example.org", subject, "Your account is ready."));

            string message = Assert.Single(Arrived(subject));
            Assert.Contains("From: office@example.com", message);
            Assert.Contains("To: member@example.org", message);
            Assert.Contains("X-RcptTo: member@example.org", message);
            Assert.Contains("Your account is ready.", message);
        }

        [Fact]
        public void SendMailToAMalformedAddressReturnsFalseAndSendsNothing()
        {
            string subject = "Lost " + Guid.NewGuid();

            // A malformed recipient gives false instead of an exception, and nothing arrives.
            Assert.False(new CommonFunctions().SendMail("office@example.com", "not an address", subject, "Nobody gets this."));

            Assert.Empty(Arrived(subject));
        }
    }
}
