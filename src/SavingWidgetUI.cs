/*
 * Briefly flashes a saving notice each time save data is written, on platforms that ask for the
 * warning. Each write restarts FlashTextRoutine. The routine shows the container and toggles the
 * text between its initial colour and flashColor every flashDuration until visibleDuration has
 * passed, then restores the colour and hides the container.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SavingWidgetUI : GuiState
{
    [SerializeField]
    private GameObject container;

    [SerializeField]
    private Text savingText;

    private Color initialColor;

    [SerializeField]
    private float flashDuration = 0.2f;

    [SerializeField]
    private float visibleDuration = 1f;

    [SerializeField]
    private Color flashColor = Color.red;

    protected override void OnInitialize()
    {
        initialColor = savingText.color;
        container.gameObject.SetActive(false);
        if (PlatformDependent.ShowSaveWriteWarning)
        {
            PlayerData.OnWritingSave += OnWritingSave;
        }
    }

    private void OnDestroy()
    {
        PlayerData.OnWritingSave -= OnWritingSave;
    }

    private void OnWritingSave()
    {
        // Stopping first restarts the flash from the beginning when saves come in quick
        // succession.
        StopAllCoroutines();
        StartCoroutine(FlashTextRoutine());
    }

    private IEnumerator FlashTextRoutine()
    {
        container.gameObject.SetActive(true);

        float t = 0f;
        while(t < visibleDuration)
        {
            yield return new WaitForSeconds(flashDuration);
            t += flashDuration;
            // With 0.2 s steps and 1 s visible, this toggles about five times; the colour is reset
            // afterwards in case it ends on flashColor.
            savingText.color = (savingText.color == initialColor) ? flashColor : initialColor;
        }

        savingText.color = initialColor;
        container.gameObject.SetActive(false);
    }
}
