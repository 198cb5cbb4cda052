/*
 * Holds one asset bundle per manager. DownloadOrLoadAssetBundle must first run as a coroutine: it
 * loads the bundle from a folder under persistent data, or downloads it from uri plus the bundle
 * name, saves it there and then loads it, reporting 0–100 progress through downloadProgress.
 * LoadAsset, GetAssetNames, LoadSceneFromBundle and UnloadAssets then act on that loaded bundle.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrivaRex
{
	public class AssetManager
	{
		public delegate void DownloadProgressEventListener(int progress);
		public event DownloadProgressEventListener downloadProgress;

		private string uri;
		private AssetBundle assetBundle;
		private AssetBundleRequest bundleRequest;
		private string localStoragePath = Application.persistentDataPath + "/DownloadedAssetBundles";
		
		public AssetManager(string uri)
		{
			this.uri = uri;
		}

		public UnityEngine.Object LoadAsset(string assetName)
        {
            try
            {
                bundleRequest = assetBundle.LoadAssetAsync(assetName);
                CheckLoadingDone();
            }
            catch (Exception)
            {
                bundleRequest = null;
            }

            return bundleRequest != null ? bundleRequest.asset : null;
        }

		IEnumerator CheckLoadingDone()
		{
            yield return bundleRequest;
		}

		public string[] GetAssetNames()
		{
            return (assetBundle != null) ? assetBundle.GetAllAssetNames() : null;

        }

		public void UnloadAssets()
		{
			if (assetBundle)
			{
				assetBundle.Unload(true);
			}
		}

		public void LoadSceneFromBundle()
		{
			if (assetBundle.isStreamedSceneAssetBundle)
			{
				Debug.Log("isStreamedSceneAssetBundle " + assetBundle.isStreamedSceneAssetBundle);
				SceneManager.LoadSceneAsync(assetBundle.GetAllScenePaths()[0]);
			}
		}

		private bool IsBundlePresent(string bundleName)
		{
			if (Directory.Exists(localStoragePath))
			{
				var files = Directory.GetFiles(localStoragePath);
				foreach (var file in files)
				{
					// Only the file name is compared, with an exact, case-sensitive Equals, so the
					// cached file name must equal the bundle name.
					string fileName = Path.GetFileName(file);
					Debug.Log("file " + fileName);
					if (fileName.Equals(bundleName))
					{
						return true;
					}
				}

				return false;
			}
			else
			{
				Directory.CreateDirectory(localStoragePath);
				return false;
			}
		}

		public IEnumerator DownloadOrLoadAssetBundle(string assetBundleName)
		{
			string bundlePath = localStoragePath + "/" + assetBundleName;
			Debug.Log("bundle path " + bundlePath);
			if (IsBundlePresent(assetBundleName))
			{
				yield return assetBundle = AssetBundle.LoadFromFile(bundlePath);
				Debug.Log("assetBundle " + assetBundle);
			}
			else
			{
				// The name is appended with no separator, so uri must end with '/': "cdn/bundles/"
				// plus "level1" gives "cdn/bundles/level1".
				string bundleUri = uri + assetBundleName;
				if (!File.Exists(bundlePath))
				{
					WWW www = new WWW(bundleUri);

					while (!www.isDone)
					{
						// Progress runs from 0 to 1 and is scaled and truncated, so 0.457 reports
						// 45.
						if (downloadProgress != null)
							downloadProgress((int)(www.progress * 100));

						yield return null;
					}

					// When the download fails or no bytes arrive, nothing is written and assetBundle
					// keeps its earlier value.
					if (www.error == null && www.bytesDownloaded > 0)
					{
						using (var fileStream = File.Create(bundlePath))
						{
							var data = www.bytes;
							fileStream.Write(data, 0, data.Length);
						}

						if (IsBundlePresent(assetBundleName))
						{
							yield return assetBundle = AssetBundle.LoadFromFile(bundlePath);
							Debug.Log("assetBundle " + assetBundle);
						}
					}

				}
			}
		}
	}
}
