using System;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace FlyingWormConsole3
{
	public class ConsoleProRemoteServer : MonoBehaviour
	{
		public bool useNATPunch;  // DEPRECATED
		public int port = 51000;

		public void Awake()
		{
			Debug.Log("Console Pro Remote Server is disabled in release mode, please use a Development build or define DEBUG to use it");
		}
	}
}
