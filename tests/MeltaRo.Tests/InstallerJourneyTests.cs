using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>A new install as it stands after the wizard (the first rows of setup3.sql), used before the back office changes anything.</summary>
    public class InstallerJourneyTests
    {
        /// <summary>Where the mail server stand-in keeps each mail (start.sh: /tmp/meltaro/mail).</summary>
        private static readonly string MailDir = Environment.GetEnvironmentVariable("MAIL_DIR") ?? "/tmp/meltaro/mail";

        [Fact]
        public void RegistrationMailOfANewInstallCarriesTheMembersNameInItsBody()
        {
            string name = Shop.Unique("inst");
            Shop.Register(name);

            string mail = null;
            for (int i = 0; i < 20 && mail == null; i++)
            {
                mail = Directory.Exists(MailDir) ? Directory.GetFiles(MailDir, "*.eml").Select(File.ReadAllText).FirstOrDefault(m => m.Contains("To: <" + name + "@example.com>")) : null;
                if (mail == null) Thread.Sleep(500);
            }
            Assert.NotNull(mail);
            string body = mail.Substring(mail.IndexOf("\n\n", StringComparison.Ordinal) >= 0 ? mail.IndexOf("\n\n", StringComparison.Ordinal) : mail.IndexOf("\r\n\r\n", StringComparison.Ordinal));
            Assert.Contains(name, body);
            Assert.Contains("注册时间", body);
        }
    }
}
