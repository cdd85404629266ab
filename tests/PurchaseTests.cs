// Buying a paid collection (the store stand-in answers unpaid) and restoring purchases.
using Prime31;
using UnityEngine;
using Xunit;

public class PurchaseTests : AppTest
{
    [Fact]
    public void BuyLeavesThePaidCollectionLocked()
    {
        Start();
        // With no product marked owned, the purchase never completes, so half a second later the
        // Buy button must still show and no collection_3 key may be saved.
        Do("click Space/Buy");
        Wait(0.5f);
        Assert.True(Active("Space/Buy"));
        Assert.False(PlayerPrefs.HasKey("collection_3"));
    }

    [Fact]
    public void AProductTheStoreOwnsUnlocksPlay()
    {
        Start();
        // Marking collection_3 as owned before the click lets the purchase succeed; the test then
        // waits for the play button and expects the saved value to be the string "true".
        GoogleIAB.OwnForTest("collection_3");
        Do("click Space/Buy");
        Until(() => Active("Space/PlayInactive"));
        Assert.Equal("true", PlayerPrefs.GetString("collection_3"));
    }

    [Fact]
    public void RestoreMarksOwnedProductsBought()
    {
        Start();
        GoogleIAB.OwnForTest("collection_3");
        Do("click Settings");
        Do("click SettingsView/Restore");
        // Restore is checked in three places: the saved key, the isBought flag of collection 3 in
        // the model, and the view switching to its play button.
        Until(() => PlayerPrefs.HasKey("collection_3"));
        Assert.True(AppController.Instance.AppModel.Collections[3].isBought);
        Assert.True(Active("Space/PlayInactive"));
    }
}
