/*
 * A Unity asset that holds app configuration set in the inspector: sprite atlases, server and
 * config endpoints, crypt keys, the local progress file path, app name and build number, and a
 * per-platform store URL. The properties only expose the serialized fields, except the store URL,
 * which is built on each read.
 */
using UnityEngine;
using UnityEngine.U2D;

namespace Assets.game.scenes
{
	[CreateAssetMenu]
	public sealed class AppSettings : ScriptableObject
	{
		[SerializeField]    private SpriteAtlas[] m_resourceAtlases;

		[Header("Server")]
		[SerializeField]    private string m_serverApiUrl;
		[SerializeField]    private string m_serverCryptKey;

		/// <summary>
		/// This is the initial value for new assets; an existing asset keeps whatever value was
		/// serialized.
		/// </summary>
		[SerializeField]    private string m_progressPath = "UserLocalData.dat";
		[SerializeField]    private string m_progressCryptKey;

		[Header("Config")]
		[SerializeField]    private string m_applicationName;
		[SerializeField]    private int m_applicationBuild;
		[SerializeField]    private string m_serverVersionUrl;
		[SerializeField]    private string m_serverConfigUrl;
		[SerializeField]    private string m_dataCryptKey;

		[Header("Store Urls")]
		[SerializeField]    private PlatformDependentString m_storeUrl;

		public SpriteAtlas[] resourceAtlases { get { return m_resourceAtlases; } }
		
		public string serverApiUrl { get { return m_serverApiUrl; } }
		public string serverCryptKey { get { return m_serverCryptKey; } }

		public string progressPath { get { return m_progressPath; } }
		public string progressCryptKey { get { return m_progressCryptKey; } }

		public string applicationName { get { return m_applicationName; } }
		public int applicationBuild { get { return m_applicationBuild; } }

		public string serverVersionUrl { get { return m_serverVersionUrl; } }
		public string serverConfigUrl { get { return m_serverConfigUrl; } }
		public string dataCryptKey { get { return m_dataCryptKey; } }

		/// <summary>
		/// updateLink and storeUrl return the same string, both built by GetStoreUrl.
		/// </summary>
		public string updateLink { get { return GetStoreUrl(); } }

		public string storeUrl { get { return GetStoreUrl(); } }

		string GetStoreUrl()
		{
			// Replaces every <IDENTIFIER> in the template with Application.identifier. The
			// template comes from current, which must not be null or Replace throws.
			return m_storeUrl.current.Replace("<IDENTIFIER>", Application.identifier);
		}

		[System.Serializable]
		public class PlatformDependentString
		{
			public string android = null;
			public string ios = null;

			/// <summary>
			/// Returns the android field; ios is not read here.
			/// </summary>
			public string current { get { return android; } }
		}
	}
}
