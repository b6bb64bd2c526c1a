/*
 * Runs a scripted tutorial for a menu car, which is placed at a spawn point with its position
 * frozen. A fixed list of IntroductionItem steps is shown one at a time. Each Update,
 * CheckIntroductionProgress decides whether the current step is met, by elapsed real time, by the
 * car held upright and still, or by matching stunts in StuntDetect. HandleNextIntroductionItem
 * then advances the index and updates text, sound and analytics, and OnComplete is invoked once
 * the index passes the last item. Initialize must run before any Update, and Deinitialize restores
 * the car and unsubscribes from platform changes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Introduction : MonoBehaviour
{
    public Action OnComplete;
    [SerializeField] private Transform carSpawnTransform;
    [SerializeField] private FallingCam fallingCam;
    private Vector3 originalCarPosition;
    private Quaternion originalCarRotation;
    private StuntDetect stuntDetect;
    private CarInput carInput;
    private MenuCar car;
    private IntroductionUI introductionUI;
    /// <summary>
    /// Filled by DefineIntroductionItems; introductionProgress indexes into it, and a value equal
    /// to Count means the tutorial is finished.
    /// </summary>
    private List<IntroductionItem> introductionItems = new List<IntroductionItem>();
    private IntroductionItem currentIntroductionItem;
    private int introductionProgress;
    private float introductionItemStartTime;
    /// <summary>
    /// Tilt tolerance for the land step and for letting the second stop step skip it: 0.25 accepts
    /// up-vectors whose dot product with world up is at least 0.75.
    /// </summary>
    private float straightUpMargin = 0.25f;
    private Stunt stuntFrontFlip;
    private Stunt stuntBackFlip;
    private Stunt stuntRightSpin;
    private Stunt stuntLeftSpin;

    public void Initialize(MenuCar car, IntroductionUI introductionUI)
    {
        this.car = car;
        this.introductionUI = introductionUI;

        this.stuntDetect = car.VehicleParent.StuntDetect;
        stuntDetect.MakeStuntStrings(true);
        this.carInput = car.VehicleParent.CarInput;
        this.fallingCam = this.gameObject.GetComponentInChildren<FallingCam>();

        this.originalCarPosition = car.transform.position;
        this.originalCarRotation = car.transform.rotation;

        car.VehicleParent.tr.position = carSpawnTransform.position;
        car.VehicleParent.tr.rotation = carSpawnTransform.rotation;

        // The car hangs at the spawn point with physics off; CarNotKinematic turns physics back on
        // one fixed step later, but FreezePosition stays, so the car can rotate for stunts without
        // moving.
        car.VehicleParent.rb.isKinematic = true;
        car.VehicleParent.rb.useGravity = false;
        car.VehicleParent.rb.constraints = RigidbodyConstraints.FreezePosition;
        StartCoroutine(CarNotKinematic());

        this.fallingCam.SetLookTarget(car.VehicleParent.tr);
        car.VehicleParent.StabilizeVisual.SetStabilizeLookAtTarget(fallingCam.transform);

        // Order matters: progress and done stunts are cleared, the items are built, and only then
        // does StartIntroduction read item 0.
        ResetIntroduction();
        DefineIntroductionItems();
        StartIntroduction();

        Localization.Instance.OnPlatformChanged += Localization_OnPlatformChanged;
    }

    private void Localization_OnPlatformChanged(Localization.Platform platform)
    {
        // Re-applies the current step's text after a platform change; the range check skips this
        // once progress has passed the last item.
        if (introductionProgress > -1 && introductionProgress < introductionItems.Count)
        {
            introductionUI.SetIntroductionText(introductionItems[introductionProgress].Text);
        }
    }

    public void Deinitialize()
    {
        Localization.Instance.OnPlatformChanged -= Localization_OnPlatformChanged;

        // Restores the pose captured in Initialize and re-enables gravity and free movement.
        car.transform.position = originalCarPosition;
        car.transform.rotation = originalCarRotation;
        car.VehicleParent.rb.useGravity = true;
        car.VehicleParent.rb.constraints = RigidbodyConstraints.None;
        fallingCam.Reset();
    }

    private void Update()
    {
        CheckIntroductionProgress();
    }

    private void ResetIntroduction()
    {
        introductionProgress = 0;
        stuntDetect.DoneStunts.Clear();
        introductionUI.ResetIntroductionText();
    }

    /// <summary>
    /// Both stop steps use a margin of 999, so their upright test always passes and they only need
    /// stabilizing without rotation; the land step uses straightUpMargin instead.
    /// </summary>
    private void DefineIntroductionItems()
    {
        // Shorthands for all possible stunts, these are mainly used for checking which stunts a player has done completed during an introduction.
        stuntFrontFlip = StuntManager.StuntsStatic[0];
        stuntBackFlip = StuntManager.StuntsStatic[1];
        stuntRightSpin = StuntManager.StuntsStatic[4];
        stuntLeftSpin = StuntManager.StuntsStatic[5];

        // Cleared first so a repeated call rebuilds the list instead of appending a second copy.
        introductionItems.Clear();

        // Index 0
        introductionItems.Add(new IntroductionItem("introduction-welcome", showTime: 3.0f));
        // Index 1 Spin
        introductionItems.Add(new IntroductionItem("introduction-spin", new List<Stunt> { stuntRightSpin, stuntLeftSpin }, false, 1.0f, 2.0f));
        // Index 2 (hidden) Stop
        introductionItems.Add(new IntroductionItem("introduction-stop", null, true, 999f, 3.0f));
        // Index 3
        introductionItems.Add(new IntroductionItem("introduction-flip", new List<Stunt> { stuntFrontFlip, stuntBackFlip }, false, 1.0f, 2.0f));
        // Index 4 Stop
        introductionItems.Add(new IntroductionItem("introduction-stop", null, true, 999f, 3.0f));
        // Index 5 Land
        introductionItems.Add(new IntroductionItem("introduction-land", null, true, straightUpMargin, 3.0f));
        // Index 6 Done
        introductionItems.Add(new IntroductionItem("introduction-done", showTime: 2.0f));
    }

    private void StartIntroduction()
    {
        Analytics.TutorialIntroduction(0, false, false);
        // Zero steps shows item 0 with no analytics call or sound, since StartIntroduction has
        // already reported step 0.
        HandleNextIntroductionItem(0);
    }
    private void HandleNextIntroductionItem(int steps = 1)
    {
        // Progress can jump by two from the second stop step and can reach Count; then no text,
        // sound or current item is set, and the next Update completes the tutorial.
        introductionProgress += steps;
        // Real time is used so step timers ignore Time.timeScale.
        introductionItemStartTime = Time.realtimeSinceStartup;
        if (introductionProgress < introductionItems.Count)
        {
            if (introductionProgress != 0)
            {
                Analytics.TutorialIntroduction(introductionProgress);
            }

            introductionUI.SetIntroductionText(introductionItems[introductionProgress].Text);
        }

        if (introductionProgress < introductionItems.Count)
        {
            // The last item plays its own cue, intermediate steps share another, and item 0 plays
            // none.
            if (introductionProgress == introductionItems.Count - 1)
            {
                Audio.Instance.PlayFMOD("World/ComboBanked", false);
            }
            else if (introductionProgress != 0)
            {
                Audio.Instance.PlayFMOD("UI/ChallengedCompleted", false);
            }

            currentIntroductionItem = introductionItems[introductionProgress];

            if (currentIntroductionItem.Stunts != null)
            {
                //Reset flip progress, so player needs to complete touchscreen swipes again in order to complete stunt.
                stuntDetect.ResetStuntFlipProgress();
            }
        }
    }

    private void CheckIntroductionProgress()
    {
        // Past the last item this branch runs on each Update, invoking OnComplete if set and
        // skipping the stunt text.
        if (introductionProgress >= introductionItems.Count)
        {
            if (OnComplete != null)
                OnComplete();
            return;
        }
        // ShowTime counts from when the step became current; the welcome item's 3.0 passes after 3
        // real seconds.
        bool showTimeHasPassed = Time.realtimeSinceStartup > introductionItems[introductionProgress].ShowTime + introductionItemStartTime;
        // Plain message items advance on time alone.
        if (currentIntroductionItem.Stunts == null && !currentIntroductionItem.CheckStraighten)
        {
            if (showTimeHasPassed)
                HandleNextIntroductionItem(1);
        }
        else if (currentIntroductionItem.CheckStraighten)
        {
            bool closeToUp = Vector3.Dot(car.VehicleParent.tr.up, Vector3.up) >= 1f - currentIntroductionItem.StraightenMargin;
            bool veryCloseToUp = Vector3.Dot(car.VehicleParent.tr.up, Vector3.up) >= 1f - straightUpMargin;
            // Angular speed below 0.1 radians per second counts as still, since the squared
            // magnitude is compared with 0.01.
            bool hasNoAngularVelocity = car.VehicleParent.rb.angularVelocity.sqrMagnitude < 0.01f;
            if (carInput.Stabilizing && hasNoAngularVelocity && closeToUp)
            {
                // At the second stop step (index 4), a car already within straightUpMargin skips
                // the land step: a dot of 0.9 is at least 0.75 and jumps to index 6, while 0.6
                // moves to index 5.
                if (introductionProgress == 4)
                {
                    if (veryCloseToUp)
                    {
                        HandleNextIntroductionItem(2);
                    }
                    else
                    {
                        HandleNextIntroductionItem(1);
                    }
                }
                else
                {
                    HandleNextIntroductionItem(1);
                }
            }
        }
        else if ((CheckStuntAmount(currentIntroductionItem.Stunts) > 0) && showTimeHasPassed)
        {
            HandleNextIntroductionItem(1);
        }
        introductionUI.SetStuntText(stuntDetect.StuntString);
    }

    /// <summary>
    /// Counts every pair where a done stunt's type equals an expected type; with right and left
    /// spin expected and one right spin done, the total is 1.
    /// </summary>
    private int CheckStuntAmount(List<Stunt> stunts)
    {
        int total = 0;
        foreach (var expected in stunts)
        {
            foreach (var actual in stuntDetect.DoneStunts)
            {
                if (expected.type == actual.type)
                {
                    total++;
                }
            }
        }
        return total;
    }

    private IEnumerator CarNotKinematic()
    {
        yield return new WaitForFixedUpdate();
        car.VehicleParent.rb.isKinematic = false;
    }
    private IEnumerator CarIsKinematic()
    {
        yield return new WaitForFixedUpdate();
        car.VehicleParent.rb.isKinematic = true;
    }
}

/// <summary>
/// One tutorial step: non-null Stunts makes it a stunt step, CheckStraighten makes it an
/// upright-and-still step using StraightenMargin as tilt tolerance, and ShowTime is the display
/// time of a plain step and the minimum for a stunt step.
/// </summary>
public class IntroductionItem
{
    public string Text;
    public float ShowTime;
    public List<Stunt> Stunts;
    public bool CheckStraighten;
    public float StraightenMargin = 0.1f;

    public IntroductionItem(string text, List<Stunt> stunts = null, bool checkStraighten = false, float straightenMargin = 0.1f, float showTime = 3)
    {
        this.Text = text;
        this.ShowTime = showTime;
        this.Stunts = stunts;
        this.CheckStraighten = checkStraighten;
        this.StraightenMargin = straightenMargin;
    }
}
