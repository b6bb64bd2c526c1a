/*
 * Shows timed control hints while driving and counts how often each one has appeared. Which hint
 * shows depends on how many wheels are grounded, how long the car has been in the air, whether it
 * is flipping, and how little it moved this frame. Counts load from PlayerData in Awake and are
 * written back on quit or focus loss. Most counts are written only when their matching tutorial
 * challenge is done or no tutorial challenge is active. Init must run before DetectTutorial.
 * DisplayTutorial and the HideHintAfter coroutine share showingTutorial, so one hint shows at a
 * time unless forced.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rekt.Challenges;

public class Tutorial : MonoBehaviour
{
    // Values decide how many times a hint should appear before disappearing.
    int steeringTutAmount = 2;
    int flipTutAmount = 2;
    int spinTutAmount = 2;
    int stabilizeTutAmount= 2;
    int landingTutAmount = 2;
    int reverseTutAmount = 2;
    int resetTutAmount = 2;
    int driftTutAmount = 2;
    int brakeTutAmount = 2;

    // References that display amounts
    int tutResetShown;
    int tutReverseShown;
    int tutSteeringShown;
    int tutBrakeShown;
    int tutDriftShown;
    int tutFlipShown;
    int tutSpinShown;
    int tutStabilizeShown;
    int tutLandToScoreShown;
    /// <summary>
    /// Accumulates while per-frame movement stays under minFrameDistance, and is zeroed by any
    /// larger move.
    /// </summary>
    float timeStalled;

    // Cached references
    VehicleParent vp;
    ControlUI controlUI;
    [SerializeField]
    GameObject hint;
    List<CanvasGroup> allControls;

    // Settings and values
    float minFrameDistance = 0.1f;
    /// <summary>
    /// DisplayTutorial sets this and HideHintAfter reads it. The coroutine is started by name,
    /// which passes no argument, so the duration has to travel through this field.
    /// </summary>
    float tutorialShowTime = 1f;
    /// <summary>
    /// True from a display until 0.5 seconds after its hint hides. While it is true, only forced
    /// displays go through.
    /// </summary>
    bool showingTutorial;
    /// <summary>
    /// These once-per-phase latches are cleared when the car changes phase (air, ground, or moving
    /// again), so each hint can show again next phase.
    /// </summary>
    bool shownAirTutorial;
    bool shownStabilizeTutorial;
    bool shownStallTutorial;
    bool shownGroundTutorial;
    /// <summary>
    /// Latched when a crash is seen in the air and consumed by the next landing check on four
    /// wheels.
    /// </summary>
    bool tutCrash;
    float timeOnGround;
    float timeInAir;

    // Oh my god I know, but it's either this or going down the big if statement road to find cause and effect
    private bool HasSeenAllTutorials
    {
        get
        {
            return
                tutFlipShown >= flipTutAmount &&
                tutSpinShown >= spinTutAmount &&
                tutSteeringShown >= steeringTutAmount &&
                tutDriftShown >= driftTutAmount &&
                tutBrakeShown >= brakeTutAmount &&
                tutStabilizeShown >= stabilizeTutAmount &&
                tutReverseShown >= reverseTutAmount &&
                tutResetShown >= resetTutAmount &&
                tutLandToScoreShown >= landingTutAmount;
        }
    }

    //ONLY CALLED ONCE!
    private void Awake()
    {
        Load();
    }

    //Called every time the tutorial is initialized
    public void Init(VehicleParent vp)
    {
        this.vp = vp;
        controlUI = transform.parent.GetComponentInChildren<ControlUI>(true);

        HideAllControls();
        hint.gameObject.SetActive(false);
    }

    void Load()
    {
        tutReverseShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_REVERSE);
        tutResetShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_RESET);
        tutSteeringShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_STEERING);
        tutFlipShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_FLIP);
        tutSpinShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_SPIN);
        tutStabilizeShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_STABILIZE);
        tutLandToScoreShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_LAND);
        tutBrakeShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_BRAKE);
        tutDriftShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_DRIFT);
    }

    /// <summary>
    /// Each counter is saved under its own key, gated by the hint types passed along. Reset passes
    /// none, so DetectActiveChallenge returns true and that counter is always saved.
    /// </summary>
    void Save()
    {
        SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_REVERSE, tutReverseShown, TutorialHintType.DriveReverse);
        SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_RESET, tutResetShown);

        SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_STEERING, tutSteeringShown,  TutorialHintType.Steering);
        SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_FLIP, tutFlipShown, TutorialHintType.Flipping);
        SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_SPIN, tutSpinShown, TutorialHintType.Spinning);
        SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_STABILIZE, tutStabilizeShown, TutorialHintType.Stabilize);
        SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_LAND, tutLandToScoreShown, TutorialHintType.Stabilize);
        SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_BRAKE, tutBrakeShown, TutorialHintType.Handbrake);
        SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_DRIFT, tutDriftShown, TutorialHintType.Drift);
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    /// <summary>
    /// Saves whenever focus is lost, in addition to on quit.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            Save();
        }
    }

    /// <summary>
    /// Returns early while the object is inactive or once all limits are reached. frameDistance is
    /// compared against minFrameDistance for stall detection.
    /// </summary>
    public void DetectTutorial(bool jumping, bool flipping, float frameDistance)
    {
        if(!gameObject.activeSelf)
        {
            return;
        }

        if (HasSeenAllTutorials)
        {
            return;
        }

        // No wheels down counts as airborne. Air hints are considered only after 0.75 seconds, so
        // short hops show nothing.
        if (vp.groundedWheels == 0)
        {
            timeOnGround = 0f;
            timeInAir += Time.deltaTime;
            shownGroundTutorial = false;

            if(timeInAir < 0.75f)
            {
                return;
            }

            // Both the spin and flip checks run in the same call. Because both are forced, when
            // both challenges are active the flip hint replaces the spin hint just shown, and both
            // counters rise.
            if (!flipping)
            {
                if (!shownAirTutorial && !shownStabilizeTutorial)
                {
                    if (CurrentlyActive(TutorialHintType.Spinning))
                    {
                        string text = Singleton<Localization>.Instance.LocalizationModel.GetText("introduction-spin");
                        if (DisplayTutorial(3f, Localization.Instance.ReplaceActionsWithButtons(text), true))
                        {
                            shownAirTutorial = true;
                            tutSpinShown++;
                        }
                    }

                    if (CurrentlyActive(TutorialHintType.Flipping))
                    {
                        string text = Singleton<Localization>.Instance.LocalizationModel.GetText("introduction-flip");
                        if (DisplayTutorial(3f, Localization.Instance.ReplaceActionsWithButtons(text), true))
                        {
                            shownAirTutorial = true;
                            tutFlipShown++;
                        }
                    }
                }
            }
            else
            {
                // While flipping, the stop hint shows if a stunt challenge is active, or if it has
                // not yet reached its limit, even with no challenge active.
                if (!shownStabilizeTutorial)
                {
                    if (AnyStuntRelatedChallengeActive() || tutStabilizeShown < stabilizeTutAmount)
                    {
                        string text = Singleton<Localization>.Instance.LocalizationModel.GetText("introduction-stop");
                        if (DisplayTutorial(3f, Localization.Instance.ReplaceActionsWithButtons(text), true))
                        {
                            shownStabilizeTutorial = true;
                            tutStabilizeShown++;
                        }
                    }
                }
            }

            if (vp.Crashing && !tutCrash)
            {
                tutCrash = true;
            }
        }
        else if (vp.groundedWheels == 4)
        {
            // This branch runs only with all four wheels down. One to three wheels touches neither
            // the air or ground timers nor their latches.
            timeOnGround += Time.deltaTime;
            timeInAir = 0f;
            shownAirTutorial = shownStabilizeTutorial = false;
            // After more than 1 second on the ground, one hint is tried per landing: the first
            // active among steering, handbrake, drift and reverse. These are not forced, so if
            // another hint is showing the try fails, shownGroundTutorial stays false, and it is
            // retried next frame.
            if (!shownGroundTutorial && timeOnGround > 1f)
            {
                if (CurrentlyActive(TutorialHintType.Steering))
                {
                    // A null text shows only the highlighted left and right buttons, with no hint
                    // panel.
                    if (DisplayTutorial(3f, null, false, false, new string[] { "left", "right" }))
                    {
                        tutSteeringShown++;
                        shownGroundTutorial = true;
                    }
                }
                else if (CurrentlyActive(TutorialHintType.Handbrake))
                {
                    if (DisplayTutorial(3f, null, false, false, new string[] { "brake" }))
                    {
                        tutBrakeShown++;
                        shownGroundTutorial = true;
                    }
                }
                else if (CurrentlyActive(TutorialHintType.Drift))
                {
                    string text = Singleton<Localization>.Instance.LocalizationModel.GetText("introduction-drift");

                    if (DisplayTutorial(3f, Localization.Instance.ReplaceActionsWithButtons(text), false, false, new string[] { "brake" }))
                    {
                        tutDriftShown++;
                        shownGroundTutorial = true;
                    }
                }
                else if (CurrentlyActive(TutorialHintType.DriveReverse))
                {
                    string text = Singleton<Localization>.Instance.LocalizationModel.GetText("introduction-reverse");

                    if (DisplayTutorial(3f, Localization.Instance.ReplaceActionsWithButtons(text), false, false, new string[] { "brake" }))
                    {
                        tutReverseShown++;
                        shownGroundTutorial = true;
                    }
                }
                // Checked apart from the chain above. tutCrash is cleared before the display
                // attempt, so if a hint is already showing, this crash yields no landing hint.
                if (tutCrash && tutLandToScoreShown < landingTutAmount)
                {
                    string text = Singleton<Localization>.Instance.LocalizationModel.GetText("introduction-land");
                    tutCrash = false;

                    if (DisplayTutorial(2f, text, false))
                    {
                        tutLandToScoreShown++;
                        shownGroundTutorial = true;
                    }
                }
            }
        }

        // Stall time grows by the fixed step whenever movement is under 0.1. Any frame at or above
        // 0.1 resets the timer and re-arms the stall hint.
        if (frameDistance < minFrameDistance)
        {
            timeStalled += Time.fixedDeltaTime;
        }
        else
        {
            timeStalled = 0f;
            shownStallTutorial = false;
        }

        // After more than 3 seconds stalled, the forced hint is reverse when all four wheels are
        // down and reset otherwise, once per stall.
        if (timeStalled > 3f && !shownStallTutorial)
        {
            if (vp.groundedWheels == 4)
            {
                if (tutReverseShown < reverseTutAmount)
                {
                    string text = Singleton<Localization>.Instance.LocalizationModel.GetText("introduction-reverse");
                    if (DisplayTutorial(3f, Localization.Instance.ReplaceActionsWithButtons(text), true, false, new string[] { "brake" }))
                    {
                        tutReverseShown++;
                        shownStallTutorial = true;
                    }
                }
            }
            else
            {
                if (tutResetShown < resetTutAmount)
                {
                    string text = Singleton<Localization>.Instance.LocalizationModel.GetText("introduction-reset");
                    if (DisplayTutorial(3f, text, true, false, new string[] { "brake" }))
                    {
                        tutResetShown++;
                        shownStallTutorial = true;
                    }
                }
            }
        }
    }

    bool AnyStuntRelatedChallengeActive()
    {
        return CurrentlyActive(TutorialHintType.Flipping) || CurrentlyActive(TutorialHintType.Spinning) || CurrentlyActive(TutorialHintType.Stabilize);
    }

    /// <summary>
    /// Returns false only when a hint is showing and force is false. Otherwise it clears the
    /// buttons and restarts the hide timer. It shows the requested buttons unless
    /// DetectInput.ShowSelected is set, and sets the text only when it is non-empty.
    /// </summary>
    bool DisplayTutorial(float showTime, string hintText, bool force = false, bool slowTime = false, string[] controls = null)
    {
        if (showingTutorial && !force)
        {
            return false;
        }

        HideAllControls();
        // Stopping the earlier named coroutine keeps its timer from hiding the new hint early.
        // This works only because it is started by the same string name.
        StopCoroutine("HideHintAfter");
        showingTutorial = true;

        if (controls != null)
        {
            if (controlUI != null && !DetectInput.ShowSelected)
            {
                for (int i = 0; i < controls.Length; i++)
                {
                    controlUI.SetButtonVisibility(controls[i], true);
                }
            }
        }

        if(!string.IsNullOrEmpty(hintText))
        {
            hint.GetComponentInChildren<Text>(true).text = hintText;
            hint.gameObject.SetActive(true);
        }

        tutorialShowTime = showTime;

        StartCoroutine("HideHintAfter");

        return true;
    }

    /// <summary>
    /// Hides the hint and buttons after tutorialShowTime, then keeps showingTutorial set for
    /// another 0.5 seconds so unforced hints cannot follow immediately.
    /// </summary>
    IEnumerator HideHintAfter()
    {
        yield return new WaitForSeconds(tutorialShowTime);

        hint.gameObject.SetActive(false);
        HideAllControls();
        yield return new WaitForSeconds(0.5f);
        showingTutorial = false;
    }

    void HideAllControls()
    {
        controlUI.HideAllButtons();
    }

    void SaveProgress(string key, int value, params TutorialHintType[] types)
    {
        if (DetectActiveChallenge(types))
        {
            PlayerData.SetInt(key, value);
        }
    }

    /// <summary>
    /// True if any active challenge that is not finished carries this hint type. It is false when
    /// there is no ChallengeManager or no active list.
    /// </summary>
    bool CurrentlyActive(TutorialHintType type)
    {
        if(!ChallengeManager.Exists || ChallengeManager.Instance.ActiveChallenges == null)
        {
            return false;
        }

        var index = System.Array.FindIndex(ChallengeManager.Instance.ActiveChallenges, item => item.Descriptor != null && item.Descriptor.TutorialHint == type && !item.IsFinished);

        if(index != -1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when there are no types, no manager or list, or no active tutorial-difficulty
    /// challenges. Otherwise it needs a challenge of a given type that is finished or has all
    /// actions completed. For example, an unfinished Steering tutorial challenge blocks saving, so
    /// the next launch reloads the older steering count.
    /// </summary>
    bool DetectActiveChallenge(TutorialHintType[] types)
    {
        if(types == null || types.Length == 0)
        {
            return true;
        }

        if(!ChallengeManager.Exists || ChallengeManager.Instance.ActiveChallenges == null)
        {
            return true;
        }

        // Only tutorial-difficulty challenges count here, so non-tutorial challenges never block a
        // save.
        var challenges = System.Array.FindAll(ChallengeManager.Instance.ActiveChallenges, item => item.Descriptor != null && item.Descriptor.Difficulty == ChallengeDifficulty.Tutorial);

        if (challenges == null || challenges.Length == 0)
        {
            return true;
        }

        for (int i = 0; i < types.Length; i++)
        {
            var type = types[i];

            var index = System.Array.FindIndex(challenges, item => item.Descriptor != null && item.Descriptor.TutorialHint == type && (item.IsFinished || item.AllActionsCompleted));

            if (index != -1)
            {
                return true;
            }
        }

        return false;
    }
}
