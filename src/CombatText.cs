/*
 * Shows a floating damage number and a hit animation. CombatText_Create spawns the text prefab
 * under a root, hides the text, starts the rise, and plays a named clip on the Behit animator.
 * Spin moves the object up in two chained local-position tweens and recycles the GameObject when
 * the second one ends. Set writes the number and shows the text, and Scale animates the text mesh
 * scale on its own. The three tweens are kept in fields so that each call, and OnDestroy, can kill
 * a running tween before it is replaced.
 */
using DG.Tweening;
using UnityEngine;

public class CombatText : MonoBehaviour
{
    [SerializeField]
    public tk2dSpriteAnimator Behit;

    [SerializeField]
    public tk2dTextMesh BtText;


    private Transform mTrans;

    private GameObject mGo;

    /// <summary>
    /// First leg of Spin, a quick 15-unit rise. mSpinBlash2 is only created when this leg
    /// completes.
    /// </summary>
    private Tweener mSpinBlash1;    //Up...

    private Tweener mSpinBlash2;

    private Tweener mScaleBlash;

    /// <summary>
    /// Caches the transform and GameObject and starts with both the text and the hit effect off, so
    /// nothing shows until Set or CombatText_Create turns parts on.
    /// </summary>
    private void Awake()
    {
        mTrans = transform;
        mGo = gameObject;
        SetTextMeshVisible(this, false);
        M3CC_LABEL.SetAnimatorFX(this.Behit, false);
    }

    /// <summary>
    /// Kill(false) stops each tween without jumping it to its end, so no OnComplete runs and no
    /// recycle is triggered while the object is being destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (mSpinBlash1 != null)
        {
            mSpinBlash1.Kill(false);
            mSpinBlash1 = null;
        }
        if (mSpinBlash2 != null)
        {
            mSpinBlash2.Kill(false);
            mSpinBlash2 = null;
        }
        if (mScaleBlash != null)
        {
            mScaleBlash.Kill(false);
            mScaleBlash = null;
        }
        if (!(mGo == null))
        {
            mGo.GreenSafeDispose();
            mGo = null;
        }
    }

    private static void SetTextMeshVisible(CombatText s, bool b)
    {
        NGUITools.SetActiveSelf(s.BtText.gameObject, b);
    }

    public void Set(int fini_val)
    {
        if (BtText != null)
        {
            // A minus sign is always prefixed: Set(120) shows "-120", and Set(-5) shows "--5".
            BtText.text = string.Format("-{0}", fini_val);
            // Scale is reset to 0.675 on every call, which overrides the end value of any earlier
            // Scale tween. Commit makes tk2d rebuild the mesh with the new text and scale.
            BtText.scale = new Vector3(0.675f, 0.675f, 1f);
            BtText.Commit();
            SetTextMeshVisible(this, true);
        }
    }

    public void Spin(Vector3 sPos, float ms)
    {
        // Both legs are killed first so that Spin can be called again mid-flight; the new run
        // restarts from sPos.
        if (mSpinBlash1 != null)
        {
            mSpinBlash1.Kill(false);
            mSpinBlash1 = null;
        }
        if (mSpinBlash2 != null)
        {
            mSpinBlash2.Kill(false);
            mSpinBlash2 = null;
        }

        // With sPos = (0,0,0), the first leg ends at (0,15,0) after 0.12 s and the second goes to
        // (0,85,0) over 0.97 s. The net rise is 85 units, and the second leg covers 70 of them.
        Vector3 sO = sPos;
        Vector3 eO = sO + new Vector3(0f, 85f, 0f);
        Vector3 eUp = sO + new Vector3(0f, 15f, 0f);

        this.mTrans.localPosition = sO;
        this.mSpinBlash1 = this.mTrans.DOLocalMove(eUp, 0.12f, false);
        this.mSpinBlash1.SetEase(Ease.Linear);
        // Fixed update that is independent of Time.timeScale, so the rise keeps moving even when
        // the game is time-scaled to 0.
        this.mSpinBlash1.SetUpdate(UpdateType.Fixed, true);
        this.mSpinBlash1.SetAutoKill(true);
        // The second leg is built here rather than up front, so its delay ms counts from the end
        // of the first leg. The result is a pause of ms seconds at the 15-unit mark.
        this.mSpinBlash1.OnComplete(delegate
        {
            this.mSpinBlash2 = this.mTrans.DOLocalMove(eO, 0.97f, false);
            this.mSpinBlash2.SetDelay(ms);
            this.mSpinBlash2.SetAutoKill(true);
            this.mSpinBlash2.SetUpdate(UpdateType.Fixed, true);
            this.mSpinBlash2.SetEase(Ease.Linear);
            this.mSpinBlash2.OnComplete(delegate
            {
                // The end of the second leg is the only place that recycles the object.
                this.mGo.GreenRecycle();
            });
            this.mSpinBlash2.Play<Tweener>();
        });

        this.mSpinBlash1.Play<Tweener>();
    }

    /// <summary>
    /// Grows the number from scale a to b over 0.21 s, the delay Spin is given for such a hit.
    /// </summary>
    public void Scale(Vector3 a, Vector3 b)
    {
        if (mScaleBlash != null)
        {
            mScaleBlash.Kill(false);
            mScaleBlash = null;
        }
        // The scale snaps to a before tweening, so the growth always starts from a whatever the
        // current scale is.
        BtText.scale = a;
        BtText.Commit();
        // The setter commits every value, because assigning tk2dTextMesh.scale alone doesn't
        // rebuild the mesh.
        mScaleBlash = DOTween.To(() => BtText.scale, v => { BtText.scale = v; BtText.Commit(); }, b, 0.21f);
        mScaleBlash.SetEase(Ease.Linear);
        mScaleBlash.SetUpdate(UpdateType.Fixed, true);
        mScaleBlash.SetAutoKill(true);
        mScaleBlash.Play<Tweener>();
    }

    public void BeHide()
    {
        SetTextMeshVisible(this, false);
        M3CC_LABEL.SetAnimatorFX(this.Behit, false);
    }

    public static void CombatText_Create(GameObject BtRoot, Vector3 sPos, string ac)
    {
        Transform tParent = GCBetter.X_GetComponent<Transform>(BtRoot);
        GameObject btd = tParent.SpawnGameObject(M3CC_zd.TextPrefabPath, sPos);
        if (btd == null){
            return;
        }
        NGUITools.SetLayer(btd, BtRoot.layer);
        CombatText BtText = GCBetter.X_GetComponent<CombatText>(btd);
        // BeHide runs before Spin and the clip, so the number stays hidden unless Set is called
        // later; only the hit clip shows.
        BtText.BeHide();
        // With a delay of 0, the second leg starts right after the first.
        BtText.Spin(sPos, 0f);
        M3CC_LABEL.SetAnimatorFX(BtText.Behit, true);
        BtText.Behit.Play(ac);
    }
}
