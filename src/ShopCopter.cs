/*
 * Shop entry for a copter, creatable as an asset. It behaves as the base shop item, except that
 * selecting it also reports the selection to analytics after the base handling.
 */
using PeldeLix.Module.ShopLocal;
using UnityEngine;

[CreateAssetMenu(menuName = "ShopCopter", order = 0)]
public class ShopCopter : ShopItem {
    public override void AfterSelected() {
        base.AfterSelected();
        GameManager.Instance.analyticsManager.SelectCopter(this);
    }

    public override void AfterUnlock() {
        base.AfterUnlock();
    }

    protected override void afterWatchedRewarded(int remainingBeforeWatching) {
        base.afterWatchedRewarded(remainingBeforeWatching);
    }

    public override void afterMarkedToUnlock() {
        base.afterMarkedToUnlock();
    }

    public override void PlayUnlock(bool updateMarker = true) {
        base.PlayUnlock(updateMarker);
    }
}
