/*
 * In play mode, deactivates or destroys its object, or removes itself, on platforms whose flag is
 * unset. The check runs in Awake and again every LateUpdate. DoBuildTimeCheck can delete the
 * object outright when RemoveOnBuild is set. All and None act as one-shot buttons that set every
 * platform flag at once.
 */
using UnityEngine;

namespace Branevia.BuildSystem
{
	[ExecuteInEditMode]
	public class PlatformDependentComponent : MonoBehaviour
	{
		[Header("Included Platforms")] public bool All;
		public bool None;
		public bool Windows;
		public bool MacOS;
		public bool Linux;
		public bool WebPlayer;
		public bool WebGL;
		public bool iOS;
		public bool Android;
		public bool Blackberry;
		public bool Tizen;
		public bool WindowsStore;
		public bool XboxOne;
		public bool PS4;
		public bool Vita;
		public bool Switch;

		[Header("Operations to perform when not included")]
		public bool DisableObjectOnRuntime = true;
		public bool DestroyObjectOnRuntime = false;
		public bool RemoveComponentOnRuntime = false;
		public bool RemoveOnBuild = false;

		private void SetAll(bool active)
		{
			Windows =
			MacOS =
			Linux =
			WebPlayer =
			WebGL =
			iOS =
			Android =
			Blackberry =
			WindowsStore =
			Tizen =
			XboxOne =
			PS4 =
			Vita =
			Switch = active;
		}

		public void Update()
		{
			// Each button resets itself before setting the flags, so it applies once per click.
			if (All)
			{
				All = false;
				SetAll(true);
			}
			if (None)
			{
				None = false;
				SetAll(false);
			}
		}

		public void DoBuildTimeCheck()
		{
            if (!AvailableForCurrentPlatform() && RemoveOnBuild)
            {
                // The true argument lets DestroyImmediate remove the object even when it is an
                // asset.
                DestroyImmediate(gameObject, true);
            }
        }

		public void LateUpdate()
		{
			DoCheck();
		}

		public void Awake()
		{
			DoCheck();
		}

		public void DoCheck()
		{
			// Nothing happens outside play mode; the operations do not exclude each other, and
			// each enabled one runs in order.
			if (Application.isPlaying && !AvailableForCurrentPlatform())
			{
				if (DisableObjectOnRuntime)
				{
					gameObject.SetActive(false);
				}
				if (DestroyObjectOnRuntime)
				{
					DestroyImmediate(this.gameObject);
				}
				if (RemoveComponentOnRuntime)
				{
					DestroyImmediate(this);
				}
			}
		}

		/// <summary>
		/// The Windows and macOS editors follow their desktop flags. Any platform without a case,
		/// such as the Linux editor, returns false and so counts as excluded.
		/// </summary>
		public bool AvailableForCurrentPlatform()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.WindowsEditor:
					return Windows;

				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.OSXPlayer:
					return MacOS;
				case RuntimePlatform.LinuxPlayer:
					return Linux;
				case RuntimePlatform.IPhonePlayer:
					return iOS;
				case RuntimePlatform.Android:
					return Android;

                case RuntimePlatform.PS4:
                    return PS4;
                case RuntimePlatform.PSP2:
                    return Vita;
                case RuntimePlatform.XboxOne:
					return XboxOne;
				case RuntimePlatform.Switch:
					return Switch;

				case RuntimePlatform.TizenPlayer:
					return Tizen;

				case RuntimePlatform.MetroPlayerARM:
				case RuntimePlatform.MetroPlayerX64:
				case RuntimePlatform.MetroPlayerX86:
					return WindowsStore;

                case RuntimePlatform.WebGLPlayer:
                    return WebGL;
			}
			return false;
		}
	}
}
