/*
 * Spawns a number of coin copies from a template and sends each along a curved CatmullRom path to
 * TweenTarget. Each arrival flips the target between a slightly larger and a slightly smaller
 * scale. The completion of the last coin resets the target's scale, punches it and calls onDone.
 * Disabling or destroying the component kills the coin tweens and destroys the coins that remain.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using System;

// https://forum.unity.com/threads/arc-trajectory-projectile-formula.539576/
public class UICoinsExplosion : MonoBehaviour {

    [FormerlySerializedAs("tweenTarget")]
    public RectTransform TweenTarget;

    [SerializeField]
    private RectTransform coinLayer;
    [SerializeField]
    private RectTransform templateCoin;

    private RectTransform[] coins;

    public Vector3 OverrideStartPosition = Vector3.zero;

    [SerializeField]
    private float powerMin = 1500;
    [SerializeField]
    private float powerMax = 2500;
    [SerializeField]
    private float angle = 75;
    [SerializeField]
    private float gravity = 0.65f;
    [SerializeField]
    private int pathPoints = 5;

    [SerializeField]
    private float tweenDuration = 0.75f;
    [SerializeField]
    private Ease ease = Ease.InQuad;
    [SerializeField]
    private float delayPerPoint = 0.02f;

    [SerializeField]
    private AnimationCurve lerpToTargetArch = AnimationCurve.EaseInOut(0, 0, 1, 1);

    [SerializeField]
    private int playAudioInterval = 3;

    private float bigScale = 1.025f;
    private float smallScale = 0.975f;
    private bool flipScale = true;

    public void Explode(int amount, float delay, System.Action onDone = null) {
        Audio.Instance.PlayFMOD("UI/CoinExplode");
        coins = new RectTransform[amount];

        for (int i = 0; i < amount; i++) {
            var coin = Instantiate<RectTransform>(templateCoin);
            UGuiHelper.CopyRectTransSettings(templateCoin, coin);

            // A zero OverrideStartPosition means no override, so the coin starts wherever the
            // template copy was placed.
            if (OverrideStartPosition != Vector3.zero) {
                coin.position = OverrideStartPosition;
            }

            // Passing true keeps the coin's world position when it moves under the coin layer.
            coin.SetParent(coinLayer, true);
            coin.gameObject.SetActive(true);

            Vector3 from = OverrideStartPosition != Vector3.zero ? OverrideStartPosition : coin.position;
            Vector3 to = TweenTarget.position;

            // aim
            Vector3 forward = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-angle, angle)) * (to - from).normalized;

            Vector3[] path = new Vector3[pathPoints];

            // The vertical offset grows with j squared: a rise of 500 with gravity 0.65 over 5
            // points gives h=65 and offsets of 0, 65, 260, 585 and 1040.
            float h = (to.y - from.y) * gravity / pathPoints;

            // Dividing by pathPoints-1 makes step run from 0 to 1, so 5 points give steps of 0,
            // 0.25, 0.5, 0.75 and 1.
            float stepInverse = pathPoints - 1;

            float power = UnityEngine.Random.Range(powerMin, powerMax);

            for (int j = 0; j < pathPoints; j++) {
                float step = j / stepInverse;
                // The -forward term first throws the coin away from the target, by up to power
                // units at step 1.
                Vector3 currentStep = -forward * step * power + new Vector3(0, h * j * j, 0);

                // With the default curve, step 0 stays at from, because the raw offset is zero
                // there, and step 1 lands exactly on the target.
                path[j] = Vector3.Slerp(from + currentStep, to, lerpToTargetArch.Evaluate(step));
            }

            // With an interval of 3, only coins 0, 3, 6 and so on play the arrival sound.
            bool playAudio = i % playAudioInterval == 0;

            var boxed = coins[i] = coin;

            // The for variable is shared by every closure, so a per-iteration copy is needed for
            // the last-coin check.
            int currentIndex = i;
            // Each coin takes delayPerPoint longer than the one before it, so coin 10 takes
            // 0.75+0.2=0.95s. With a shared delay, the last index therefore finishes last.
            boxed.DOPath(path, tweenDuration + i * delayPerPoint, PathType.CatmullRom).SetEase(ease).SetDelay(delay).OnComplete(() => {
                if (gameObject.activeSelf) {

                    if(playAudio) {
                        Audio.Instance.PlayFMOD("UI/CoinArrive");
                    }

                    FlipTargetScale();
                    Destroy(boxed.gameObject);
                }

                // The last coin's completion ends the effect, whether or not the object is still
                // active.
                if(currentIndex == amount - 1) {
                    ResetTargetScale();
                    PunchTarget();
                    onDone?.Invoke();
                }
            });
        }
    }

    private void PunchTarget() {
        if(TweenTarget != null) {
            // Resetting the scale and killing earlier tweens makes the punch start from scale 1
            // every time.
            TweenTarget.localScale = Vector3.one;
            TweenTarget.DOKill();
            TweenTarget.DOPunchScale(Vector3.one * 0.15f, 0.4f, 10, 1);
        }
    }

    private void FlipTargetScale() {
        if(TweenTarget != null) {
            // Alternates between 1.025 and 0.975 on each arrival, which makes the target pulse as
            // the coins land.
            flipScale = !flipScale;

            if (flipScale) {
                TweenTarget.localScale = Vector3.one * bigScale;
            } else {
                TweenTarget.localScale = Vector3.one * smallScale;
            }
        }
    }

    private void ResetTargetScale() {
        if(TweenTarget != null) {
            TweenTarget.localScale = Vector3.one;
        }
    }

    private void OnDisable() {
        // DOTween.Kill does not complete the tweens, so their OnComplete callbacks and onDone do
        // not run for an interrupted explosion.
        if (coins != null) {
            for (int i = 0; i < coins.Length; i++) {
                if (coins[i] != null) {
                    DOTween.Kill(coins[i]);
                    Destroy(coins[i].gameObject);
                }
            }
        }

        if(TweenTarget != null) {
            DOTween.Kill(TweenTarget);
        }
    }

    private void OnDestroy() {
        if (coins != null) {
            for (int i = 0; i < coins.Length; i++) {
                if (coins[i] != null) {
                    DOTween.Kill(coins[i]);
                    Destroy(coins[i].gameObject);
                }
            }
        }

        if(TweenTarget != null) {
            DOTween.Kill(TweenTarget);
        }
    }

    [ContextMenu("Explode 50")]
    void DebugExplode50() {
        // The context-menu test only acts in play mode.
        if(Application.isPlaying) {
            Explode(50, 0);
        }
    }
}
