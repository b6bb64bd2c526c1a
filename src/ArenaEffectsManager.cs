/*
 * Tracks a combo multiplier for each player and drives the arena colors and the tagged animated
 * spots from the highest one. ResetVisuals must run first: it gathers the animators, sets dark
 * mode from the Night cheat and allocates the multiplier array. After that, ReportMultiplier and
 * ResetMultiplier update the highest value, toggle the Combo animator bool and recolor the arena.
 */
using UnityEngine;

using System.Collections.Generic;

public class ArenaEffectsManager : Singleton<ArenaEffectsManager> {
    public ShaderColorController ColorController;

    public bool Darkmode {
        get { return darkMode; }
        set { ColorController.SetDarkMode( value ); darkMode = value; }
    }

    private List<Animator> animatedSpots;
    private int[] multiplier;
    private int highestMultiplier;
    private bool darkMode;

    // Combo handling

    public void ReportJump() {
        JumpInAnimatedSpots();
    }

    public void ReportMultiplier(int player, int newMultiplier) {
        // Gain since the last report. Example: from 2 to 7 gives 5, which is above 3, so the
        // announcer plays in about 60% of cases (Random.value >= 0.4).
        var combo = newMultiplier - multiplier[player];
        if (combo > 3 && Random.value >= 0.4f) {
            Audio.Instance.PlayFMOD( "Announcer/Amazing", false );
        }

        multiplier[player] = newMultiplier;
        if (newMultiplier > highestMultiplier) {
            highestMultiplier = newMultiplier;
        }
        // Combo animation turns on once any player reaches 1.
        if (highestMultiplier >= 1) {
            SetComboInAnimatedSpots( true );
        }
        SetArenaColorBasedOnMultiplier( highestMultiplier );
    }

    public void ResetMultiplier(int player, bool success) {
        // The highest value is rebuilt from all players after this one is zeroed, so the combo
        // stays on while another player still has a multiplier.
        multiplier[player] = 0;
        highestMultiplier = 0;
        for (int i = 0; i < multiplier.Length; i++) {
            highestMultiplier = Mathf.Max( highestMultiplier, multiplier[i] );
        }
        if (highestMultiplier == 0) {
            SetComboInAnimatedSpots( false );
        }
        if (!success) {
            RektInAnimatedSpots();
        }
        SetArenaColorBasedOnMultiplier( highestMultiplier );
    }

    public void ResetMultiplier() {
        // Four slots, so player indices 0 to 3 are valid.
        multiplier = new int[4];
        highestMultiplier = 0;
        ColorController.ResetColors();
    }

    public void ResetVisuals() {
        RenderSettings.fog = true;
        
        if (ColorController == null)
            ColorController = GetComponent<ShaderColorController>();

        // Animators are re-collected and their triggers and Combo bool reset, so triggers left
        // from a previous round do not fire.
        GameObject[] animatedSpotsArray = GameObject.FindGameObjectsWithTag( "AnimatedSpot" );
        if (animatedSpotsArray != null) {
            animatedSpots = new List<Animator>();
            for (int i = 0; i < animatedSpotsArray.Length; i++) {
                var animator = animatedSpotsArray[i].GetComponent<Animator>();
                if (animator != null) {
                    animator.ResetTrigger( "Rekt" );
                    animator.ResetTrigger( "Jump" );
                    animator.SetBool( "Combo", false );
                    animatedSpots.Add( animator );
                }
            }
        }

        Darkmode = Cheat.IsActive( CheatType.Night );

        ResetMultiplier();
    }

    private void SetComboInAnimatedSpots(bool value) {
        foreach (var animator in animatedSpots) {
            animator.SetBool( "Combo", value );
        }
    }

    private void JumpInAnimatedSpots() {
        foreach (var animator in animatedSpots) {
            animator.SetTrigger( "Jump" );
        }
    }

    private void RektInAnimatedSpots() {
        foreach (var animator in animatedSpots) {
            animator.SetTrigger( "Rekt" );
        }
    }

    // Arena color stuff

    private void SetArenaColorBasedOnMultiplier(int multiplier, bool instant = false) {
        // The color index is one below the multiplier and never negative. Example: 3 gives 2, 1
        // gives 0, and 0 gives Clamp(-1, 0, 0) = 0.
        int clampedMultiplier = Mathf.Clamp( multiplier - 1, 0, multiplier );
        ColorController.ChangeColors( clampedMultiplier, instant );
    }

    /// <summary>
    /// Editor context-menu helpers that step the arena color instantly during play mode.
    /// </summary>
    int debugMultiplier;
    [ContextMenu("Multiplier Up")]
    void DebugMultiplierUp() {
        if (!Application.isPlaying) //Don't do anything in edit mode
            return;

        debugMultiplier++;
        Debug.Log("Multiplier " + debugMultiplier);
        SetArenaColorBasedOnMultiplier( debugMultiplier, true );
    }

    [ContextMenu("Multiplier Reset")]
    void DebugMultiplierDown() {
        if (!Application.isPlaying) //Don't do anything in edit mode
            return;

        debugMultiplier = 0;
        Debug.Log( "Multiplier Reset " + debugMultiplier );
        SetArenaColorBasedOnMultiplier( debugMultiplier, true );
    }
}
