/*
 * Keeps a shared board target inside bounds worked out from the screen, and moves it with tweens.
 * Init runs from Awake: it sets the pixel scale and, on iPhone and Android only, picks up the
 * FGTouchInputProvider on the same GameObject. CorrectBounds turns the camera, screen and root
 * scale into the static BottomLeft and TopRight corners. The move, pivot and tween methods then
 * clamp GestTarget's local position to those corners. All of this state is static, so GestTarget
 * must be assigned and CorrectBounds run before any clamping; until then both corners are (0,0)
 * and every clamp pins x and y to zero.
 */
using UnityEngine;
using DG.Tweening;

public class Gestures : MonoBehaviour
{
    /// <summary>
    /// This is null off iPhone and Android, which makes ResetKeepWithinBounds and EnlargeBounds
    /// return without doing anything.
    /// </summary>
    static FGTouchInputProvider GestTouch;
    public static Transform GestTarget;

    static Vector2 BottomLeft;
    static Vector2 TopRight;

    //'Board size'
    public static Vector2 BoardScale = new Vector2(750, 500);

    //'Needs to be set to true when testing on a device with Retina Display'
    public bool adjustPixelScaleForRetinaDisplay = true;

    //'Scale applied to raw pixel distances.
    static float pixelDistanceScale = 1.0f;

    //'Input provider callback
    delegate void F_onInputProviderProc(bool pressed);
    static F_onInputProviderProc onInputProviderProc = Gestures_NoProc;

    void InitInputProvider()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:

                GestTouch = GetComponent<FGTouchInputProvider>();
                onInputProviderProc = Gestures_TouchInputProviderProc;
                break;
            default:
                GestTouch = null;
                onInputProviderProc = Gestures_NoProc;
                break;
        }
    }

    public void Init()
    {
        //'Trying to determine the pixel distance scale based on platform and
        //'device context.
        if (adjustPixelScaleForRetinaDisplay)
        {
            // GetRetinaPixelScale returns 1.0, so after this step adjusted distances equal raw
            // pixel distances.
            PixelDistanceScale = GetRetinaPixelScale();
        }

        //'Setting up our input provider
        InitInputProvider();
    }

    public Transform GetScaleUi()
    {
        if (GestTouch != null)
        {
            return GestTouch.ScaleUi;
        }
        else
        {
            FGTouchInputProvider touchProvider = null;
            // Without a cached provider, as on desktop platforms, the provider is looked up
            // through GCBetter.X_GetComponent on this component.
            touchProvider = GCBetter.X_GetComponent<FGTouchInputProvider>(this);
            return touchProvider.ScaleUi;
        }
    }

    public static float PixelDistanceScale
    {
        get
        {
            return pixelDistanceScale;
        }
        set
        {
            pixelDistanceScale = value;
        }
    }

    public static float GetAdjustedPixelDistance(float rawPixelDistance)
    {
        return PixelDistanceScale * rawPixelDistance;
    }

    //'Gets the pixel scale for Retina Display based on platform.
    static float GetRetinaPixelScale()
    {
        return 1.0f;
    }//'End Function

    void Awake()
    {
        Init();
    }

    //'Input provider callback procedures
    static void Gestures_NoProc(bool pressed)
    {
    }

    static void Gestures_TouchInputProviderProc(bool pressed)
    {
    }

    /// <summary>
    /// Divides component by component; a zero component in b gives an infinite or NaN result under
    /// float rules.
    /// </summary>
    public static Vector3 DividePoint(Vector3 a, Vector3 b)
    {
        Vector3 v;
        v.x = a.x / b.x;
        v.y = a.y / b.y;
        v.z = a.z / b.z;
        return v;
    }

    //'Computes the bounds the board may be moved within, corrected
    //'for the camera and the root scale.
    static public void CorrectBounds(Camera mycamera, Vector3 rootvector)
    {
        // With the default BoardScale of (750, 500) this is (375, 250, 0), half the board on each
        // axis; the Vector2 becomes a Vector3 with z 0.
        Vector3 boardOffset = BoardScale * 0.5f;
        float adjustedPixelDistance = Gestures.GetAdjustedPixelDistance(56.0f);
        float AdjustedPixelHight = Gestures.GetAdjustedPixelDistance(30.0f);
        // The margin measured from the screen's bottom edge grows from 30 to 70 adjusted pixels
        // while the game UI is shown.
        if (M3GameTe.CheckGameUI_shown()) AdjustedPixelHight = Gestures.GetAdjustedPixelDistance(70.0f);

        Vector3 ptb = new Vector3(Screen.width, Screen.height - adjustedPixelDistance, 0.0f);
        Vector3 ptz = new Vector3(0.0f, AdjustedPixelHight, 0.0f);
        // TopRight comes from screen point (0, margin) and BottomLeft from (Screen.width,
        // Screen.height - 56). Each is divided by rootvector and widened by half the board.
        // Example: world point (-2, -1) with rootvector (0.01, 0.01) gives (-200, -100) + (375,
        // 250) = (175, 150).
        TopRight = Gestures.DividePoint(mycamera.ScreenToWorldPoint(ptz), rootvector) + boardOffset;
        BottomLeft = Gestures.DividePoint(mycamera.ScreenToWorldPoint(ptb), rootvector) - boardOffset;
    }

    static public void MoveAndKeepWithinBounds(Vector3 offset)
    {
        // Lower bounds are applied before upper ones, so if BottomLeft exceeds TopRight on an
        // axis, the TopRight value wins. Example: with x bounds 10..100, localPosition.x 95 plus
        // offset 20 gives 115, which is clamped to 100.
        Vector3 v = GestTarget.localPosition + offset;

        if (v.x < BottomLeft.x)
        {
            v.x = BottomLeft.x;
        } //'End If

        if (v.y < BottomLeft.y)
        {
            v.y = BottomLeft.y;
        } //'End If

        if (v.x > TopRight.x)
        {
            v.x = TopRight.x;
        } //'End If

        if (v.y > TopRight.y)
        {
            v.y = TopRight.y;
        } //'End If

        GestTarget.localPosition = v;
    } //'End Function Procedure

    /// <summary>
    /// This is the same clamp without an offset; it runs after direct placement and on every pivot
    /// tween update.
    /// </summary>
    public static void MoveKeepWithinBounds()					//2012/08/20 ScaleUi
    {
        Vector3 v = GestTarget.localPosition;

        if (v.x < BottomLeft.x)
        {
            v.x = BottomLeft.x;
        } //'End If

        if (v.y < BottomLeft.y)
        {
            v.y = BottomLeft.y;
        } //'End If

        if (v.x > TopRight.x)
        {
            v.x = TopRight.x;
        } //'End If

        if (v.y > TopRight.y)
        {
            v.y = TopRight.y;
        } //'End If

        GestTarget.localPosition = v;
    } //'End Function Procedure


    /// <summary>
    /// Places the target at integer local coordinates with z forced to 0, then clamps it into the
    /// bounds.
    /// </summary>
    public static void PivotPosition(int X, int Y)
    {
        Transform tran = GestTarget.transform;
        tran.localPosition = new Vector3((float)X, (float)Y, 0.0f);
        MoveKeepWithinBounds();
    }


    static Sequence PivotFader = null;
    static float FadeDuration = 0.23f;
    /// <summary>
    /// P1_10_SCALE holds 1.0 and is the value CityMapPivotMoveTo_p1_20 passes.
    /// </summary>
    public static float P0_75_SCALE = 0.75f;
    public static float P1_10_SCALE = 1.0f;

    public static void CityMapPivotMoveTo_p0_75(Vector3 endValue, System.Action actionFunc)			//2014/09/07
    {
        CityMapPivotMoveTo(endValue, P0_75_SCALE, actionFunc);
    }

    public static void CityMapPivotMoveTo_p1_20(Vector3 endValue, System.Action actionFunc) 		//2014/09/07
    {
        CityMapPivotMoveTo(endValue, P1_10_SCALE, actionFunc);
    }

    static void CityMapPivotMoveTo(Vector3 endValue, float scale, System.Action actionFunc)								//2013/02/18
    {
        // A running pivot tween is killed without completing, so neither its OnComplete callback
        // nor the earlier caller's action runs.
        if (PivotFader != null)
        {
            PivotFader.Kill(false);
            PivotFader = null;
        }//'End If

        PivotFader = DG.Tweening.DOTween.Sequence();
        Vector3 scalev3 = new Vector3(scale, scale, 1.0f);
        // Move and scale run together over FadeDuration (0.23 s); the move snaps to whole units.
        Tweener mover = GestTarget.DOLocalMove(endValue, FadeDuration, true);
        Tweener scaler = GestTarget.DOScale(scalev3, FadeDuration);
        // Each move step re-clamps the city map and then the target, holding the target within the
        // bounds while it moves.
        mover.OnUpdate(DOCorrectPivotMoveUpdate); //'11/01 Update ScaleUi To Board
        mover.OnComplete(() =>
        {
            if (actionFunc != null)
            {
                actionFunc();
            }

        });
        PivotFader.Append(mover).Join(scaler);
        // The sequence advances on fixed-timestep updates rather than once per frame.
        PivotFader.SetUpdate(UpdateType.Fixed);
        PivotFader.SetAutoKill(true);
        PivotFader.Play();
    }

    static void DOCorrectPivotMoveUpdate()					//2012/11/01	ScaleUI
    {
        M3AreaRoot.CorrectCityMapWithinBounds();		//Add CityMap offsetting within bounds	//2014/09/07
        MoveKeepWithinBounds();   						//2012/08/20 ScaleUi
    }

    public static void ResetKeepWithinBounds()					//2013/01/31
    {
        if (GestTouch == null)
        {
            return;
        }
        GestTouch.ResetZoom();
    }

    public static bool TestsGestTouchIsNull()					//2013/09/11
    {
        return GestTouch == null;
    }

    public static void EnlargeBounds(bool inst)					//2013/09/11
    {
        if (GestTouch == null)
        {
            return;
        }

        // Enables or disables the touch provider component itself.
        GestTouch.enabled = inst;
    }


}//'End Class
