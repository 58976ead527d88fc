using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

using Application = UnityEngine.Application;

using System.IO;

/// <summary>
/// Saves a watermarked screenshot and opens the Android share chooser with it and a message.
/// </summary>
public class DataSender : MonoBehaviour
{
    public Texture2D watermark;

    public delegate void ConfirmReturn(bool isSucceed);

    /// <summary>
    /// Holds the callback for one share. The first cancel or success event runs it and then clears
    /// it; a new share replaces it.
    /// </summary>
    protected ConfirmReturn _confirmReturn = null;

    private string _text = string.Empty;

    private bool isFaceBook;
    private bool isTwitter;
    private bool isScreenRendered = false;
    private RenderTexture rt;

    void Awake()
    {
    }

    public void ShareToTwitter(string text, ConfirmReturn confirmReturn = null)
    {
        _confirmReturn = confirmReturn;
        _text = text;
        StartCoroutine("SendTWMess");
    }

    /// <summary>
    /// Overwrites the same file each time and sends it as EXTRA_STREAM, with the text as both
    /// subject and body. The callback is not run here. The screen is read once the frame is drawn.
    /// </summary>
    IEnumerator SendTWMess()
    {
        yield return new WaitForEndOfFrame();
        Texture2D gScreen = GetScreenshot();
        byte[] _bytes = gScreen.EncodeToPNG();
        Destroy(gScreen);
        string fileName = ScreenShotName();

        File.WriteAllBytes(fileName, _bytes);

#if UNITY_ANDROID
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file:///" + fileName);

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), _text);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), _text);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("setType", "image/*");

        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "share via");
        currentActivity.Call("startActivity", jChooser);
#endif
    }

    void ShareCancelEvent()
    {
        if (_confirmReturn != null)
        {
            _confirmReturn(false);
            _confirmReturn = null;
        }
    }

    void ShareSucseesEvent(string type)
    {
        if (_confirmReturn != null)
        {
            _confirmReturn(true);
            _confirmReturn = null;
        }
    }

    public string ScreenShotName()
    {
        return Application.persistentDataPath + "/screen.png";
    }

    public Texture2D GetScreenshot()
    {
        // RGB24 has no alpha channel, so the blend below writes only colour.
        Texture2D screenImage = new Texture2D(Screen.width, Screen.height,TextureFormat.RGB24,false);

        screenImage.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        screenImage.Apply();

        Destroy(rt);

        if (watermark != null)
        {
            // Works on a copy so resizing leaves the watermark asset unchanged.
            Texture2D waterTexture = Instantiate(watermark);

            if (Screen.width > Screen.height)
            {
                // Fits the watermark to the screen, then shrinks it by 3.5 in landscape or 2.75 in
                // portrait. On 1920x1080 with 512x256: min(3.75, 4.22) = 3.75, giving 548x274.
                float mTargetWidthFactor = Mathf.Min((float)Screen.width / waterTexture.width, (float)Screen.height / waterTexture.height);
                TextureScale.Bilinear(waterTexture, (int)(waterTexture.width * mTargetWidthFactor / 3.5f), (int)(waterTexture.height * mTargetWidthFactor / 3.5f));
            }
            else
            {
                float mTargetWidthFactor = Mathf.Min((float)Screen.width / waterTexture.width, (float)Screen.height / waterTexture.height);
                TextureScale.Bilinear(waterTexture, (int)(waterTexture.width * mTargetWidthFactor / 2.75f), (int)(waterTexture.height * mTargetWidthFactor / 2.75f));
            }
            // Texture y runs upward. x hugs the right edge but never sits left of centre + 55; y
            // stays below the top edge. In the 1920x1080 example the watermark goes to (1372,
            // 806), the top-right corner.
            Vector2 watermarkPos = new Vector2(Mathf.Max(screenImage.width / 2f + 55, screenImage.width - waterTexture.width), Mathf.Min(1.1f * screenImage.height / 2f + waterTexture.height, screenImage.height - (waterTexture.height)));

            for (int i = 0; i < waterTexture.width; i++)
            {
                for (int j = 0; j < waterTexture.height; j++)
                {
                    Color waterPixel = waterTexture.GetPixel(i,j);
                    Color screenPixel = screenImage.GetPixel(i + (int)watermarkPos.x, j + (int)watermarkPos.y);

                    // Fully transparent pixels are skipped. Others blend at 85% of their alpha, so
                    // an opaque pixel becomes 0.85 watermark plus 0.15 screen.
                    if (waterPixel.a != 0)
                    {
                        waterPixel.a *= 0.85f;
                        waterPixel.r = waterPixel.r * waterPixel.a + screenPixel.r * (1 - waterPixel.a);
                        waterPixel.g = waterPixel.g * waterPixel.a + screenPixel.g * (1 - waterPixel.a);
                        waterPixel.b = waterPixel.b * waterPixel.a + screenPixel.b * (1 - waterPixel.a);
                        screenImage.SetPixel(i + (int)watermarkPos.x, j + (int)watermarkPos.y, waterPixel);
                    }
                }
            }
            screenImage.Apply();
            Destroy(waterTexture);
        }

        return screenImage;
    }
}
