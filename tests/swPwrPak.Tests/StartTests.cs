/*
 * Opens a part and checks that connecting the add-in registered one command group with five
 * commands in a fixed order. It then opens and cancels the page of each non-export command, and
 * checks that disconnecting removes the group before connecting again.
 */
using System.Linq;
using SolidWorks.Stand_in;
using Xunit;

namespace swPwrPak.Tests
{
    public class StartTests
    {
        [Fact]
        public void ConnectRegistersTheFiveCommandsWhosePagesOpenAndDisconnectRemovesThem()
        {
            using (Host host = new Host())
            {
                host.Run("open " + host.Model("Part1.SLDPRT", "sketch Sketch1 front 0", "line 0 0 0.01 0"));
                CommandGroupObj group = host.App.CommandGroups.Values.Single();
                Assert.Equal(new[] { "Sketch Export", "Create 3D Connectors", "Delete Duplicates", "Add Component Text", "Export Components" },
                    group.Items.Select(i => i.Name));
                foreach (string title in new[] { "Create 3D Connectors", "Delete Duplicates", "Add Component Text", "Export Components" })
                {
                    host.Run("run " + title);
                    Assert.Equal(title, host.App.OpenPage.Title);
                    Assert.NotEmpty(host.App.OpenPage.Controls);
                    // Cancelling before the next command runs means OpenPage always refers to the
                    // page that was just opened.
                    host.Run("cancel");
                }
                host.Addin.DisconnectFromSW();
                Assert.Empty(host.App.CommandGroups);
                host.Addin.ConnectToSW(host.App, 1);
            }
        }
    }
}
