/*
 * Runs a splash sequence from one timer: the image fades from black to white, stays, then fades
 * back to black. After the publisher image the developer image goes through the same steps; after
 * the last image the MainMenu scene loads. The stage flags appearingImg, stayingImg and
 * disappearingImg hand over in turn, and each handover sets currentTime back to 0. The stage flags
 * start false unless set in the inspector, so nothing fades until one of them is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class splash : MonoBehaviour
{
    public float currentTime;
    public float maxTimeToAppear;
    public float maxTimeToDisAppear;
    public float maxTimeToStay;

    public bool appearingImg = false;
    public bool disappearingImg = false;
    public bool stayingImg = false;
    public bool changeScreen = false;
    public bool hasPublisher = false;

    public Image PublisherSplashImg;
    public Image DeveloperSplashImg;

    private Image currentSplashImg;
    private bool secondSplash = false;

    void Start()
    {
        // Starts with the publisher image when there is one, and otherwise goes straight to the
        // developer image.
        currentSplashImg = hasPublisher ? PublisherSplashImg : DeveloperSplashImg;
        currentSplashImg.color = Color.black;
    }

    void Update()
    {
        currentTime += Time.deltaTime;

        if (appearingImg)
        {
            if (currentTime <= maxTimeToAppear)
            {
                // Color.Lerp clamps t, so with currentTime * 2 the image is white at 0.5 s; at
                // 0.25 s it is mid grey.
                currentSplashImg.color = Color.Lerp(Color.black, Color.white, currentTime * 2);
            }
            else
            {
                appearingImg = false;
                stayingImg = true;
                currentTime = 0;
            }
        }

        // The stay is timed from the reset at the end of the fade-in.
        if (currentTime >= maxTimeToStay && stayingImg)
        {
            stayingImg = false;
            disappearingImg = true;
            currentTime = 0;
        }

        if (disappearingImg)
        {
            // The fade-out lasts maxTimeToDisAppear, but reaches full black at 1 s.
            if (currentTime <= maxTimeToDisAppear)
            {
                currentSplashImg.color = Color.Lerp(Color.white, Color.black, currentTime);
            }
            else
            {
                if (secondSplash || !hasPublisher)
                {
                    // changeScreen stays set, so the scene load below is reached on every later
                    // frame this object still exists.
                    changeScreen = true;
                }
                else
                {
                    secondSplash = true;

                    disappearingImg = false;
                    appearingImg = true;
                    currentTime = 0;

                    // Activates the developer image, which may start hidden while the publisher
                    // image shows.
                    DeveloperSplashImg.gameObject.SetActive(true);
                    currentSplashImg = DeveloperSplashImg;
                    currentSplashImg.color = Color.black;
                }
            }
        }

        if (changeScreen)
        {
            SceneManager.LoadScene("MainMenu");
        }
    }
}
