/*
 * Adapts the library ShopManager: the selected-item and new-item feedback hooks are overridden to
 * do nothing. After the base Start, each unlocked-item notification reports a copter unlock to the
 * game-center manager.
 */
using UnityEngine;
using PeldeLix.Module.ShopLocal;
using System;
using PeldeLix.Module.Invoke;
using PeldeLix.Module.Notification;

public class ShopManager : PeldeLix.Module.ShopLocal.ShopManager
{
	public override void UpdateSelectedItemUI(ShopItem sc)
	{
	}

    public override void UpdateShopNewItemFeedback(bool active)
    {
    }

	private void Start()
	{
        base.Start();
        NotificationCenter.Default.Subscribe<ShopItem>(ShopManager.UnlockedItemNotification, (item) => 
        { 
            GameManager.Instance.gameCenterManager.UnlockedCopter();
        });
    }
}
