using System;
using System.IO;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>Step1 rewrites web.config (its write check), which restarts the site: run alone, after the others.</summary>
    [CollectionDefinition("Install", DisableParallelization = true)]
    public class InstallCollection { }

    [Collection("Install")]
    public class InstallTests
    {
        /// <summary>The site's folder (SITE_ROOT; by default web/ beside tests/).</summary>
        private static readonly string Root = Environment.GetEnvironmentVariable("SITE_ROOT")
            ?? Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(InstallTests).Assembly.Location), "../../../web"));

        [Fact]
        public void Step1ChecksFoldersAndConfiguration()
        {
            string config = Path.Combine(Root, "web.config");
            byte[] saved = File.ReadAllBytes(config);
            try
            {
                var installer = new Site();
                installer.Get("Install/Step1.aspx");
                Assert.Equal(200, installer.Status);
                Assert.Contains("对根目录权限验证通过", installer.Html);
                Assert.Contains("对配置文件web.config的修改权限验证通过", installer.Html);
                foreach (string folder in new[] { "Articles", "Bulletin", "Categories", "Helps", "Products", "Upload" })
                {
                    Assert.Contains(folder + "目录放置正确", installer.Html);
                    Assert.Contains("对 " + folder + " 目录权限验证通过", installer.Html);
                }
                Assert.DoesNotContain("images/error.jpg", installer.Html);
                Assert.Contains("SQLConnString", File.ReadAllText(config));
            }
            finally
            {
                File.WriteAllBytes(config, saved);
            }
        }
    }
}
