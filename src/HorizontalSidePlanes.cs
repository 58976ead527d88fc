/*
 * Drives two WhitePlane walls that tremble near their default width, then squeeze inward on a
 * timer and reopen. Each plane stays anchored at defaultPos.x and grows inward, the left one
 * rightward and the right one leftward. A state machine steps from trembling to a close and then a
 * reopen; fake closes stop at a random width, and full closes meet at the right plane's default x.
 * Timers run only after the level's first tap, and a plane flagged isMustLose ends the game,
 * either at once or after a grace period.
 */
using UnityEngine;


public class HorizontalSidePlanes : GameZone
{
    /// <summary>
    /// PLANE_TRY_FAKE_CLOSE serves both fake and full closes; they differ only in the target width.
    /// </summary>
    enum PlaneState { PLANE_TRY_NONE, PLANE_TRY_CLOSE, PLANE_TRY_FAKE_CLOSE, PLANE_TRY_OPEN }
    public WhitePlane leftPlane;
    public WhitePlane rightPlane;
    public float fullColseFirst;
    public float fullColsePeriod;
    public float fullCloseRndRange;
    public float fakeClosePeriodRange;
    public float openSpeed;
    public float closeSpeed;
    public float maxFakeCloseFactor;
    public AnimationCurve openCurve;
    public AnimationCurve closingCurve;
    public float lastChanceDuration;
    /// <summary>
    /// Seconds of trembling between fake closes, drawn once in Generate.
    /// </summary>
    private float nextFakeClose;
    /// <summary>
    /// Seconds until the next full close, measured on fullCloseTime, which keeps counting in every
    /// state.
    /// </summary>
    private float nextClose;
    private float time;
    /// <summary>
    /// Progress from 0 to 1 of a close or reopen, and seconds of trembling while in PLANE_TRY_NONE.
    /// </summary>
    private float closeTime;
    private float deadTime;
    private float fullCloseTime;
    private float hackUnTapTime;
    private PlaneState planeState;

    protected override GameZone Generate()
    {
        // Each plane becomes its own prefab with respawn count -1 before GetGameZone runs its
        // Generate.
        leftPlane.SetPrefab(leftPlane, parentLvl, -1);
        rightPlane.SetPrefab(rightPlane, parentLvl, -1);
        GameZone.GetGameZone(leftPlane);
        GameZone.GetGameZone(rightPlane);
        // The first full close comes fullColseFirst ± fullCloseRndRange seconds after the first
        // tap; the fake-close interval falls between 0.5 and fakeClosePeriodRange.
        nextClose = fullColseFirst + UnityEngine.Random.Range(-fullCloseRndRange, fullCloseRndRange);
        nextFakeClose = UnityEngine.Random.Range(0.5f, fakeClosePeriodRange);
        return this;
    }

    public override void OnTap()
    {

    }
    public override void OnMove()
    {

    }
    public override void OnRelease()
    {

    }

    public override void OnFrameUpdate()
    {
        if(GameController.Instance.gameState != GameController.GameState.Play)
        {
            return;
        }

        if (!parentLvl.isFirstZoneTapped)
        {
            return;
        }

        time += Time.deltaTime;
        fullCloseTime += Time.deltaTime;
        // The fractional part of time cycles from 0 to 1 each second and feeds the trembling
        // curves; rndSh is one noise value shared by both planes.
        float tr = time - (int)time;
        float rndSh = UnityEngine.Random.Range(-0.5f, 0.5f);

        if (leftPlane.isMustLose || rightPlane.isMustLose)
        {
            // During a close or reopen the player gets a last chance: releasing the mouse button
            // clears both flags, or else the planes slam shut and the level is lost after
            // lastChanceDuration seconds; in the trembling state the loss is immediate.
            if (planeState == PlaneState.PLANE_TRY_FAKE_CLOSE || planeState == PlaneState.PLANE_TRY_OPEN)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    leftPlane.isMustLose = false;
                    rightPlane.isMustLose = false;
                }


                deadTime += 0.1f;
                // deadTime reaches 1 on the tenth frame, so both widths arrive at the right
                // plane's default x plus 5 within ten frames.
                leftPlane.tmpScaleForClose.x = Mathf.Lerp(leftPlane.tmpScaleForClose.x, rightPlane.defaultPos.x + 5, deadTime);
                leftPlane.transform.localScale = leftPlane.tmpScaleForClose;
                // The left plane keeps its anchor at defaultPos.x: with anchor -100 and width 40,
                // its centre sits at -80; the right plane subtracts half its width instead.
                leftPlane.tmpPosition.x = leftPlane.defaultPos.x + (leftPlane.transform.localScale.x / 2);
                leftPlane.transform.position = leftPlane.tmpPosition;

                rightPlane.tmpScaleForClose.x = Mathf.Lerp(rightPlane.tmpScaleForClose.x, rightPlane.defaultPos.x + 5, deadTime);
                rightPlane.transform.localScale = rightPlane.tmpScaleForClose;
                rightPlane.tmpPosition.x = rightPlane.defaultPos.x - (rightPlane.transform.localScale.x / 2);
                rightPlane.transform.position = rightPlane.tmpPosition;

                hackUnTapTime += Time.deltaTime;
                if (hackUnTapTime > lastChanceDuration)
                {
                    parentLvl.LoseGame();
                }

            }
            else
            {
                parentLvl.LoseGame();
            }
        }
        else
        {
            deadTime = 0;
            hackUnTapTime = 0;
            if (planeState == PlaneState.PLANE_TRY_FAKE_CLOSE)
            {
                // closeTime advances by closeSpeed per second, clamped to 1, and closingCurve maps
                // it to a blend from the width at the start of the close to the target held in
                // dtsPoint.x.
                closeTime += closeSpeed * Time.deltaTime;
                closeTime = Mathf.Clamp01(closeTime);
                leftPlane.tmpScaleForClose.x = Mathf.Lerp(leftPlane.tmpScale.x, leftPlane.dtsPoint.x, closingCurve.Evaluate(closeTime));
                leftPlane.transform.localScale = leftPlane.tmpScaleForClose;
                leftPlane.tmpPosition.x = leftPlane.defaultPos.x + (leftPlane.transform.localScale.x / 2);
                leftPlane.transform.position = leftPlane.tmpPosition;

                rightPlane.tmpScaleForClose.x = Mathf.Lerp(rightPlane.tmpScale.x, rightPlane.dtsPoint.x, closingCurve.Evaluate(closeTime));
                rightPlane.transform.localScale = rightPlane.tmpScaleForClose;
                rightPlane.tmpPosition.x = rightPlane.defaultPos.x - (rightPlane.transform.localScale.x / 2);
                rightPlane.transform.position = rightPlane.tmpPosition;
                if (closeTime >= 1.0f)
                {
                    closeTime = 0;
                    // The reopen starts from the width just reached, which is kept in
                    // tmpScaleForClose.
                    planeState = PlaneState.PLANE_TRY_OPEN;
                    leftPlane.tmpScale = leftPlane.tmpScaleForClose;
                    rightPlane.tmpScale = rightPlane.tmpScaleForClose;
                }
            }
            else if (planeState == PlaneState.PLANE_TRY_CLOSE)
            {

            }
            else if (planeState == PlaneState.PLANE_TRY_OPEN)
            {
                closeTime += openSpeed * Time.deltaTime;
                closeTime = Mathf.Clamp01(closeTime);
                leftPlane.tmpScale.x = Mathf.Lerp(leftPlane.tmpScaleForClose.x, leftPlane.defaultScale.x, openCurve.Evaluate(closeTime));
                leftPlane.transform.localScale = leftPlane.tmpScale;
                leftPlane.tmpPosition.x = leftPlane.defaultPos.x + (leftPlane.transform.localScale.x / 2);
                leftPlane.transform.position = leftPlane.tmpPosition;

                rightPlane.tmpScale.x = Mathf.Lerp(rightPlane.tmpScaleForClose.x, rightPlane.defaultScale.x, openCurve.Evaluate(closeTime));
                rightPlane.transform.localScale = rightPlane.tmpScale;
                rightPlane.tmpPosition.x = rightPlane.defaultPos.x - (rightPlane.transform.localScale.x / 2);
                rightPlane.transform.position = rightPlane.tmpPosition;
                if (closeTime >= 1.0f)
                {
                    closeTime = 0;
                    planeState = PlaneState.PLANE_TRY_NONE;
                }
            }
            else if (planeState == PlaneState.PLANE_TRY_NONE)
            {

                // Trembling width is the default width plus directSpeed times the curve at tr,
                // plus the shared noise; closeTime here counts seconds since the last close.
                leftPlane.tmpScale.x = leftPlane.defaultScale.x + leftPlane.directSpeed * leftPlane.tremblingCurve.Evaluate(tr);
                leftPlane.tmpScale.x += rndSh;
                leftPlane.transform.localScale = leftPlane.tmpScale;
                leftPlane.tmpPosition.x = leftPlane.defaultPos.x + (leftPlane.transform.localScale.x / 2);
                leftPlane.transform.position = leftPlane.tmpPosition;

                rightPlane.tmpScale.x = rightPlane.defaultScale.x + rightPlane.directSpeed * rightPlane.tremblingCurve.Evaluate(tr);
                rightPlane.tmpScale.x += rndSh;
                rightPlane.transform.localScale = rightPlane.tmpScale;
                rightPlane.tmpPosition.x = rightPlane.defaultPos.x - (rightPlane.transform.localScale.x / 2);
                rightPlane.transform.position = rightPlane.tmpPosition;
                closeTime += Time.deltaTime;
                // A due full close takes precedence over a fake close; both save the current width
                // as the starting point and store the target width in dtsPoint.x.
                if (fullCloseTime >= nextClose)
                {
                    fullCloseTime = closeTime = 0;
                    // Later full closes come fullColsePeriod apart.
                    nextClose = fullColsePeriod + UnityEngine.Random.Range(-fullCloseRndRange, fullCloseRndRange);
                    planeState = PlaneState.PLANE_TRY_FAKE_CLOSE;
                    float endPos = rightPlane.defaultPos.x;
                    leftPlane.dtsPoint.x = endPos;
                    leftPlane.tmpScaleForClose  = leftPlane.tmpScale;
                    rightPlane.dtsPoint.x = endPos;
                    rightPlane.tmpScaleForClose = rightPlane.tmpScale;
                }
                else if (closeTime >= nextFakeClose)
                {
                    closeTime = 0;
                    planeState = PlaneState.PLANE_TRY_FAKE_CLOSE;
                    // A fake close targets a random width between the right plane's current width
                    // and its default x times maxFakeCloseFactor.
                    float endPos = UnityEngine.Random.Range(rightPlane.tmpScale.x, rightPlane.defaultPos.x * maxFakeCloseFactor);
                    leftPlane.dtsPoint.x = endPos;
                    leftPlane.tmpScaleForClose = leftPlane.tmpScale;
                    rightPlane.dtsPoint.x = endPos;
                    rightPlane.tmpScaleForClose = rightPlane.tmpScale;
                }
            }
        }

    }

}
