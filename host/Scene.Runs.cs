using UnityEngine;
using UnityEngine.UI;
using static Host.SceneTools;

namespace Host
{
    public static partial class Scene
    {
        // The driving hints (beside ControlUI, whose buttons they light up) and the first-run
        // introduction: the menu car held in the air above the menu point, watched by its camera.
        static partial void BuildRuns(Transform root, Transform canvas)
        {
            GameObject hint = Make("hint", Make("Tutorial", canvas, typeof(RectTransform), typeof(Tutorial)).transform, typeof(RectTransform));
            hint.SetActive(false);
            Ui<Text>("hintText", hint.transform);

            Introduction introduction = Make<Introduction>("Introduction", root);
            Transform spawn = Make("carSpawnTransform", introduction.transform).transform;
            spawn.position = new Vector3(0f, 20f, -40f);
            Transform cam = Make("FallingCam", introduction.transform, typeof(FallingCam)).transform;
            cam.position = new Vector3(0f, 15f, -55f);

            // The debrief's coin balance, into which collected coins burst from a hidden template.
            Transform briefing = canvas.Find("TimedBriefingUI");
            UICoinsExplosion burst = Ui<UICoinsExplosion>("coinsExplosion", briefing);
            burst.TweenTarget = Ui<Text>("coinAmountLabel", briefing).rectTransform;
            Ui<Image>("templateCoin", burst.transform).gameObject.SetActive(false);
        }
    }
}
