/*
 * Writes values through DMSave into a fresh folder from TestSetup.NewSaveFolder and reads them
 * back, checking each type and the defaults for keys never written.
 */
using System.Collections.Generic;
using Xunit;

public class SaveTests
{
    [Fact]
    public void ValuesSurviveAReload()
    {
        TestSetup.NewSaveFolder();
        // 9999999999 is above the uint range, so the ulong must round-trip whole.
        DMSave.SaveULong("gold", 9999999999);
        DMSave.SaveFloat("combo", 12.5f);
        DMSave.SaveString("language", "ko");
        DMSave.SaveBool("played", true);
        DMSave.SaveIntSet("heroes", new HashSet<int> { 1, 3, 7 });

        Assert.Equal(9999999999UL, DMSave.LoadULong("gold"));
        Assert.Equal(12.5f, DMSave.LoadFloat("combo"));
        Assert.Equal("ko", DMSave.LoadString("language"));
        Assert.True(DMSave.LoadBool("played"));
        Assert.Equal(new HashSet<int> { 1, 3, 7 }, DMSave.LoadIntSet("heroes", 1));
    }

    [Fact]
    public void DefaultsWhenAbsent()
    {
        TestSetup.NewSaveFolder();
        DMSave.SaveIntSet("empty", new HashSet<int>());

        Assert.False(DMSave.HasKey("stage"));
        Assert.Equal(1, DMSave.LoadInt("stage", 1));
        Assert.Equal("en", DMSave.LoadString("language", "en"));
        // An absent set yields the default {1}, but a saved empty set loads empty rather than
        // falling back.
        Assert.Equal(new HashSet<int> { 1 }, DMSave.LoadIntSet("heroes", 1));
        Assert.Empty(DMSave.LoadIntSet("empty", 1));
    }
}
