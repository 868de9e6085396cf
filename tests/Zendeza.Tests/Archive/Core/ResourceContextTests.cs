/*
 * Checks that ResourceContext, stored in an XML file, writes a resource's password so the plain
 * text is not in the file, yet a new context loading the same file reads it back in clear.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using Zendeza.Data.Archive;
using Zendeza.Domain.Archive.Entities;
using Zendeza.Domain.Archive.Types;
using Zendeza.Domain.Core.Common.Types;

namespace Zendeza.Tests.Archive.Core
{
    public class ResourceContextTests
    {
        [Fact]
        public void Resource_password_is_stored_protected_and_read_back()
        {
            // A GUID-named file in the system temp folder keeps runs apart; the finally block
            // deletes it even when an assertion fails.
            var path = Path.Combine(Path.GetTempPath(), "resources-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                var context = new ResourceContext(path);
                context.Resources.Add(new Resource { ID = Guid.NewGuid(), EntityStatus = EntityStatus.New, Description = "Archive", PathResource = "archive",
                    ServerName = "db", DatabaseName = "archive", User = "reader", Password = "s3cret", ResourceType = ResourceDescriptionType.LOC, Provider = "MySql" });
                context.SaveChanges();

                Assert.DoesNotContain("s3cret", File.ReadAllText(path));
                var read = new ResourceContext(path).Resources.Single();
                // UseSqlAuthentication is never set on the stored resource, yet it must read back
                // as true after loading.
                Assert.Equal(("reader", "s3cret", true), (read.User, read.Password, read.UseSqlAuthentication));
            }
            finally { File.Delete(path); }
        }
    }
}
