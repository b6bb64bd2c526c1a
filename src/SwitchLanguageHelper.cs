/*
 * Returns the cached language; the Unknown default becomes English on first read, while a value
 * assigned earlier to the public field is kept.
 */
using UnityEngine;

public static class SwitchLanguageHelper {
    public static SystemLanguage cachedSwitchSystemLanguage = SystemLanguage.Unknown;

    public static SystemLanguage GetSwitchSystemLanguage() {
        if (cachedSwitchSystemLanguage == SystemLanguage.Unknown)
            cachedSwitchSystemLanguage = SystemLanguage.English;

        return cachedSwitchSystemLanguage;
    }

}
