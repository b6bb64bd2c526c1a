/*
 * Looks up localized display names for controller buttons. A static table holds controller types
 * keyed by hardware GUID; each lists button names with nine translations in a fixed language
 * order. GetButtonTranslation matches the GUID and the button name, then indexes the translations
 * through LanguageToIndex for the current language. If nothing matches, the button name is
 * returned unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalizedControllerHelper {
    /// <summary>
    /// The first two entries are built inline with different button sets; the last three share the
    /// layout from CreateFullController. The Stick X and Stick Y entries display the same text.
    /// </summary>
    private static LocalizedControllerData[] Controllers = new LocalizedControllerData[] {
        new LocalizedControllerData("3eb01142-da0e-4a86-8ae8-a15c2b1f2a04")
            .AddButtonWithLocalizations("Down Button", "Down Button", "bouton Bas", "botón abajo", "Abwärts-Knopf", "pulsante Giù", "omlaagknop", "botão para baixo", "кнопка Вниз", "下ボタン")
            .AddButtonWithLocalizations("Right Button", "Right Button", "bouton Droite", "botón derecha", "Rechts-Knopf", "pulsante Destra", "rechtsknop", "botão para a direita", "кнопка Вправо", "右ボタン")
            .AddButtonWithLocalizations("Stick X", "Stick", "stick", "palanca", "Stick", "stick", "stick", "manípulo", "мини-джойстик", "스틱")
            .AddButtonWithLocalizations("Stick Y", "Stick", "stick", "palanca", "Stick", "stick", "stick", "manípulo", "мини-джойстик", "스틱")
            .AddButtonWithLocalizations("SL", "SL", "SL", "SL", "SL", "SL", "SL", "SL", "SL", "SL")
            .AddButtonWithLocalizations("SR", "SR", "SR", "SR", "SR", "SR", "SR", "SR", "SR", "SR")
            .AddButtonWithLocalizations("Minus", "− Button", "bouton −", "botón −", "Minus-Knopf", "pulsante −", "minknop", "botão −", "кнопка −", "- 버튼"),
        new LocalizedControllerData("605dc720-1b38-473d-a459-67d5857aa6ea")
            .AddButtonWithLocalizations("A", "A", "A", "A", "A", "A", "A", "A", "A", "A")
            .AddButtonWithLocalizations("X", "X", "X", "X", "X", "X", "X", "X", "X", "X")
            .AddButtonWithLocalizations("Stick X", "Stick", "stick", "palanca", "Stick", "stick", "stick", "manípulo", "мини-джойстик", "스틱")
            .AddButtonWithLocalizations("Stick Y", "Stick", "stick", "palanca", "Stick", "stick", "stick", "manípulo", "мини-джойстик", "스틱")
            .AddButtonWithLocalizations("SL", "SL", "SL", "SL", "SL", "SL", "SL", "SL", "SL", "SL")
            .AddButtonWithLocalizations("SR", "SR", "SR", "SR", "SR", "SR", "SR", "SR", "SR", "SR")
            .AddButtonWithLocalizations("Plus", "+ Button", "bouton +", "botón +", "Plus-Knopf", "pulsante +", "plusknop", "botão +", "кнопка +", "+ 버튼"),
        CreateFullController("521b808c-0248-4526-bc10-f1d16ee76bf1"),
        CreateFullController("1fbdd13b-0795-4173-8a95-a2a75de9d204"),
        CreateFullController("7bf3154b-9db8-4d52-950f-cd0eed8a5819")
    };

    /// <summary>
    /// Builds an entry with the same ten buttons for whichever GUID is given.
    /// </summary>
    private static LocalizedControllerData CreateFullController(string hardwareTypeGuid) {
        return new LocalizedControllerData(hardwareTypeGuid)
            .AddButtonWithLocalizations("A", "A", "A", "A", "A", "A", "A", "A", "A", "A")
            .AddButtonWithLocalizations("X", "X", "X", "X", "X", "X", "X", "X", "X", "X")
            .AddButtonWithLocalizations("Left Stick X", "Left Stick", "stick gauche", "palanca izquierda", "linker Stick", "stick sinistro", "linkerstick", "manípulo esquerdo", "евый мини-джойстик", "L 스틱")
            .AddButtonWithLocalizations("Left Stick Y", "Left Stick", "stick gauche", "palanca izquierda", "linker Stick", "stick sinistro", "linkerstick", "manípulo esquerdo", "евый мини-джойстик", "L 스틱")
            .AddButtonWithLocalizations("Right Stick X", "Right Stick", "stick droit", "palanca derecha", "rechter Stick", "stick destro", "rechterstick", "manípulo direito", "правый мини-джойстик", "R 스틱")
            .AddButtonWithLocalizations("Right Stick Y", "Right Stick", "stick droit", "palanca derecha", "rechter Stick", "stick destro", "rechterstick", "manípulo direito", "правый мини-джойстик", "R 스틱")
            .AddButtonWithLocalizations("ZL", "ZL", "ZL", "ZL", "ZL", "ZL", "ZL", "ZL", "ZL", "ZL")
            .AddButtonWithLocalizations("ZR", "ZR", "ZR", "ZR", "ZR", "ZR", "ZR", "ZR", "ZR", "ZR")
            .AddButtonWithLocalizations("Minus", "− Button", "bouton −", "botón −", "Minus-Knopf", "pulsante −", "minknop", "botão −", "кнопка −", "- 버튼")
            .AddButtonWithLocalizations("Plus", "+ Button", "bouton +", "botón +", "Plus-Knopf", "pulsante +", "plusknop", "botão +", "кнопка +", "+ 버튼");
    }

    /// <summary>
    /// Linear search over every controller and button. Example: French maps to index 1, so "Down
    /// Button" on the first entry returns "bouton Bas". A matching GUID with no matching button
    /// keeps searching the remaining controllers before falling back.
    /// </summary>
    public static string GetButtonTranslation(Guid guid, string button) {
        foreach (var controller in Controllers) {
            if (guid != controller.HardwareTypeGuid)
                continue;

            foreach (var buttonData in controller.TranslatedButtons) {
                if (buttonData.ButtonName == button)
                    return buttonData.Translations[LanguageToIndex( Localization.Instance.CurrentLanguage )];
            }
        }
        return button;
    }

    /// <summary>
    /// These indices must match the argument order of AddButtonWithLocalizations.
    /// </summary>
    private static int LanguageToIndex(SystemLanguage language) {
        switch (language) {
            case SystemLanguage.English:
                return 0;
            case SystemLanguage.French:
                return 1;
            case SystemLanguage.Spanish:
                return 2;
            case SystemLanguage.German:
                return 3;
            case SystemLanguage.Italian:
                return 4;
            case SystemLanguage.Dutch:
                return 5;
            case SystemLanguage.Portuguese:
                return 6;
            case SystemLanguage.Russian:
                return 7;
            case SystemLanguage.Japanese:
                return 8;
            // Any language not listed here uses English.
            default:
                return 0;
        }
    }
}

public class LocalizedControllerData {
    public Guid HardwareTypeGuid;
    public List<LocalizedButtonData> TranslatedButtons = new List<LocalizedButtonData>();

    /// <summary>
    /// new Guid throws FormatException for a malformed string, which would make the static table
    /// fail to initialize.
    /// </summary>
    public LocalizedControllerData(string hardwareTypeGuid) {
        HardwareTypeGuid = new Guid( hardwareTypeGuid );
    }
}

public static class LocalizedControllerDataExtension {
    /// <summary>
    /// Appends translations in index order (English 0 through the ninth slot at 8) and returns the
    /// same instance so calls can be chained.
    /// </summary>
    public static LocalizedControllerData AddButtonWithLocalizations(this LocalizedControllerData data, string buttonName, string english, string french, string spanish, string german, string italian, string dutch, string portuguese, string russian, string japanese) {
        var buttonData = new LocalizedButtonData( buttonName );
        buttonData.Translations.Add( english );
        buttonData.Translations.Add( french );
        buttonData.Translations.Add( spanish );
        buttonData.Translations.Add( german );
        buttonData.Translations.Add( italian );
        buttonData.Translations.Add( dutch );
        buttonData.Translations.Add( portuguese );
        buttonData.Translations.Add( russian );
        buttonData.Translations.Add( japanese );
        data.TranslatedButtons.Add( buttonData );
        return data;
    }
}

public class LocalizedButtonData {
    public string ButtonName;
    /// <summary>
    /// Indexed by the result of LanguageToIndex.
    /// </summary>
    public List<string> Translations = new List<string>();

    public LocalizedButtonData(string ButtonName) {
        this.ButtonName = ButtonName;
    }
}
