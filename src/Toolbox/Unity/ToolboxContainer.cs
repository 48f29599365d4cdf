using UnityEngine;

namespace Toolbox.Unity
{
	/// <summary>
	/// A lightweight singleton container, for unity game engine, that doesnt do anything else other than initial run, with less memory.
	/// </summary>
	public class ToolboxContainer : MonoBehaviour
	{
		/// <summary>
		/// Other code can look the container up by this name after Awake has run.
		/// </summary>
		public const string SYRINIA_TOOLBOX_INSTANCE_NAME = "_MilaDexContainer";

		/// <summary>
		/// Renaming happens in Awake, so the name is set before any Start call.
		/// </summary>
		void Awake ()
		{
			name = SYRINIA_TOOLBOX_INSTANCE_NAME;
		}
	}
}
