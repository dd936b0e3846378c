/*
 * Shows the wheel's cooldown as HH:MM:SS on this object's Text and keeps the wheel button disabled
 * until the cooldown runs out, then enables the button and starts a looping scale pulse. SetTime
 * saves each cooldown's start as comma-separated local date-time fields in ObscuredPrefs,
 * CandyWheelScript calls it after each reward, and GetRemainingTime turns the saved start into
 * seconds left.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CandyWheelTimerScript : SingletonBehaviour<CandyWheelTimerScript> {
    [SerializeField]
    private Button wheelButton = null;

    private double remainingTime;
    private Text timerText;

    void Start() {
        // Below level 8 the button group is hidden, though the timer is still read.
        if(UserSettings.instance.GetActiveLevel() < 8) {
            transform.parent.gameObject.SetActive(false);
        }
        timerText = GetComponent<Text>();

        remainingTime = GetRemainingTime();
    }


    void Update() {
        if (remainingTime > 0) {
            TimeSpan t = TimeSpan.FromSeconds(remainingTime);
            timerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours,
                                                        t.Minutes,
                                                        t.Seconds);
            wheelButton.interactable = false;

            remainingTime -= Time.deltaTime;

            // Stops the pulse while the countdown runs.
            if(LeanTween.isTweening(wheelButton.gameObject)) {
                LeanTween.cancel(wheelButton.gameObject);
            }
        } else if(!LeanTween.isTweening(wheelButton.gameObject)) { 
            timerText.text = string.Empty;
            wheelButton.interactable = true;

            AnimateButton();
        }
    }

    void AnimateButton() {
        LeanTween.scale(wheelButton.gameObject, new Vector2(1.03f, 1.03f), 1f).setEaseInOutCubic().setLoopPingPong();
    }

    double GetRemainingTime() {
        // The remote value times 60 gives the cooldown in the seconds that AddSeconds expects.
        ObscuredFloat activationTimer = FirebaseController.instance.GetCandyWheelActivationTimer() * 60;
        string strStartTime = ObscuredPrefs.GetString("candy_wheel_timer_start_time", string.Empty);
        if (strStartTime != string.Empty) {
            string[] strValues = strStartTime.Split(new string[] { "," }, StringSplitOptions.None);
            DateTime startTime = new DateTime(int.Parse(strValues[0]), int.Parse(strValues[1]), int.Parse(strValues[2]),
                                            int.Parse(strValues[3]), int.Parse(strValues[4]), int.Parse(strValues[5]));

            // Example: start 10:00:00, cooldown 1800 seconds, now 10:20:00, leaves 600; a past end
            // time gives a negative result, which Update treats as ready.
            TimeSpan diff = startTime.AddSeconds(activationTimer).Subtract(DateTime.Now);
            return diff.TotalSeconds;
        } else {
            // With no saved start, the wheel counts as ready.
            return -1f;
        }
    }

    public void SetTime() {
        DateTime time = DateTime.Now;
        string strTime = time.Year + "," + time.Month + "," + time.Day + "," + time.Hour
                        + "," + time.Minute + "," + time.Second;
        ObscuredPrefs.SetString("candy_wheel_timer_start_time", strTime);

        // Recomputing here restarts the countdown at once.
        remainingTime = GetRemainingTime();
    }
}
