/*
 * Cycles through the child objects of slidesContainer as a carousel, showing one at a time. Slides
 * advance on their own every slideTime seconds. The next and previous buttons, or left/right axis
 * events, step them by hand and restart the timer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MultiplayerSetupControllerWindow : MonoBehaviour
{
    // UI
    [SerializeField]
    private Transform slidesContainer;

    [SerializeField]
    private float slideTime = 3f;

    [SerializeField]
    private Button nextButton;

    [SerializeField]
    private Button previousButton;

    private List<GameObject> slideItems = new List<GameObject>();
    private int activeItemIndex;
    private float timer;

    private void Awake()
    {
        // Every child starts hidden and only index 0 is shown; the container needs at least one
        // child or the indexing below throws.
        foreach (Transform child in slidesContainer)
        {
            child.gameObject.SetActive(false);
            slideItems.Add(child.gameObject);
        }
		
        slideItems[activeItemIndex].SetActive(true);

        nextButton.onClick.AddListener(OnNextClicked);
        previousButton.onClick.AddListener(OnPreviousClicked);
    }

    private void OnEnable()
    {
        // Subscribed only while this object is enabled, so axis events page the slides only then;
        // directions other than left and right are ignored.
        DetectInput.OnAxisEventSent += OnAxisEventDataSent;
    }

    private void OnDisable()
    {
        DetectInput.OnAxisEventSent -= OnAxisEventDataSent;
    }

    private void OnAxisEventDataSent(AxisEventData eventData)
    {
        switch (eventData.moveDir)
        {
            case MoveDirection.Left:
                OnPreviousClicked();
                break;
            case MoveDirection.Right:
                OnNextClicked();
                break;
        }
    }

    private void OnNextClicked()
    {
        // Resetting the timer gives a full slideTime after a manual step before the next automatic
        // one.
        timer = 0f;
        ShowNextSlide(1);
    }

    private void OnPreviousClicked()
    {
        timer = 0f;
        ShowNextSlide(-1);
    }

    private void Update()
    {
        timer += Time.deltaTime;

        if(timer > slideTime)
        {
            ShowNextSlide(1);
            timer = 0f;
        }
    }

    private void ShowNextSlide(int delta)
    {
        slideItems[activeItemIndex].SetActive(false);

        activeItemIndex += delta;
        // Wraps in both directions; with four slides, 3 + 1 becomes 0 and 0 - 1 becomes 3.
        if(activeItemIndex >= slideItems.Count)
        {
            activeItemIndex = 0;
        }
        else if(activeItemIndex < 0)
        {
            activeItemIndex = slideItems.Count-1;
        }

        slideItems[activeItemIndex].SetActive(true);
    }

}
