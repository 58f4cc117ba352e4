/*
 * Generic singleton base that resolves "unity3d" URIs into objects. The first path segment picks
 * the source: GameObject or Component looks up GameObjectPool, and ResourcesGo or ResourcesCp
 * instantiates through ResManager. The rest of the path names the object. Static helpers build
 * these URIs and split their paths and queries.
 */
using System;
using Jalrinor.Cs;
using Jalrinor.Res;
using System.Collections.Specialized;

namespace Jalrinor
{
	namespace Unity {
		public class AbsUnityManager<TInstance> : Singleton<TInstance> where TInstance : AbsUnityManager<TInstance> {
			
			public const string URI_SCHEME = "unity3d";
			public const string GAMEOBJECT = "GameObject";
			public const string COMPONENT = "Component";
			public const string RESOURCES_GO = "ResourcesGo";
			public const string RESOURCES_CP = "ResourcesCp";
			
			protected T _Get<T>(Uri uri) where T : class {
				// The scheme is compared case-insensitively. A null URI, another scheme or an
				// unknown head segment gives null.
				if (uri != null && URI_SCHEME.ToLower().Equals(uri.Scheme.ToLower())) {
					string[] paths = GetPaths(uri);
					string head = paths[0];
					switch (head) {
					case GAMEOBJECT:
						return GameObjectPool.Instance.Find(Uri.UnescapeDataString(paths[paths.Length - 1])) as T;
					case COMPONENT:
						return GameObjectPool.Instance.FindComponent(Uri.UnescapeDataString(paths[paths.Length - 1]), typeof(T)) as T;
					case RESOURCES_GO:
						// Everything after the head segment is kept. For
						// "/ResourcesGo/Prefabs/Enemy", IndexOf gives 1, plus 11 plus 1 for the
						// slash gives 13, so "Prefabs/Enemy" is loaded.
						string path = Uri.UnescapeDataString(uri.AbsolutePath.Substring(uri.AbsolutePath.IndexOf(RESOURCES_GO) + RESOURCES_GO.Length + 1));
						return ResManager.Instantiate(path) as T;
					case RESOURCES_CP:
						string path1 = Uri.UnescapeDataString(uri.AbsolutePath.Substring(uri.AbsolutePath.IndexOf(RESOURCES_CP) + RESOURCES_CP.Length + 1));
						return ResManager.InstantiateComponent(path1, typeof(T)) as T;
						
					default:
						return null;
					}
				}
				return null;
			}
			
			protected T _Get<T>(string path) where T : class {
				// The three slashes leave the host empty, so the whole path lands in AbsolutePath,
				// which _Get splits.
				return _Get<T>(new Uri("unity3d:///" + path));
			}
			
			protected T _Get<T>(string rootPath, string path) where T : class {
				return _Get<T>(new Uri("unity3d:///" + rootPath + "/" + path));
			}
			
			public static Uri NewUri(string path) {
				return new Uri("unity3d:///" + path);
			}
			
			public static Uri NewUri(string rootPath, string path) {
				return new Uri("unity3d:///" + rootPath + "/" + path);
			}
			
			public static NameValueCollection GetParams(Uri uri) {
				return GetParams(uri.Query);
			}
			
			/// <summary>
			/// A leading "?" is dropped, and pairs are split on "&amp;" and "=". A key without "="
			/// gets an empty value, for example "?a=1&amp;b" gives a=1 and b="". Values are not
			/// unescaped, and repeated keys are appended to the same entry.
			/// </summary>
			public static NameValueCollection GetParams(string query) {
				NameValueCollection collection = new NameValueCollection();
				
				if (!string.IsNullOrEmpty(query)) {
					if (query.StartsWith("?")) {
						query = query.Substring(1);
					}
					
					string[] pairs = query.Split('&');
					for (int i = 0; i < pairs.Length; i++) {
						string[] parts = pairs[i].Split('=');
						collection.Add(parts[0], parts.Length > 1 ? parts[1] : string.Empty);
					}
				}
				return collection;
			}
			
			public static string[] GetPaths(Uri uri) {
				return GetPaths(uri.AbsolutePath);
			}
			
			/// <summary>
			/// Strips one leading slash; "/GameObject/X" gives ["GameObject", "X"]. Null or empty
			/// input returns null.
			/// </summary>
			public static string[] GetPaths(string path) {
				if (!string.IsNullOrEmpty(path)) {
					if (path.StartsWith("/")) {
						path = path.Substring(1);
					}
					return path.Split('/');
				}
				return null;
			}
			
			public static string GetRootPath(Uri uri) {
				return GetRootPath(uri.AbsolutePath);
			}
			
			/// <summary>
			/// Returns only the first segment, for example "GameObject" from "/GameObject/X".
			/// </summary>
			public static string GetRootPath(string path) {
				if (!string.IsNullOrEmpty(path)) {
					if (path.StartsWith("/")) {
						path = path.Substring(1);
					}
					return path.Split('/')[0];
				}
				return null;
			}
			
		}
	}
}
