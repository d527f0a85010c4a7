using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>
    /// A fresh start, with its own player preferences file.
    /// </summary>
    public static void Fresh()
    {
        Host.Start(Path.GetTempFileName());
    }

    [Fact]
    public void HangarStartsAppCreatesAMenuAndSpawnsTheStartPlane()
    {
        Fresh();
        Host.Run("frames 30");

        Assert.True(Framework.Singleton<App>.IsValid);
        Assert.NotNull(AMenu.mInstance);
        Assert.Equal("Cub", App.User.SelectedAirplane.Name);
        Assert.NotNull(Object.FindObjectOfType<HangarAirplane>());
        Assert.StartsWith("HangarScreen active", Host.Run("show HangarScreen"));
    }
}
