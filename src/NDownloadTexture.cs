using UnityEngine;
using VoxelBusters.Utility;

/// <summary>
/// NDownloadTexture.cs
/// 웹주소에 있는 이미지 파일을 UITexture에 설정하여 준다.
/// </summary>
[RequireComponent(typeof(UITexture))]
public class NDownloadTexture : MonoBehaviour
{
	#region Fields

	[SerializeField]	private string 	m_URLString = string.Empty;

	#endregion


	#region Properties

	public string URLString
	{
		// Every assignment starts a new download, even when the value has not changed.
		set 
		{
			m_URLString = value;
			StartDownload();
		}
		get { return m_URLString; }
	}

	#endregion


	#region Actors

	/// <summary>
	/// Starts the downloading and apply it to the texture material RGB channel
	/// </summary>
	[SerializeField]
	public void StartDownload()
	{
		Debug.Log("NDownloadTexture - StartDownload");

		URL _URLAddress;

		// create URL object
		if (m_URLString.StartsWith("http"))
		{
			// Any string starting with "http", including "https", is treated as a web address.
			// Anything else is treated as a local file path.
			_URLAddress	= URL.URLWithString(m_URLString);
		}
		else
		{
			_URLAddress = URL.FileURLWithPath(m_URLString);
		}

		// create web player request
		new DownloadTexture(_URLAddress, false, true)
		{
			OnCompletion		= (Texture2D _texture, string _error) =>
			{
				Debug.Log(string.Format("[DownloadTextureDemo] Texture download completed. Error= {0}.", _error));

				// A failed download leaves the current texture unchanged.
				if ((_texture != null) && (gameObject != null))
				{
					UITexture curTexture = GetComponent<UITexture>();
					curTexture.mainTexture = _texture;
				}
			}
			
		}.StartRequest();
	}

	#endregion
}
