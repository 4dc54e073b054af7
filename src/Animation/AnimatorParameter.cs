/*
 * Captures one animator parameter's value at construction, keeping its name and type so the value
 * can be written back later. Int, float and bool values are read into Data boxed as object.
 */
using System;
using UnityEngine;

namespace Branevia.Animation
{
	public class AnimatorParameter
	{
		public AnimatorParameter(Animator animator, string parameterName, AnimatorControllerParameterType parameterType)
		{
			ParameterType = parameterType;
			ParameterName = parameterName;
			switch (parameterType)
			{
				case AnimatorControllerParameterType.Int:
					Data = animator.GetInteger(parameterName);
					break;
				case AnimatorControllerParameterType.Float:
					Data = animator.GetFloat(parameterName);
					break;
				case AnimatorControllerParameterType.Bool:
					Data = animator.GetBool(parameterName);
					break;
				// Triggers keep no value, so Data stays null and callers must check the type
				// before unboxing it.
				case AnimatorControllerParameterType.Trigger:
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(parameterType), parameterType, null);
			}
		}

		public AnimatorControllerParameterType ParameterType { get; private set; }

		public string ParameterName { get; private set; }

		public object Data { get; private set; }
	}
}
