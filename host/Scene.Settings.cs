using UnityEngine;
using UnityEngine.UI;
using static Host.SceneTools;

namespace Host
{
    public static partial class Scene
    {
        // The cheat rows sit in the list container so they hide with it; the no-highscores note and
        // the saving widget get their visible texts.
        static partial void BuildSettings(Transform root, Transform canvas)
        {
            Transform cheats = canvas.Find("CheatUI");
            Transform list = Make("cheatListContainer", cheats, typeof(RectTransform)).transform;
            Ui<Text>("activeMark", Ui<CodeItemUI>("codeItemTemplate", list).transform).text = "ON";
            Ui<Text>("text", Make("noHighscoresInfo", cheats, typeof(RectTransform)).transform).text = "No highscores while cheats are on";

            Transform saving = canvas.Find("SavingWidgetUI");
            Ui<Text>("savingText", Make("container", saving, typeof(RectTransform)).transform).text = "Saving...";
        }
    }
}
