/*
 * Decides when to offer a rating popup and handles its buttons. A stored counter rises by one per
 * ShouldShowRating call; at 15 it offers the popup and resets to 0. Rate and Never set a flag that
 * stops all later offers. ShowRating keeps the callback that the buttons call with true once the
 * popup is done.
 */
using UnityEngine;
using System.Collections;
using System;

public class RatingManager : MonoBehaviour
{

    public GameObject ratingPopup;
    public GameObject ratingThanks;
    Action<bool> ratingFinished;
    const int RATING_COUNT = 15;
    const string SHOW_KEY = "showRatingKey";
    const string RATING_COUNT_KEY = "ratingCountKey";

    public bool ShouldShowRating()
    {
        if (PlayerPrefs.GetInt(SHOW_KEY, 0) == 1)
            return false;

        // With no stored count the default 10 makes the first offer come on the fifth call; later
        // offers come every fifteenth call.
        int curRatingCount = PlayerPrefs.GetInt(RATING_COUNT_KEY, 10);
        curRatingCount++;
        bool showNow = false;
        if (curRatingCount >= RATING_COUNT)
        {
            showNow = true;
            curRatingCount = 0;
        }

        PlayerPrefs.SetInt(RATING_COUNT_KEY, curRatingCount);

        return showNow;
    }

    public void ShowRating(Action<bool> callback)
    {
        ratingFinished = callback;
        ratingPopup.SetActive(true);
    }

    public void Rate()
    {
        ratingPopup.SetActive(false);
        EtceteraAndroid.openReviewPageInPlayStore(SMFBuildSettings.amazon);
        StartCoroutine(ThankYouSequence());
        // Rate calls the callback only at the end of the thank-you sequence, about 3.3 s later.
        PlayerPrefs.SetInt(SHOW_KEY, 1);
    }



    public void Later()
    {
        ratingFinished(true);
        ratingPopup.SetActive(false);
    }

    public void Never()
    {
        ratingFinished(true);
        ratingPopup.SetActive(false);
        PlayerPrefs.SetInt(SHOW_KEY, 1);
    }

    IEnumerator ThankYouSequence()
    {
        ratingThanks.SetActive(true);
        yield return new WaitForSeconds(3.0f);
        ratingThanks.GetComponent<TweenScale>().Play();
        yield return new WaitForSeconds(0.3f);
        ratingFinished(true);
    }

}
