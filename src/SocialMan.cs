/*
 * Signs the local user into the platform social service one second after Start and reports high
 * scores to a leaderboard. The results of authentication and of score submission are only logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

public class SocialMan : MonoBehaviour
{
    public string IOSLeaderBoardID;
    public string AndroidLeaderBoardID;

    private static Action<bool> gw;
    void Start()
    {
        StartCoroutine(DelayedAuth());
    }

    IEnumerator DelayedAuth()
    {
        // The one-second wait keeps sign-in off the first frame; any exception thrown by
        // Authenticate is caught and only its stack trace is logged.
        yield return new WaitForSeconds(1);

        try
        {
            Social.localUser.Authenticate(ProcessAuthentication);
        }
        catch (Exception e)
        {
            Debug.Log("SocialMan crashed due to Auth issues. Error : "+e.StackTrace);
        }
    }

    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("SocialMan Authenticated for " + Social.localUser.userName);
        }
        else
            Debug.Log("SocialMan Failed to authenticate");
    }

    void ProcessLoadedAchievements(IAchievement[] achievements)
    {

    }

    public void UploadHighScore(long highScore)
    {
        // Reports to the Android leaderboard id; the callback's bool only tells whether the
        // service accepted the score.
        Social.ReportScore(highScore, AndroidLeaderBoardID, (bool result) => {
            if (result)
            {
                Debug.Log("Score submission successful");
            }
            else
            {
                Debug.Log("Score submission failed");
            }
        });
    }
}
