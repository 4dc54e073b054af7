using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Branevia.Util
{
	public class EditorIconManager
	{
		// Enum values hardcoded to avoid possilibity of breaking the icon assignment by changing the order of the list of icons.    
		public enum EIcon
		{
			CircleGray = 0,
			CircleBlue = 1,
			CircleTeal = 2,
			CircleGreen = 3,
			CircleYellow = 4,
			CircleOrange = 5,
			CircleRed = 6,
			CirclePurple = 7,
			DiamondGray = 8,
			DiamondBlue = 9,
			DiamondTeal = 10,
			DiamondGreen = 11,
			DiamondYellow = 12,
			DiamondOrange = 13,
			DiamondRed = 14,
			DiamondPurple = 15
		};

		public enum ELabelIcon
		{
			Gray = 0,
			Blue = 1,
			Teal = 2,
			Green = 3,
			Yellow = 4,
			Orange = 5,
			Red = 6,
			Purple = 7,
		};

		public static void SetIcon(GameObject obj, ELabelIcon labelIcon)
		{
#if UNITY_EDITOR
			EditorGUIUtility.SetIconForObject(obj, (Texture2D)EditorGUIUtility.IconContent("sv_label_" + (int)labelIcon).image);
#endif
		}

		public static void SetIcon(GameObject obj, EIcon icon)
		{
#if UNITY_EDITOR
			EditorGUIUtility.SetIconForObject(obj, (Texture2D)EditorGUIUtility.IconContent("sv_icon_dot" + (int)icon + "_pix16_gizmo").image);
#endif
		}

	}
}
