using UnityEngine;

namespace CalbeVio.Singleton
{
	/// <summary>
	/// One component of type T per game: Instance finds the one in the scene or makes a GameObject
	/// for it. Subclasses hide Awake/Start, so nothing here relies on them.
	/// </summary>
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		public static bool IsQuitting { get; private set; }

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
					if (_instance == null)
					{
						_instance = new GameObject(typeof(T).Name).AddComponent<T>();
					}
				}
				return _instance;
			}
		}

		/// <summary>
		/// Whether one exists, without making one.
		/// </summary>
		public static bool HasInstance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
				}
				return _instance != null;
			}
		}

		protected Singleton()
		{
		}

		protected virtual void OnApplicationQuit()
		{
			IsQuitting = true;
		}

		public virtual void OnDestroy()
		{
		}
	}
}
