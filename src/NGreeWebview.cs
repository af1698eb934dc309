/*
 * Fits a UniWebView into the screen area of this NGUI widget. Awake deactivates the web view
 * object. OnStart hides the back button and calls OpenWebView, which activates and configures the
 * view, subscribes the load and key handlers, sets insets through UpdateWebView and starts loading
 * Url. Update then keeps mBackButton visible only while CanGoBack is true. OnDestroy unsubscribes
 * both handlers before destroying the UniWebView component.
 */
using UnityEngine;

public class NGreeWebview : UIWidget
{
	private const int ANDROID_KEYCODE_BACK = 4;

	public string Url;
	public UniWebView uniWebViewObject;
	public GameObject mBackButton;

	protected override void Awake()
	{
		base.Awake();

		if (uniWebViewObject != null)
		{
			uniWebViewObject.gameObject.SetActive(false);
		}
	}
		
	protected override void OnStart()
	{
		base.OnStart();
		Debug.Log("NGreeWebview - OnStart");

		if (mBackButton != null)
			mBackButton.SetActive(false);

		OpenWebView();
	}

	public void OpenWebView()
	{
		if (uniWebViewObject != null)
		{
			Debug.Log("OpenWebView : " + Url);

			uniWebViewObject.gameObject.SetActive(true);
			uniWebViewObject.url = Url;
			uniWebViewObject.LoadWithOverviewMode(true);
			uniWebViewObject.SetUseWideViewPort(true);
			uniWebViewObject.zoomEnable = false;

			uniWebViewObject.OnLoadComplete += OnLoadComplete;
			uniWebViewObject.OnReceivedKeyCode += OnReceivedKeyCode;

			UpdateWebView();

			// With loadOnStart set, the component starts the load itself, so an explicit Load is
			// only issued otherwise.
			if (!uniWebViewObject.loadOnStart)
				uniWebViewObject.Load();
		}
	}

	void OnDestroy()
	{
		Debug.Log("OnDestroy - NGreeWebview");

		RemoveFromPanel();
		if (null != uniWebViewObject)
		{
			uniWebViewObject.OnReceivedKeyCode -= OnReceivedKeyCode;
			uniWebViewObject.OnLoadComplete -= OnLoadComplete;
			Destroy(uniWebViewObject);
		}
	}

	void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
	{
		if (success)
		{
			// The view becomes visible only after a successful load; a failure is just logged.
			webView.Show();
		}
		else
		{
			Debug.LogError("Something wrong in web view loading: " + errorMessage);
		}
	}

	public new void Update()
	{
		base.Update();
		if (mBackButton != null)
		{
			if (CanGoBack())
				mBackButton.SetActive(true);
			else
				mBackButton.SetActive(false);
		}
	}

	/// <summary>
	/// Turns the widget's screen rectangle into edge insets measured in NApplication.PhoneScreen
	/// pixels: each edge is taken as a fraction of Unity's Screen size and scaled to that size. For
	/// example, take Screen 1280x720, PhoneScreen 1920x1080 and a widget from (128,72) to
	/// (1152,648) measured from the top. That gives left 192, top 108, right 1920-1728=192 and
	/// bottom 1080-972=108.
	/// </summary>
	public void UpdateWebView()
	{
		if (this.gameObject.activeSelf && Application.isPlaying)
		{
			UICamera cam = UICamera.FindCameraForLayer(this.gameObject.layer);
			if (cam != null)
			{
				UnityEngine.Vector3[] corners = worldCorners;
				Vector3 BottomLeft = cam.cachedCamera.WorldToScreenPoint(corners[0]);
				BottomLeft.y = Screen.height - BottomLeft.y;
				Vector3 TopLeft = cam.cachedCamera.WorldToScreenPoint(corners[1]);
				TopLeft.y = Screen.height - TopLeft.y;
				Vector3 TopRight = cam.cachedCamera.WorldToScreenPoint(corners[2]);
				Vector2 Point = new Vector2(TopLeft.x, TopLeft.y);

				Vector2 PixelRatio = new Vector2(TopLeft.x / Screen.width, TopLeft.y / Screen.height);

				int width = (int)NApplication.PhoneScreen.x;
				int height = (int)NApplication.PhoneScreen.y;

				int left = Mathf.RoundToInt(PixelRatio.x * width);
				int top = Mathf.RoundToInt(PixelRatio.y * height);

				Vector2 CornerRatio = new Vector2(TopRight.x / Screen.width, BottomLeft.y / Screen.height);

				int right = Mathf.RoundToInt(CornerRatio.x * width);
				int bottom = Mathf.RoundToInt(CornerRatio.y * height);

				// Right and bottom insets are distances from the far edges, clamped to 0 when the
				// widget reaches past the screen.
				int screenRight = Mathf.RoundToInt(width - right);
				if (screenRight < 0)
					screenRight = 0;

				int screenBottom = Mathf.RoundToInt(height - bottom);
				if (screenBottom < 0)
					screenBottom = 0;

				if (uniWebViewObject != null)
				{
					UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
					if (null != insets)
					{
						insets.left = left;
						insets.top = top;
						insets.right = screenRight;
						insets.bottom = screenBottom;

						uniWebViewObject.insets = insets;
					}
				}
			}
		}
	}

	public void SetURL(string url, bool show = true)
	{
		// Only stores the string produced by VoxelBusters.Utility.URL; it is loaded the next time
		// OpenWebView runs.
		Url = new VoxelBusters.Utility.URL(url).URLString;
		Debug.Log("SetURL : " + Url);
	}

	public void Back()
	{
		if (uniWebViewObject != null)
		{
			uniWebViewObject.GoBack();
		}
	}

	public void SetVisibility(bool value)
	{
		if (uniWebViewObject != null)
		{
			if (value)
			{
				uniWebViewObject.Show();
			}
			else
			{
				uniWebViewObject.Hide();
			}
		}
	}

	public bool CanGoBack()
	{
		if (uniWebViewObject != null)
		{
			return uniWebViewObject.CanGoBack();
		}
		return false;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// The native view is hidden while the app is paused. On resume it stays hidden while an
		// NMessageBoxAppQuit instance exists.
		if (pauseStatus)
		{
			if (uniWebViewObject != null)
			{
				uniWebViewObject.Hide();
			}
		}
		else
		{
			// NMessageBox가 존재할때까지 대기( 어플 실행때 에러메시지がある場合 ) --
			if (null == NMessageBoxAppQuit.sm_Instance)
			{
				if (uniWebViewObject != null)
				{
					uniWebViewObject.Show();
				}
			}
		}
	}

	public void OnReceivedKeyCode(UniWebView webView, int keyCode)
	{
		Debug.LogFormat("OnReceivedKeyCode - {0}", keyCode);
		// ANDROID_KEYCODE_BACK only acts once the page history is exhausted, closing the dialog
		// through NManagerBase; while history remains, this handler does nothing.
		if (keyCode == ANDROID_KEYCODE_BACK)
		{
			// Allow exit unityWebView only when cannot go back.
			if (!CanGoBack() && NManagerBase.sm_BaseInstance != null)
			{
				NManagerBase.sm_BaseInstance.PopDialog();
			}
		}
	}
}
