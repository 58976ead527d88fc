using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
public class CHipDataSender : MonoBehaviour
{
    private string _text = string.Empty;

    private float timeToConfirmLike = 7f;
    private float timeToConfirmShare = 4.5f;


    public delegate void ConfirmReturn(bool isSucceed);

    public Texture2D watermark;

    public RenderTexture lastPreMakeRenderTex;

    protected ConfirmReturn _confirmReturn;

    private Camera _camera;

    [SerializeField] private RenderTexture renderTexure;

    [SerializeField] private Texture2D screenShot;

    private Button faceBookLikeBtn;


    private bool isStartLike;
    private bool isStartShare;
    private bool isShareCheck;

    private DateTime dt;
    void Awake()
    {
        _camera = GetComponent<Camera>();
    }

	void Start ()
	{
        if (renderTexure == null)
            renderTexure = new RenderTexture(Screen.width, Screen.height, 24);

        if (screenShot == null)
            screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
	}

	// New function to set Text and Image ()
	public void ShareToTwitter(string text, ConfirmReturn confirmReturn = null, bool newScreenTex = false)
	{
		dt = DateTime.Now;

        _confirmReturn = confirmReturn;

        _text = text;
        SendTWMess(newScreenTex);
        isStartShare = true;
        isShareCheck = true;
    }


    public void PreMakeScreenShoot(bool newRenderTex = false)
    {
        if (newRenderTex)
        {
            if (renderTexure != null)
                Destroy(renderTexure);

            renderTexure = new RenderTexture(Screen.width, Screen.height, 24);
        }
        else
        {
            if (renderTexure == null)
                renderTexure = new RenderTexture(Screen.width, Screen.height, 24);
        }

        _camera.targetTexture = renderTexure;
        _camera.Render();
        _camera.targetTexture = null;

        lastPreMakeRenderTex = renderTexure;
    }

	private void RateTheGame(string androidId, string iosID)
	{
		#if UNITY_ANDROID
		AndroidJavaClass jc = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("parse", "market://details?id="+androidId);
		AndroidJavaClass jc1 = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
		intent.Call<AndroidJavaObject>("setAction", jc1.GetStatic<string>("ACTION_VIEW")); // use setAction
		intent.Call<AndroidJavaObject>("setData", jo); // use setData
		
		AndroidJavaClass jc2 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo2 = jc2.GetStatic<AndroidJavaObject>("currentActivity");
		jo2.Call("startActivity", intent);
		#elif UNITY_IPHONE || UNITY_IOS
		Application.OpenURL("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id="+iosID+"&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software");
		#endif
    }

    public void FaceBookLikePage(Button faceBookLikeBtn)
    {
        this.faceBookLikeBtn = faceBookLikeBtn;
            dt = DateTime.Now;

#if UNITY_ANDROID
            {
                AndroidJavaClass jc = new AndroidJavaClass("android.net.Uri");
                AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("parse", "https://www.facebook.com/examplegamestudio");

                AndroidJavaClass jc1 = new AndroidJavaClass("android.content.Intent");
                AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
                intent.Call<AndroidJavaObject>("setAction", jc1.GetStatic<string>("ACTION_VIEW")); // use setAction
                intent.Call<AndroidJavaObject>("setData", jo); // use setData


                AndroidJavaClass jc2 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo2 = jc2.GetStatic<AndroidJavaObject>("currentActivity");
                jo2.Call("startActivity", intent);
            }
#else
       Application.OpenURL("https://www.facebook.com/examplegamestudio");
#endif
        isStartLike = true;
        isShareCheck = true;
    }


    //get  focus information
    void OnApplicationPause(bool focusStatus)
    {
        TimeSpan span2 = DateTime.Now - dt;

        if (isShareCheck)
        {
            if (!focusStatus && (span2.TotalSeconds > 0.1f))
            {
                if (isStartLike)
                {
                    if (span2.TotalSeconds >= timeToConfirmLike)
                    {
                        isStartLike = false;
                        SPlayerPrefs.SetInt("FaceBookLiked", 1);
                        if (faceBookLikeBtn != null)
                            faceBookLikeBtn.gameObject.SetActive(false);
                        Debug.Log("added for like");
                    }
                    else
                    {
                        isStartLike = false;
                        Debug.Log("NOT added for like. NO LIKE");
                    }
                    isShareCheck = false;
                }

                if (isStartShare)
                {
                    if (span2.TotalSeconds >= timeToConfirmShare)
                    {
                        if (_confirmReturn != null)
                            _confirmReturn(true);

                        isStartShare = false;
                        Debug.Log("SHARE GOOD");
                    }
                    else
                    {
                        if (_confirmReturn != null)
                            _confirmReturn(false);

                        isStartShare = false;
                        Debug.Log("SHARE BAAD");
                    }
                    isShareCheck = false;
                }
            }
        }
    }

    private void SendTWMess(bool newScreenTex)
    {
        Texture2D SS = GetScreenshot(newScreenTex);

        lastPreMakeRenderTex = null;

        byte[] array = SS.EncodeToPNG();

        string screenShotStoragePath = ScreenShotName();
        File.WriteAllBytes(screenShotStoragePath, array);

#if UNITY_ANDROID
        AndroidJavaClass jc = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("parse", "file:///" + screenShotStoragePath);

        AndroidJavaClass jc1 = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
        intent.Call<AndroidJavaObject>("setAction", jc1.GetStatic<string>("ACTION_SEND")); // use setAction
        intent.Call<AndroidJavaObject>("putExtra", jc1.GetStatic<string>("EXTRA_SUBJECT"), _text);
        intent.Call<AndroidJavaObject>("putExtra", jc1.GetStatic<string>("EXTRA_TEXT"), _text);
        intent.Call<AndroidJavaObject>("putExtra", jc1.GetStatic<string>("EXTRA_STREAM"), jo);
        intent.Call<AndroidJavaObject>("setType", "image/*");
                
        AndroidJavaClass jc2 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo2 = jc2.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject chooser = jc1.CallStatic<AndroidJavaObject>("createChooser", intent, "share via");
        jo2.Call("startActivity", chooser);
#endif
    }

    private void ShareCancelEvent()
    {
        if (_confirmReturn != null)
        {
            _confirmReturn(false);
            _confirmReturn = null;
        }
    }

    private void ShareSucseesEvent()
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

    public Texture2D GetScreenshot(bool newScreenTex)
    {
        RenderTexture.active = renderTexure;

        if (newScreenTex)
        {
            if (screenShot != null)
                Destroy(screenShot);

            screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        }
        
        if (screenShot == null)
            screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        screenShot.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        screenShot.Apply();
        Camera.main.targetTexture = null;
        RenderTexture.active = null;

        //set logo or SMTH
        if (watermark != null)
        {
            Texture2D watermarkSc = Instantiate(watermark);
            if (Screen.width > Screen.height)
            {
                float scale4mQuad = (float)Screen.width / watermarkSc.width;
                scale4mQuad = Mathf.Min(scale4mQuad, (float)Screen.height / watermarkSc.height);
                TextureScale.Bilinear(watermarkSc, (int)((watermarkSc.width * scale4mQuad)/3.5f), (int)((watermarkSc.height * scale4mQuad) / 3.5f));
            }
            else
            {
                float scale4mQuad = (float)Screen.width / watermarkSc.width;
                scale4mQuad = Mathf.Min(scale4mQuad, (float)Screen.height / watermarkSc.height);
                TextureScale.Bilinear(watermarkSc, (int)((watermarkSc.width * scale4mQuad) / 2.75f), (int)((watermarkSc.height * scale4mQuad) / 2.75f));
            }

            Vector2 startPos = new Vector2(Mathf.Max(screenShot.width / 2f + 55f, screenShot.width - watermarkSc.width), Mathf.Min(1.1f * screenShot.height / 2f + watermarkSc.height, screenShot.height - watermarkSc.height));

            for (int i = 0; i < watermarkSc.width; i++)
            {
                for (int j = 0; j < watermarkSc.height; j++)
                {
                    Color logoPixel = watermarkSc.GetPixel(i, j);
                    Color imagePixel = screenShot.GetPixel(i + (int)startPos.x, j + (int)startPos.y);
                    if (logoPixel.a != 0)
                    {
                        logoPixel.a *= 0.85f;
                        logoPixel.r = logoPixel.r * logoPixel.a + imagePixel.r * (1 - logoPixel.a);
                        logoPixel.g = logoPixel.g * logoPixel.a + imagePixel.g * (1 - logoPixel.a);
                        logoPixel.b = logoPixel.b * logoPixel.a + imagePixel.b * (1 - logoPixel.a);
                        screenShot.SetPixel((int)startPos.x + i, (int)startPos.y + j, logoPixel);
                    }
                }
            }
            screenShot.Apply();
            Destroy(watermarkSc);
        }

        return screenShot;
    }
}
