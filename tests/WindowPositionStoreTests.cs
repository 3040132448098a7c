/*
 * Checks the round trip through WindowPositionStore's file: with no file, the position set in
 * memory stays; after writing it, reading brings it back over a changed value.
 */
using System;
using System.IO;
using RadiApp.Commands;
using Xunit;

namespace RadiApp.Tests;

/// <summary>
/// Start and exit: the position that exit stores is the one the next start reads back.
/// </summary>
public class WindowPositionStoreTests
{
    [Fact]
    public void StoredPositionIsReadBackAndMissingFileKeepsPosition()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        // On Unix, .NET resolves ApplicationData from XDG_CONFIG_HOME, so the store's file is
        // placed under the temporary folder.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
        try
        {
            var store = WindowPositionStore.fm();
            store.A(7);
            store.a(8);
            store.fn();
            Assert.Equal(7, store.A());
            Assert.Equal(8, store.a());

            store.A(120);
            store.a(45);
            store.fp();
            store.A(1);
            store.a(2);
            // The values 1 and 2 are overwritten by the 120 and 45 that fp wrote just before.
            store.fn();
            Assert.Equal(120, store.A());
            Assert.Equal(45, store.a());
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
