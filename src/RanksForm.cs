/*
 * Hosts the ranks screen. On enable it requests fresh rank data and plays a staggered reveal
 * across its columns. When the rank update event arrives, it refreshes every column's amount
 * label. It also scrolls the draggable panel once so the player's own rank column is centered. The
 * listener is added on enable and removed on disable, so updates only reach an enabled form.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using P31.NetKit;

public class RanksForm : MonoBehaviour {
    public RankColumn[] columns;

    public UIPanel    dragablePanel;
    private UIScrollView _scrooll;
    /// <summary>
    /// Static, so the count from the last update survives the form being disabled and is sent with
    /// the next request.
    /// </summary>
    public static int lastUpdateRanks = 0;

    public void Awake() {
        _scrooll = dragablePanel.GetComponent<UIScrollView>();
    }

    public void OnEnable() {
        NetworkController.Instance.UpdateRanks(lastUpdateRanks);
        EventBus.AddListener<int>(EM.UpdateRanksAnalysticReq, UpdateRanks);

        UpdateScrool();

        // Column progress animations start 0.1 s apart, so with 5 columns the last one starts at
        // 0.4 s. All labels then fade in, and after a further 0.2 s the own-rank avatar pops in.
        StartCoroutine("SC_UpdateColumns");
    }

    public void OnDisable() {
        EventBus.RemoveListener<int>(EM.UpdateRanksAnalysticReq, UpdateRanks);
    }
   
    private void UpdateRanks(int count) {
        lastUpdateRanks = count;
        int countLength = columns.Length;
        for (int i = 0; i < countLength; i++)  {
            columns[i].RefreshAmountLabel();
        }
    }


    private IEnumerator SC_UpdateColumns() {
        int countLength = columns.Length;
        for( int i = 0; i < countLength; i++ ) {
            columns[i].PlayProgressAnimation();

            yield return new WaitForSeconds( 0.1f );
        }

        for( int i = 0; i < countLength; i++ ) {
            columns[i].FadeInLabels();
        }

        yield return new WaitForSeconds( 0.2f );

        for( int i = 0; i < countLength; i++ ) {
            columns[i].ShowCurrentAvatar();
        }

    }



    private void UpdateScrool() {
        if (dragablePanel != null) {
            // MoveToAvatar runs on the panel's next change and then clears this handler, so
            // centering happens once per enable.
            dragablePanel.onChange = MoveToAvatar;
            dragablePanel.Refresh();
        }
    }

    private void MoveToAvatar() {
        Vector3[] corners = _scrooll.panel.worldCorners;
        // Corners 0 and 2 are opposite corners, so their midpoint is the panel's visible center in
        // world space.
        Vector3   offset  = (corners[2] + corners[0]) * 0.5f;

        var ownId = PlayerPrefsExt.GetEncryptedInt(PrefsKeys.CurrentUserRank);

        foreach (var c in columns) {
            if (c.rankID == ownId) {
                MoveToAvatar(c.transform, offset);
            }
        }

        if (dragablePanel != null) {
            dragablePanel.onChange = null;
        }
    }

    private void MoveToAvatar(Transform child, Vector3 pan) {
        if (child != null && _scrooll != null && _scrooll.panel != null) {
            Transform mTrans = _scrooll.panel.cachedTransform;

            Vector3 cw    = mTrans.InverseTransformPoint(child.position);
            Vector3 cr    = mTrans.InverseTransformPoint(pan);
            // cover is how far the column sits from that center in panel-local space. Axes the
            // scroll view cannot move along, and depth, are zeroed.
            Vector3 cover = cw - cr;

            if (!_scrooll.canMoveHorizontally) cover.x = 0f;
            if (!_scrooll.canMoveVertically) cover.y   = 0f;

            cover.z = 0f;

            Vector3 pos = -cover;

            Vector2 clipOffs = _scrooll.panel.clipOffset;
            clipOffs.x                       -= pos.x;
            clipOffs.y                       -= pos.y;
            _scrooll.panel.clipOffset        =  clipOffs;

            // The panel moves by -cover while the clip offset shifts by +cover, which keeps the
            // clip region over the column. For example, a column 120 units above center moves the
            // panel down 120 and the clip up 120. RestrictWithinBounds then clamps at once to the
            // content edges.
            _scrooll.panel.cachedGameObject.transform.localPosition = mTrans.localPosition - cover;
            _scrooll.RestrictWithinBounds(true);
        }
    }
}
