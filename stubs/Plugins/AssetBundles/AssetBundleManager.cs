// Stand-in for the AssetBundleManager sample: levels load through SceneManager, assets through Resources; no bundles are downloaded.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return !IsDone();
		}

		public void Reset()
		{
		}

		internal abstract bool IsDone();
	}

	public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		readonly Object asset;

		internal AssetBundleLoadAssetOperation(Object asset)
		{
			this.asset = asset;
		}

		public T GetAsset<T>() where T : Object
		{
			return asset as T;
		}

		internal override bool IsDone()
		{
			return true;
		}
	}

	public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperation
	{
		internal AssetBundleLoadManifestOperation() : base(null)
		{
		}
	}

	class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
	{
		internal readonly AsyncOperation operation;

		internal AssetBundleLoadLevelOperation(AsyncOperation operation)
		{
			this.operation = operation;
		}

		internal override bool IsDone()
		{
			return operation == null || operation.isDone;
		}
	}

	public class AssetBundleManager
	{
		static AssetBundleLoadLevelOperation lastLevel;

		static AssetBundleManager()
		{
			EngineLoop.Resetting += () =>
			{
				lastLevel = null;
				ActiveVariants = new string[0];
			};
		}

		public static string[] ActiveVariants { get; set; } = new string[0];

		public static float Progress
		{
			get { return lastLevel == null || lastLevel.IsDone() ? 1f : lastLevel.operation.progress; }
		}

		public static void SetSourceAssetBundleURL(string absolutePath)
		{
		}

		/// <summary>
		/// Returns at once and loads no manifest, unlike the sample's Initialize, which downloads
		/// the bundle manifest first.
		/// </summary>
		public static AssetBundleLoadManifestOperation Initialize()
		{
			return new AssetBundleLoadManifestOperation();
		}

		public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
		{
			lastLevel = new AssetBundleLoadLevelOperation(SceneManager.LoadSceneAsync(levelName, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single));
			return lastLevel;
		}

		/// <summary>
		/// The bundle name is ignored; Resources.Load runs synchronously, so the operation is done
		/// at once and GetAsset gives null when no such resource exists.
		/// </summary>
		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, System.Type type)
		{
			return new AssetBundleLoadAssetOperation(Resources.Load(assetName, type));
		}
	}
}
