using System.Collections.Generic;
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
        GameManager.Instance.analyticsManager.SkinUnlock(this);
        Debug.LogError("aaaaaa");
    }

    protected override void afterWatchedRewarded(int remainingBeforeWatching) {
        base.afterWatchedRewarded(remainingBeforeWatching);
        var data = new Dictionary<string, object>();
        data.Add("Copter", name);
        // Logs the count left after this video, one less than before watching.
        data.Add("Remaining", remainingBeforeWatching - 1);
        GameManager.Instance.analyticsManager.printRewarded("Shop", data);
        Debug.LogError("bbbbb");
    }

    public override void afterMarkedToUnlock() {
        base.afterMarkedToUnlock();
    }

    public override void PlayUnlock(bool updateMarker = true) {
        base.PlayUnlock(updateMarker);
    }
}
